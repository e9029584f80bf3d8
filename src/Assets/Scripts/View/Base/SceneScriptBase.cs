/*
 * Keeps a static registry that maps each scene name to the SceneScriptBase that woke up in that
 * scene, so any GameObject can reach its scene's UIDirector through its own scene name. Awake
 * registers the instance and replaces any earlier entry for the same scene name. OnDestroy removes
 * the entry only if it still points at the instance being destroyed.
 */
using System.Collections.Generic;
using DORLABEX.UI;
using UnityEngine;

namespace DORLABEX.View
{
    [DORLABEX.View.Attributes.SceneScript]
    [DisallowMultipleComponent]
    public class SceneScriptBase : MonoBehaviour
    {
        [Header("UI控制器")] public UIDirector uiDirector;

        private static Dictionary<string, SceneScriptBase> _sceneScripts;

        protected bool _awaken;

        public static SceneScriptBase GetSceneScript(string sceneName)
        {
            if (!string.IsNullOrEmpty(sceneName) && _sceneScripts != null &&
                _sceneScripts.TryGetValue(sceneName, out var ret))
            {
                // Unity's overloaded equality treats a destroyed component as null, so a stale
                // entry is dropped here; the destroyed reference is still returned and compares
                // equal to null for the caller.
                if (null == ret)
                {
                    _sceneScripts.Remove(sceneName);
                }

                return ret;
            }

            return null;
        }

        public static UIDirector GetUIDirector(GameObject go)
        {
            var sceneScript = GetSceneScript(go.scene.name);
            if (null != sceneScript)
            {
                return sceneScript.uiDirector;
            }

            return null;
        }

        protected virtual void Awake()
        {
            if (null == _sceneScripts)
            {
                _sceneScripts = new Dictionary<string, SceneScriptBase>();
            }

            _sceneScripts[gameObject.scene.name] = this;
        }

        protected virtual void OnDestroy()
        {
            if (_sceneScripts != null)
            {
                if (_sceneScripts.TryGetValue(gameObject.scene.name, out var script) && script == this)
                {
                    _sceneScripts.Remove(gameObject.scene.name);
                }
            }
        }
    }
}
