/*
 * Every end-to-end test starts here. NewGame makes a fresh temporary save directory. Relaunch then
 * resets the world; clears static locks, pools, LazySignal fields and ad fast-forward; records
 * logged exceptions; points CHEF_DATA_DIR at the save and sets the guide flag. It then boots
 * AppEntry and runs frames until the restaurant's main menu is open. RunUntil and Panel are the
 * shared polling helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ChefOfJalriDor.UI;
using DORLABEX.UI;
using DORLABEX.View;
using JalriDor;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.Games;
using JalriDor.ScriptTables;
using UnityEngine;
using Xunit;

namespace ChefOfJalriDor.Tests
{
    // 像 start 那样启动游戏：运行启动方法，创建 AppEntry，逐帧运行直到餐馆和主界面打开
    public static class GameLaunch
    {
        /// <summary>
        /// Relaunch reuses this value from the last NewGame. Before any NewGame it is null, and
        /// passing null to Environment.SetEnvironmentVariable removes the variable.
        /// </summary>
        public static string dataDir;

        // 本次启动以来游戏记下的异常
        public static readonly List<string> exceptions = new List<string>();

        // 新存档启动；beforeLaunch 可在游戏加载前改动资源；guide 为新手引导开关（游戏设置里的）
        public static GameDirector NewGame(Action beforeLaunch = null, bool guide = false)
        {
            dataDir = Directory.CreateTempSubdirectory("chef").FullName;
            return Relaunch(beforeLaunch, guide);
        }

        // 用同一个存档目录重新启动
        public static GameDirector Relaunch(Action beforeLaunch = null, bool guide = false)
        {
            Host.Reset();
            // 像新进程那样：静态锁都放开（上一局的引导可能锁住了按钮和点击），对象池是空的，静态信号没有监听（Host.Reset 销毁的界面没走关闭流程），广告不快进
            UIButtonProxy.totalControl.deactivate.UndoAll();
            UIInteractionBlocker.ForceDeactivate();
            TouchRayReceiver.SetAllDisabled(false);
            MonoPool.Clear();
            // The field list is built once per process; each field is replaced with a new default
            // value of its type, which drops any listeners.
            foreach (FieldInfo signal in StaticSignals.Value)
                signal.SetValue(null, Activator.CreateInstance(signal.FieldType));
            DORLABEX.Advertisement.AdService.current.FastForward = false;
            exceptions.Clear();
            // Only LogType.Exception is recorded; errors and warnings are not.
            Host.onLog += (type, message) =>
            {
                if (type == LogType.Exception)
                    exceptions.Add(message);
            };
            Environment.SetEnvironmentVariable("CHEF_DATA_DIR", dataDir);
            // Changes the loaded config asset before startup so the game reads the chosen guide
            // setting; beforeLaunch runs afterwards and could still change it.
            Resources.Load<GameSettingConfig>("Config/GameSettingConfig").m_isOpenNewPlayerGuide = guide;
            beforeLaunch?.Invoke();
            Host.RunStartupMethods(typeof(AppEntry).Assembly);
            new GameObject("AppEntry").AddComponent<AppEntry>();
            // The && short-circuits, so the main-menu panel is only looked up once uIDirector is
            // set.
            RunUntil(() => GameDirector.Instance.uIDirector != null && Panel<UIMainMenuPanel>()?.viewState == ViewScriptBase.State.Opened, 10f);
            Assert.Equal(GameStateId.Restaurant, GameDirector.Instance.stateMachine.GetCurrentStateId());
            return GameDirector.Instance;
        }

        // 新游戏；像赶海一轮之后那样学会一级菜谱、回到餐馆（菜系随之解锁），再把它设为在售
        public static MenuInfo NewGameWithRecipeOnSale()
        {
            NewGame();
            var user = UserController.Instance;
            // Takes the first owned recipe; adding even 1 exp moves it from owned to learned.
            int id = user.GetCookbooksByStatus(CookbookStatus.AlreadyOwned)[0].id;
            user.AddCookbookExp(user.GetCookbookById(id), 1);
            GameDirector.Instance.ToRestaurant();
            RunUntil(() => GameDirector.Instance.stateMachine.GetCurrentStateId() == GameStateId.Restaurant
                && Panel<UIMainMenuPanel>()?.viewState == ViewScriptBase.State.Opened, 5f);
            user.SetCookbookOnsale(user.GetCookbookById(id));
            return user.GetCookbookById(id);
        }

        /// <summary>
        /// Scans every type in the game assembly that is not an open generic, since the fields of
        /// an open generic cannot be set. It keeps static, non-readonly fields whose type is a
        /// struct named with the LazySignal prefix.
        /// </summary>
        static readonly Lazy<FieldInfo[]> StaticSignals = new Lazy<FieldInfo[]>(() => typeof(AppEntry).Assembly.GetTypes()
            .Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => f.FieldType.IsValueType && f.FieldType.Name.StartsWith("LazySignal") && !f.IsInitOnly)
            .ToArray());

        public static void RunUntil(Func<bool> done, float seconds)
        {
            // The clock advances 1/30 s per loop whatever the frame step is. The check runs before
            // each frame, so a condition that is already true costs no frames; a 3-second limit
            // allows about 90 frames.
            for (float t = 0; !done(); t += 1f / 30f)
            {
                Assert.True(t < seconds, "timed out");
                Host.Frame();
            }
        }

        public static T Panel<T>() where T : ViewScriptBase
        {
            // Returns null when that panel is not open, which is why callers use ?. on it.
            return GameDirector.Instance.FindOpenPanel<T>();
        }
    }
}
