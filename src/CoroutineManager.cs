/*
 * Runs coroutines on a single hidden MonoBehaviour that the static constructor creates and keeps
 * across scene loads. DoCoroutine and Invoke use Unity's scheduler and can remember a handle under
 * a name for StopCoroutine. DoFrame instead queues an enumerator that CoroutineMonoBehaviour steps
 * itself, one MoveNext per Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class CoroutineMonoBehaviour : MonoBehaviour
{
    /// <summary>
    /// Queue of frame-stepped enumerators; only the head runs, and the rest wait until it finishes.
    /// </summary>
    readonly List<IEnumerator> frameList = new List<IEnumerator>();
    /// <summary>
    /// Enumerators paused while a nested enumerator they yielded is running, with the innermost on
    /// top.
    /// </summary>
    readonly Stack<IEnumerator> outerWorks = new Stack<IEnumerator>();
    IEnumerator mCurrentWork;

    public IEnumerator Do(IEnumerator ienumerator)
    {
        frameList.Add(ienumerator);

        return ienumerator;
    }

    public void Stop(IEnumerator ienumerator)
    {
        var index = frameList.IndexOf(ienumerator);

        if (index >= 0)
        {
            // The head may be partway through, so its progress and nested stack are dropped; the
            // next entry starts fresh on the next frame.
            if (index == 0)
            {
                mCurrentWork = null;
                outerWorks.Clear();
            }
            frameList.RemoveAt(index);
        }
    }

    void Update()
    {
        FrameWork();
    }

    /// <summary>
    /// Example: A yields null, then yields B, then ends; B yields twice. Frame 1 steps A. Frame 2
    /// finds B yielded and makes it current. Frames 3 and 4 step B. Frame 5 ends B and pops A
    /// without stepping it. Frame 6 ends A and dequeues it. Yields such as WaitForSeconds cost only
    /// one frame here.
    /// </summary>
    private void FrameWork()
    {
        if (mCurrentWork == null && frameList.Count == 0)
        {
            return;
        }

        if (mCurrentWork == null)
        {
            mCurrentWork = frameList[0];
        }

        if (!mCurrentWork.MoveNext())
        {
            if (outerWorks.Count > 0)
            {
                // 嵌套的协同结束，回到外层继续
                mCurrentWork = outerWorks.Pop();
                return;
            }
            mCurrentWork = null;
            frameList.RemoveAt(0);
            return;
        }

        if (mCurrentWork.Current is IEnumerator)
        {
            outerWorks.Push(mCurrentWork);
            mCurrentWork = mCurrentWork.Current as IEnumerator;
        }
    }
}

public static class CoroutineManager
{
    static CoroutineMonoBehaviour _behaviour;
    static Dictionary<string, Coroutine> coroutines;

    static CoroutineManager()
    {
        coroutines = new Dictionary<string, Coroutine>();
        GameObject go = new GameObject("CoroutineManager");
        _behaviour = go.AddComponent<CoroutineMonoBehaviour>();
        GameObject.DontDestroyOnLoad(go);
    }

    // 开启协程  
    public static void DoCoroutine(IEnumerator routine, string name = null)
    {
        if (_behaviour != null)
        {
            string key = name;
            if (String.IsNullOrEmpty(name))
            {
                key = "routine";
            }
            // Reusing a name overwrites the stored handle without stopping the earlier coroutine.
            // A null or empty name always uses the same shared key.
            coroutines[key] = _behaviour.StartCoroutine(routine);
        }
    }

    public static Coroutine DoCoroutine(IEnumerator routine)
    {
        if (_behaviour != null)
        {
            return _behaviour.StartCoroutine(routine);
        }
        return null;
    }

    // 关闭协程
    public static void StopCoroutine(string name)
    {
        Coroutine Routine;
        if (_behaviour != null && coroutines.TryGetValue(name, out Routine))
        {
            _behaviour.StopCoroutine(Routine);
            coroutines.Remove(name);
        }
    }

    // 关闭协程
    public static void StopCoroutine(Coroutine coroutine)
    {
        _behaviour.StopCoroutine(coroutine);
    }

    // 逐帧执行的协同
    public static IEnumerator DoFrame(IEnumerator routine)
    {
        return _behaviour.Do(routine);
    }

    // 关闭逐帧执行的协同
    public static void StopFrame(IEnumerator routine)
    {
        _behaviour.Stop(routine);
    }

    // 延迟回调
    public static void Invoke(Action act, float delay)
    {
        // Resolves to the overload that returns a handle, so delayed calls are never stored by
        // name.
        CoroutineManager.DoCoroutine(IEnumratorInvoke(act, delay));
    }
    private static IEnumerator IEnumratorInvoke(Action act, float delay)
    {
        yield return new WaitForSeconds(delay);
        act?.Invoke();
    }
}
