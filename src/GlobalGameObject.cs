/*
 * Registers objects in a static name table at Awake so any code can fetch them with FindByName or
 * FindComponentByName. The key is Name, or the GameObject's name when Name is empty, and an entry
 * is removed when its owner is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 全局可访问的物体
/// </summary>
public class GlobalGameObject : MonoBehaviour
{
    public string Name;

    void Awake()
    {
        if (null == Name || Name.Equals(""))
        {
            Name = gameObject.name;
        }

        if (globalGameObjects.ContainsKey(Name))
        {
            Debug.LogWarningFormat("Duplicate Global Object Name: {0}", Name);
            // A duplicate is not registered, so lookups keep returning the first object with that
            // name.
            return;
        }

        globalGameObjects.Add(Name, this);
    }

    private static Dictionary<string, GlobalGameObject> globalGameObjects = new Dictionary<string, GlobalGameObject>();

    /// <summary>
    /// 按照名字查找全局物体
    /// </summary>
    /// <returns>名字对应的物体 或者 null</returns>
    public static GameObject FindByName(string name)
    {
        if (null == name || name.Equals(""))
        {
            return null;
        }

        if (!globalGameObjects.ContainsKey(name))
        {
            return null;
        }

        return globalGameObjects[name].gameObject;
    }

    /// <summary>
    /// 按照名字查找全局物体上特定Component
    /// </summary>
    /// <returns>名字对应的物体上的Component 或者 null</returns>
    public static T FindComponentByName<T>(string name) where T : Behaviour
    {
        GameObject gameObject = FindByName(name);
        if (gameObject != null)
        {
            return gameObject.GetComponent<T>();
        }

        return default;
    }

    void OnDestroy()
    {
        GlobalGameObject registered;
        // The identity check stops a rejected duplicate's destruction from removing the original's
        // entry.
        if (globalGameObjects.TryGetValue(Name, out registered) && registered == this)
        {
            globalGameObjects.Remove(Name);
        }
    }
}
