/*
 * Runs the game from the console in place of the engine. It hooks logging and view open/close
 * printing into Host, runs the startup methods, creates the AppEntry object and runs one frame,
 * and then reads commands line by line from standard input. Each command drives Host directly
 * (waiting for simulated time, tapping or typing into named objects, sending keys, pausing and
 * resuming), and most of them end by running a frame so the game reacts before the next line is
 * read. Game state changes are printed from a per-frame hook, and end of input quits the same way
 * as the quit command.
 */
using System;
using System.Globalization;
using System.Linq;
using DORLABEX.UI;
using DORLABEX.View;
using JalriDor;
using JalriDor.Games;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ChefOfJalriDor.Start
{
    // 宿主：扮演 Unity 的部分——启动、逐帧运行、把输入的命令交给游戏
    public static class Program
    {
        /// <summary>
        /// Each simulated frame advances time by this amount, so 30 frames make one second.
        /// </summary>
        const float FrameTime = 1f / 30f;

        public static int Main(string[] args)
        {
            // Output goes to stderr only for non-Log types while the Unity logger is disabled;
            // with the logger enabled this handler prints nothing.
            Host.onLog += (type, message) =>
            {
                // 游戏关掉了 Unity 的日志；警告、错误和异常照样写进宿主的日志
                if (type == LogType.Log || Debug.unityLogger.logEnabled)
                    return;
                Console.Error.WriteLine("[" + type + "] " + message);
            };
            // Each open or close prints the view's class name with a timestamp.
            ViewScriptBase.onViewOpened.Add(view => Print("opened " + view.GetType().Name));
            ViewScriptBase.onViewClosed.Add(view => Print("closed " + view.GetType().Name));
            // Hooked in before AppEntry is created, so state changes from the very first frame are
            // reported.
            Host.onFrameUpdate += PrintGameState;
            // Runs the startup methods found in the assembly that holds AppEntry before the entry
            // object exists.
            Host.RunStartupMethods(typeof(AppEntry).Assembly);
            new GameObject("AppEntry").AddComponent<AppEntry>();
            // One frame lets AppEntry start before any command is read.
            Host.Frame(FrameTime);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // A count of 2 keeps everything after the first word as one argument, so "type
                // Name some text" passes on "Name some text" whole.
                string[] parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                // Blank lines and lines whose first word starts with # are skipped with no echo
                // and no frame.
                if (parts.Length == 0 || parts[0].StartsWith("#"))
                    continue;
                string arg = parts.Length > 1 ? parts[1].Trim() : "";
                // Each command is echoed with a "> " prefix before it runs, so the output that
                // follows belongs to it.
                Console.WriteLine("> " + line.Trim());
                switch (parts[0])
                {
                    case "wait":
                        // Parsed with the invariant culture, so a dot is always the decimal
                        // separator; a value that is not a number throws out of Main.
                        Host.Run(float.Parse(arg, CultureInfo.InvariantCulture), FrameTime);
                        break;
                    case "tap":
                        Tap(arg);
                        break;
                    case "type":
                        Type(arg);
                        break;
                    case "key":
                        // Key names are matched case-insensitively, e.g. "key escape" gives
                        // KeyCode.Escape; an unknown name throws.
                        Host.PressKey(Enum.Parse<KeyCode>(arg, true));
                        Host.Frame(FrameTime);
                        break;
                    case "pause":
                        // Focus is dropped before the pause and restored after it, in the reverse
                        // order of resume.
                        Host.ApplicationFocus(false);
                        Host.ApplicationPause(true);
                        Host.Frame(FrameTime);
                        break;
                    case "resume":
                        Host.ApplicationPause(false);
                        Host.ApplicationFocus(true);
                        Host.Frame(FrameTime);
                        break;
                    case "show":
                        Show();
                        Host.Frame(FrameTime);
                        break;
                    case "quit":
                        Quit();
                        // Returns at once, so any lines after quit are never read.
                        return 0;
                    default:
                        Console.WriteLine("unknown command: " + parts[0] + " (wait SECONDS, tap NAME [N], key KEYCODE, type NAME TEXT, pause, resume, show, quit)");
                        break;
                }
            }
            // End of input quits the same way as the quit command.
            Quit();
            return 0;
        }

        /// <summary>
        /// The last state id seen, or null while there is no director or state machine; it is
        /// compared each frame so that only changes print.
        /// </summary>
        static string _gameState;

        static void Print(string message)
        {
            // Stamps use unscaled time, so changes to the game's time scale do not affect them.
            Console.WriteLine("[" + Time.unscaledTime.ToString("0.00", CultureInfo.InvariantCulture) + "s] " + message);
        }

        // 游戏状态一变就打印（启动进度）
        static void PrintGameState()
        {
            GameDirector director = GameDirector.Instance;
            string state = director != null && director.stateMachine != null ? director.stateMachine.GetCurrentStateId().ToString() : null;
            // When the director goes away the stored state becomes null, so the same state prints
            // again once it is back.
            if (state != null && state != _gameState)
                Print("game state " + state);
            _gameState = state;
        }

        static void Quit()
        {
            Host.Quit();
            Console.WriteLine("quit");
        }

        static void Tap(string arg)
        {
            // 同名的界面物体有几个时，点能接住点击的那个（可交互的按钮、遮罩）；给了序号就点第几个（按 show 列出的顺序）
            string[] parts = arg.Split(' ', 2);
            string name = parts[0];
            // Candidates are all Transforms under the UIDirector with exactly this name, in
            // hierarchy order; without includeInactive, inactive ones are skipped.
            var named = UnityEngine.Object.FindObjectOfType<UIDirector>().GetComponentsInChildren<Transform>()
                .Where(t => t.name == name).Select(t => t.gameObject);
            // A given N is 1-based and out of range gives null (a non-number throws). Without N,
            // the first match that TakesTap is used, and if none does, GameObject.Find searches
            // the whole scene for any active object with that name.
            GameObject target = parts.Length > 1 ? named.ElementAtOrDefault(int.Parse(parts[1]) - 1) : named.FirstOrDefault(TakesTap) ?? GameObject.Find(name);
            if (target == null)
            {
                Console.WriteLine("no active object named " + name);
                Host.Frame(FrameTime);
                return;
            }
            // Anything under a Canvas is treated as UI and tapped through UITap, which reports
            // whether the tap was taken.
            if (target.GetComponentInParent<Canvas>() != null)
            {
                if (!UITap.Tap(target))
                    Console.WriteLine(name + " does not take the tap");
                Host.Frame(FrameTime);
                return;
            }
            // 场景物体：在它的屏幕位置按下、抬起，由游戏自己的 TouchRaycast 找到它
            Host.Touch(Camera.main.WorldToScreenPoint(target.transform.position));
            // A scene tap runs two frames, where a UI tap runs one.
            Host.Frame(FrameTime);
            Host.Frame(FrameTime);
        }

        static bool TakesTap(GameObject go)
        {
            // GetEventHandler walks up from go to the nearest object that handles a click, or
            // failing that a pointer-down.
            GameObject handler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go) ?? ExecuteEvents.GetEventHandler<IPointerDownHandler>(go);
            // The handler counts if it has no Selectable, or if its Selectable is active, enabled
            // and interactable, so a disabled button with the same name is passed over.
            return handler != null && (!handler.TryGetComponent(out Selectable button) || button.isActiveAndEnabled && button.interactable);
        }

        // 像手机键盘那样输入：输入框收到文字并结束编辑；不是输入框就写进它的文字组件
        static void Type(string arg)
        {
            string[] parts = arg.Split(' ', 2);
            // With no text after the name, the field is set to an empty string.
            string text = parts.Length > 1 ? parts[1] : "";
            // GameObject.Find only finds active objects, so a hidden field reports as not found.
            GameObject target = GameObject.Find(parts[0]);
            if (target == null)
                Console.WriteLine("no active object named " + parts[0]);
            else if (target.TryGetComponent(out InputField input))
            {
                input.text = text;
                // Setting text does not end editing by itself, so onEndEdit is raised by hand and
                // its listeners run as if the user had finished typing.
                input.onEndEdit.Invoke(text);
            }
            else if (target.TryGetComponent(out TMP_Text label))
                label.text = text;
            else
                Console.WriteLine(parts[0] + " is not a text field");
            // Runs even when the target was not found, so every type command advances exactly one
            // frame.
            Host.Frame(FrameTime);
        }

        static void Show()
        {
            GameDirector director = GameDirector.Instance;
            Console.WriteLine("state: " + (director != null && director.stateMachine != null ? director.stateMachine.GetCurrentStateId().ToString() : "-")
                + ", time scale " + Time.timeScale.ToString("0.0", CultureInfo.InvariantCulture));
            // Views under the UIDirector are listed in hierarchy order, with inactive ones
            // skipped; an Opened view has no suffix and any other state is appended after its
            // name.
            foreach (ViewScriptBase view in UnityEngine.Object.FindObjectOfType<UIDirector>().GetComponentsInChildren<ViewScriptBase>())
            {
                Console.WriteLine("[" + view.GetType().Name + "]" + (view.viewState == ViewScriptBase.State.Opened ? "" : " " + view.viewState));
                // Only non-empty texts are printed, each labelled with its object name.
                foreach (TMP_Text text in view.GetComponentsInChildren<TMP_Text>())
                {
                    if (!string.IsNullOrEmpty(text.text))
                        Console.WriteLine("  " + text.name + ": " + text.text);
                }
            }
        }
    }
}
