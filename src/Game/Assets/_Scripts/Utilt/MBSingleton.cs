/*
 * Gives each MonoBehaviour type T one persistent instance. The first component to wake claims the
 * static slot and survives scene loads, later copies destroy themselves, and Instance finds or
 * creates one on demand. A quit flag stops Instance from recreating an object while the
 * application shuts down.
 */
using UnityEngine;

namespace DORLABEX.Util
{
    public class MBSingleton<T>: MonoBehaviour where T : MonoBehaviour
    {
        protected static bool _shuttingDown = false;
        private static string TAG => typeof(T).FullName;

        private static T _instance;
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    if (_shuttingDown)
                        return null;
                    _instance = FindObjectOfType<T>();

                    // Creating the GameObject with T attached runs T's Awake immediately, which
                    // stores the new component in _instance before the return below.
                    if (null == _instance)
                        new GameObject($"[{typeof(T).Name}]",typeof(T));
                }
                return _instance;
            }
        }

        protected virtual void SingletonAwake()
        {
        }

        protected virtual void SingletonDestroy()
        {
        }

        protected bool _destroyOnPurpose;

        protected void Awake()
        {
            if (!_instance)
            {
                _instance = this as T;
                DontDestroyOnLoad(gameObject);
                SingletonAwake();
            }
            else
            {
                DORLABEX.Logging.TLog.ErrorFormat(TAG,"单例`{0}`重复创建! (可能在场景中已经有实例, 但是场景加载前调用了Instance接口, 或者场景中手动创建了多个实例)",typeof(T).FullName);
                // Marks this duplicate so its OnDestroy leaves the real instance's slot untouched.
                _destroyOnPurpose = true;
                Destroy(gameObject);
            }
        }

        protected virtual void OnApplicationQuit()
        {
            _shuttingDown = true;
        }

        protected void OnDestroy()
        {
            if(_destroyOnPurpose) return;
            // Only the registered instance clears the slot and runs SingletonDestroy, so a later
            // Instance call can find or create a fresh one.
            if (_instance != null && _instance == this)
            {
                SingletonDestroy();
                _destroyOnPurpose = true;
                _instance = null;
            }  
        }
    }
}
