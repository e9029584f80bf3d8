/*
 * Recycles GameObjects by name, mapping each prefab name to a stack of inactive instances.
 * Allocate pops and reactivates an instance, or instantiates a copy renamed to the prefab name.
 * Push deactivates an object and stacks it under its current name, or destroys it if that name was
 * never allocated. A "pool" object is created on first use and becomes the parent when none is
 * given.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MonoPool
{
    static Dictionary<string, Stack<GameObject>> dict = new Dictionary<string, Stack<GameObject>>();
    public static GameObject tempHit;
    static GameObject pool;

    public static GameObject Allocate(GameObject prefab, Transform father = null)
    {
        if (pool == null)
            pool = new GameObject("pool");
        if (tempHit == null)
        {
            tempHit = new GameObject("tempHit");
            tempHit.transform.SetParent(pool.transform);
        }

        // Keys come from the prefab name, and new instances are renamed to match, so Push can find
        // their stack. Renaming a live instance breaks that link.
        string name = prefab.name;

        father = father == null ? pool.transform : father;

        if (dict.ContainsKey(name))
        {
            if (dict[name].Count > 0)
            {
                var temp = dict[name].Pop();
                // Passing false keeps the object's local position, rotation and scale, so it is
                // placed relative to the new parent.
                temp.transform.SetParent(father, false);
                temp.gameObject.SetActive(true);
                return temp;
            }
            else
            {
                var temp = GameObject.Instantiate(prefab, father);
                temp.name = name;
                return temp;

            }
        }
        else
        {
            // The first request only registers the name; the stack fills as instances are pushed
            // back.
            dict.Add(name, new Stack<GameObject>());
            var temp = GameObject.Instantiate(prefab, father);
            temp.name = name;
            return temp;

        }
    }

    public static T Allocate<T>(GameObject prefab, Transform father = null)
    {
        if (Allocate(prefab, father).TryGetComponent<T>(out T component))
        {
            return component;
        }
        return default(T);
    }

    public static GameObject Allocate(GameObject prefab, Vector3 position, Quaternion quaternion)
    {
        GameObject go = Allocate(prefab, null);

        go.transform.position = position;
        go.transform.rotation = quaternion;
        return go;
    }

    public static T Allocate<T>(GameObject prefab, Vector3 position, Quaternion quaternion)
    {
        if (Allocate(prefab, position, quaternion).TryGetComponent<T>(out T component))
        {
            return component;
        }
        return default(T);
    }

    public static void Push(GameObject projectile)
    {
        if (projectile == null)
            return;

        string Name = projectile.gameObject.name;

        projectile.gameObject.SetActive(false);

        if (dict.ContainsKey(Name))
            dict[Name].Push(projectile);
        else
            Object.Destroy(projectile);
    }

    /// <summary>
    /// Destroys only the pooled, inactive instances. Objects still in use are untouched, and
    /// because the names are forgotten, pushing them later destroys them.
    /// </summary>
    public static void Clear()
    {
        foreach (var item in dict)
        {
            while (item.Value != null && item.Value.Count > 0)
            {
                Object.Destroy(item.Value.Pop());
            }
        }

        dict.Clear();
    }
}
