/*
 * Resolves a type from a name string. It tries Type.GetType first, then each loaded assembly by
 * full name, then every type in that assembly by simple Name. The first match wins in assembly
 * enumeration order, so two types that share a simple name resolve to whichever assembly comes
 * first.
 */
using System;
using System.Reflection;

namespace DORLABEX.Codeless.Control
{
    public static class CLUtility
    {
        /// <summary>
        /// 按类型名(全名或简单名)在已加载的程序集中查找类型
        /// </summary>
        public static Type GetType(string typeName)
        {
            // Null or empty names return null without any lookup.
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }

            var type = Type.GetType(typeName);
            if (null != type)
            {
                return type;
            }

            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(typeName);
                if (null != type)
                {
                    return type;
                }

                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    // When some types fail to load, GetTypes throws, and the exception's Types
                    // array holds the types that did load, with null in the failed slots.
                    types = e.Types;
                }

                foreach (var t in types)
                {
                    // Skips the null slots left by partial loads, then matches the simple name
                    // exactly and case-sensitively.
                    if (null != t && t.Name == typeName)
                    {
                        return t;
                    }
                }
            }

            return null;
        }
    }
}
