/*
 * Declares field attributes that carry lookup data: child paths, a component type, a search root
 * or an asset path. They hold values only, and none of them searches the hierarchy or loads
 * anything itself. Only ChildAttribute has public setters, so its extra properties can be given as
 * named arguments; the others are fixed by their constructors.
 */
using System;
using UnityEngine;

namespace DORLABEX.View.Attributes
{
    /// <summary>
    /// 查找子节点
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class ChildAttribute : Attribute
    {
        public string path { get; set; }
        /// <summary>
        /// Stays GameObject when the one-argument constructor is used; the two-argument constructor
        /// overwrites it.
        /// </summary>
        public Type childType { get; set; } = typeof(GameObject);

        public string remark { get; set; }
        public string formerPath { get; set; }
        public Type formerType { get; set; }

        public ChildAttribute(string path)
        {
            this.path = path;
        }

        public ChildAttribute(string path, Type childType)
        {
            this.path = path;
            this.childType = childType;
        }
    }

    /// <summary>
    /// 从打开该View的节点上获取对应类型的组件
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class ComponentAttribute : Attribute
    {
        public string childPath { get; private set; }

        /// <summary>
        /// childPath stays null when the constructor is called with no argument.
        /// </summary>
        public ComponentAttribute(string childPath = null)
        {
            this.childPath = childPath;
        }
    }

    /// <summary>
    /// 从父节点上获取对应类型的组件
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class ComponentInParentAttribute : Attribute
    {
        public ComponentInParentAttribute()
        {
        }
    }

    /// <summary>
    /// 在节点下查找对应类型的组件
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class ComponentInChildrenAttribute : Attribute
    {
        public string searchFrom { get; private set; }

        /// <summary>
        /// searchFrom stays null when the constructor is called with no argument.
        /// </summary>
        public ComponentInChildrenAttribute(string searchFrom = null)
        {
            this.searchFrom = searchFrom;
        }
    }

    /// <summary>
    /// AllowMultiple is true here and on FindChildAttribute, so one field may carry several of
    /// these, each with its own path.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public class AssetReferenceAttribute : Attribute
    {
        public string assetPath { get; private set; }

        public AssetReferenceAttribute(string assetPath)
        {
            this.assetPath = assetPath;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public class FindChildAttribute : Attribute
    {
        public string path { get; private set; }

        public FindChildAttribute(string path)
        {
            this.path = path;
        }
    }

    /// <summary>
    /// Only one may be placed on a field, and the stored type is not checked to be a component
    /// type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class AddComponentAttribute : Attribute
    {
        public Type componentType { get; private set; }

        public AddComponentAttribute(Type componentType)
        {
            this.componentType = componentType;
        }
    }
}
