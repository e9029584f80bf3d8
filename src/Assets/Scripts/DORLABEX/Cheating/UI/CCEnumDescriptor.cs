/*
 * Caches, once per type argument, the members of an enum as three index-aligned arrays: values,
 * integer values and display names. A non-empty AkaAttribute name replaces the member's own name
 * in the names array. For a type argument that is not an enum, all three arrays stay null.
 */
using System;
using System.Reflection;
using DORLABEX.Util;

namespace DORLABEX.Cheating
{
    public static class EnumDescriptor<TEnum>
    {
        public static readonly TEnum[] values;
        public static readonly int[] integerValues;
        public static readonly string[] names;

        static EnumDescriptor()
        {
            if (!typeof(TEnum).IsEnum)
            {
                values = null;
                names = null;
                return;
            }

            values = (TEnum[]) Enum.GetValues(typeof(TEnum));
            names = Enum.GetNames(typeof(TEnum));
            integerValues = new int[names.Length];
            
            for (var i = names.Length - 1; i >= 0; --i)
            {
                var fieldInfo = typeof(TEnum).GetField(names[i]);
                if (fieldInfo.IsDefined(typeof(AkaAttribute), false))
                {
                    var akaAttr = fieldInfo.GetCustomAttribute<AkaAttribute>();
                    if(!string.IsNullOrEmpty(akaAttr.name))
                        names[i] = akaAttr.name;
                }

                // Convert.ToInt32 throws OverflowException for members outside int range, e.g. a
                // ulong member above int.MaxValue, and that makes the type initializer fail.
                integerValues[i] = Convert.ToInt32(fieldInfo.GetRawConstantValue());
            }
        }
    }
}
