/*
 * Holds one typed change callback and delivers values of many source types to it, converting them
 * where a mapping exists. AddListener picks the slot from the generic argument and sets valueType.
 * The Invoke overloads switch on valueType, convert the incoming value to that type, and drop
 * values for which no case exists. RemoveListener only acts when the requested type matches the
 * recorded valueType.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace DORLABEX.Cheating
{
    /// <summary>
    /// Every delegate field overlaps at offset 0, so the struct stores a single delegate reference
    /// and assigning one field replaces whatever another held; only the field named by valueType
    /// should be read or combined. rawType and valueType sit after that shared slot and keep their
    /// values whichever delegate is stored.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct ValueListener
    {
        // 定义值改变时候会触发的回调
        [FieldOffset(0)]
        public OnValueChange<string> vcStr;
        [FieldOffset(0)]
        public OnValueChange<int> vcInt32;
        [FieldOffset(0)]
        public OnValueChange<long> vcInt64;
        [FieldOffset(0)]
        public OnValueChange<ulong> vcUint64;
        [FieldOffset(0)]
        public OnValueChange<float> vcFloat;
        [FieldOffset(0)]
        public OnValueChange<bool> vcBool;
        [FieldOffset(0)]
        public OnValueChange<Color> vcColor;
        [FieldOffset(0)]
        public OnValueChange<Vector3> vcVec3;
        [FieldOffset(0)]
        public OnValueChange<System.DateTime> vcDateTime;
        [FieldOffset(0)]
        public OnValueChange<decimal> vcDecimal;
        [FieldOffset(0)]
        public OnValueChange<object> vcRawObject;
        
        // 原始类型，常用于枚举
        [FieldOffset(8)]
        public System.Type rawType;
        
        // 这个Listener到底需要回调哪个类型的参数
        [FieldOffset(16)]
        public CCValueType valueType;


        /// <summary>
        /// Each call overwrites valueType with the type of the newest listener, so all listeners
        /// added to one instance need the same T. For a listed type the as-cast returns the very
        /// same delegate, which lets RemoveListener match it later.
        /// </summary>
        public void AddListener<T>(OnValueChange<T> valueChange)
        {
            var t = typeof(T);
            if(t == typeof(string))
            {
                // Delegates combine with +=, so several listeners of one type all run on each
                // Invoke, in the order they were added.
                vcStr += valueChange as OnValueChange<string>;
                valueType = CCValueType.vtStr;
            }
            else if(t == typeof(int))
            {
                vcInt32 += valueChange as OnValueChange<int>;
                valueType = CCValueType.vtInt32;
            }
            else if(t == typeof(long))
            {
                vcInt64 += valueChange as OnValueChange<long>;
                valueType = CCValueType.vtInt64;
            }
            else if(t == typeof(ulong))
            {
                vcUint64 += valueChange as OnValueChange<ulong>;
                valueType = CCValueType.vtUint64;
            }
            else if(t == typeof(float))
            {
                vcFloat += valueChange as OnValueChange<float>;
                valueType = CCValueType.vtFloat;
            }
            else if(t == typeof(bool))
            {
                vcBool += valueChange as OnValueChange<bool>;
                valueType = CCValueType.vtBoolean;
            }
            else if (t == typeof(Vector3))
            {
                vcVec3 += valueChange as OnValueChange<Vector3>;
                valueType = CCValueType.vtVec3;
            }
            else if (t == typeof(Color))
            {
                vcColor += valueChange as OnValueChange<Color>;
                valueType = CCValueType.vtColor;
            }
            else if (t == typeof(System.DateTime))
            {
                vcDateTime += valueChange as OnValueChange<System.DateTime>;
                valueType = CCValueType.vtDateTime;
            }
            else if (valueChange is OnValueChange<object>)
            {
                vcRawObject += valueChange as OnValueChange<object>;
                valueType = CCValueType.vtRawObject;
            }
            else
            {
                Debug.LogWarning("bug: fixme: delegate出现一层封装，RemoveListener调用无法移除");
                // The wrapper receives the boxed value from Invoke(object) and casts it back to T,
                // e.g. a boxed enum member is unboxed to that enum.
                vcRawObject += delegate(object value)
                {
                    valueChange((T) value);
                };
                valueType = CCValueType.vtRawObject;
            }
        }

        /// <summary>
        /// A removal whose T does not match the recorded valueType is ignored, and types without
        /// their own branch are treated as object.
        /// </summary>
        public void RemoveListener<T>(OnValueChange<T> valueChange)
        {
            var t = typeof(T);
            if(t == typeof(string))
            {
                // The null check skips the -= on an empty slot; removing a delegate that was never
                // added leaves the chain unchanged.
                if (valueType == CCValueType.vtStr && vcStr != null)
                    vcStr -= valueChange as OnValueChange<string>;
            }
            else if(t == typeof(int))
            {
                if (valueType == CCValueType.vtInt32 && vcInt32 != null)
                    vcInt32 -= valueChange as OnValueChange<int>;
            }
            else if(t == typeof(long))
            {
                if (valueType == CCValueType.vtInt64 && vcInt64 != null)
                    vcInt64 -= valueChange as OnValueChange<long>;
            }
            else if(t == typeof(ulong))
            {
                if (valueType == CCValueType.vtUint64 && vcUint64 != null)
                    vcUint64 -= valueChange as OnValueChange<ulong>;
            }
            else if(t == typeof(float))
            {
                if (valueType == CCValueType.vtFloat && vcFloat != null)
                    vcFloat -= valueChange as OnValueChange<float>;
            }
            else if(t == typeof(bool))
            {
                if (valueType == CCValueType.vtBoolean && vcBool != null)
                    vcBool -= valueChange as OnValueChange<bool>;
            }
            else if (t == typeof(Vector3))
            {
                if (valueType == CCValueType.vtVec3 && vcVec3 != null)
                    vcVec3 -= valueChange as OnValueChange<Vector3>;
            }
            else if (t == typeof(Color))
            {
                if (valueType == CCValueType.vtColor && vcColor != null)
                    vcColor -= valueChange as OnValueChange<Color>;
            }
            else if (t == typeof(System.DateTime))
            {
                if (valueType == CCValueType.vtDateTime && vcDateTime != null)
                    vcDateTime -= valueChange as OnValueChange<System.DateTime>;
            }
            else
            {
                if (valueType == CCValueType.vtRawObject && vcRawObject != null)
                    vcRawObject -= valueChange as OnValueChange<object>;
            }
        }

        /// <summary>
        /// String input is parsed for numeric targets, and text that fails to parse calls nothing.
        /// </summary>
        public void Invoke(string value)
        {
            switch(valueType)
            {
                case CCValueType.vtStr:
                    vcStr?.Invoke(value);
                    break;
                    
                case CCValueType.vtInt32:
                {
                    int int32val;
                    if(int.TryParse(value, out int32val))
                    {
                        vcInt32?.Invoke(int32val);
                    }
                    else
                    {
                        // Falling back to float lets decimal text reach integer listeners
                        // truncated, e.g. "3.7" delivers 3 and "-3.7" delivers -3.
                        float temp;
                        if (float.TryParse(value, out temp))
                            vcInt32?.Invoke((int) temp);
                    }

                    break;
                }

                case CCValueType.vtInt64:
                {
                    long int64val;
                    if (long.TryParse(value, out int64val))
                    {
                        vcInt64?.Invoke(int64val);
                    }
                    else
                    {
                        float temp;
                        if (float.TryParse(value, out temp))
                            vcInt64?.Invoke((long) temp);
                    }

                    break;
                }

                // float.TryParse uses the current culture, so "1,5" and "1.5" can parse
                // differently between locales.
                case CCValueType.vtFloat:
                {
                    float floatval;
                    if (float.TryParse(value, out floatval))
                    {
                        vcFloat?.Invoke(floatval);
                    }
                        
                        break;
                }
            }
        }

        /// <summary>
        /// Integers widen to long or reinterpret as ulong (e.g. -1 becomes 18446744073709551615 in
        /// an unchecked context). They become decimal strings for string listeners and map to bool
        /// with nonzero meaning true.
        /// </summary>
        public void Invoke(int value)
        {
            switch (valueType)
            {
                case CCValueType.vtInt32:
                    vcInt32?.Invoke(value);
                    break;

                case CCValueType.vtInt64:
                    vcInt64?.Invoke(value);                    
                    break;

                case CCValueType.vtUint64:
                    vcUint64?.Invoke((ulong) value);
                    break;

                case CCValueType.vtStr:
                    vcStr?.Invoke(value.ToString());
                    break;

                case CCValueType.vtBoolean:
                    vcBool?.Invoke(0 != value);
                    break;
            }
        }

        public void Invoke(long value)
        {
            
        }

        public void Invoke(ulong value)
        {
            
        }

        /// <summary>
        /// Booleans map to 1 or 0 for numeric listeners and to "True" or "False" for string
        /// listeners.
        /// </summary>
        public void Invoke(bool value)
        {
            switch (valueType)
            {
                case CCValueType.vtBoolean:
                    vcBool?.Invoke(value);
                    break;

                    case CCValueType.vtStr:
                    vcStr?.Invoke(value.ToString());
                    break;

                    case CCValueType.vtInt32:
                    vcInt32?.Invoke(value ? 1 : 0);
                    break;

                    case CCValueType.vtInt64:
                    vcInt64?.Invoke(value ? 1 : 0);
                    break;

                    case CCValueType.vtFloat:
                    vcFloat?.Invoke(value ? 1.0f : 0.0f);
                    break;
            }
        }

        /// <summary>
        /// Float casts to integer types truncate toward zero, e.g. 2.9 gives 2, and any nonzero
        /// value, NaN included, reads as true.
        /// </summary>
        public void Invoke(float value)
        {
            switch (valueType)
            {
                case CCValueType.vtFloat:
                    vcFloat?.Invoke(value);
                    break;
                case CCValueType.vtBoolean:
                    vcBool?.Invoke(value != 0);
                    break;
                case CCValueType.vtStr:
                    vcStr?.Invoke(value.ToString());
                    break;
                case CCValueType.vtInt32:
                    vcInt32?.Invoke((int) value);
                    break;
                case CCValueType.vtInt64:
                    vcInt64?.Invoke((long) value);
                    break;
            }
        }

        /// <summary>
        /// Vectors, like colors below, reach only string listeners through their ToString, or
        /// listeners of exactly their own type.
        /// </summary>
        public void Invoke(Vector3 value)
        {
            switch (valueType)
            {
                case CCValueType.vtStr:
                    vcStr?.Invoke(value.ToString());
                    break;
                    case CCValueType.vtVec3:
                        vcVec3?.Invoke(value);
                        break;
            }
        }

        public void Invoke(Color value)
        {
            switch (valueType)
            {
                case CCValueType.vtStr:
                    vcStr?.Invoke(value.ToString());
                    break;
                    case CCValueType.vtColor:
                        vcColor?.Invoke(value);
                        break;
            }
        }

        /// <summary>
        /// Enum members go to numeric listeners through Convert.ToInt32, so int64 and float
        /// listeners also receive the 32-bit value, while raw-object listeners get the boxed member
        /// unchanged.
        /// </summary>
        public void Invoke(object value)
        {
            if (null == value)
                throw new System.Exception("null is not allowed!");
            // Enum detection uses the runtime type, so a boxed enum member passed as object is
            // handled here rather than by the int overload.
            if(value.GetType().IsEnum)
            {
                switch(valueType)
                {
                    case CCValueType.vtStr:
                        vcStr?.Invoke(value.ToString());
                        break;
                    case CCValueType.vtInt32:
                        {
                            var intVal = System.Convert.ToInt32(value);
                            vcInt32?.Invoke(intVal);
                        }
                        break;
                    case CCValueType.vtInt64:
                        {
                            var intVal = System.Convert.ToInt32(value);
                            vcInt64?.Invoke(intVal);
                        }
                        break;
                        case CCValueType.vtFloat:
                        {
                            var intVal = System.Convert.ToInt32(value);
                            vcFloat?.Invoke(intVal);
                        }
                        break;

                    case CCValueType.vtRawObject:
                        {
                            vcRawObject?.Invoke(value);
                             break;
                        }
                }
            }
            else
            {
                switch (valueType)
                {
                    case CCValueType.vtStr:
                        vcStr?.Invoke(value.ToString());
                        break;
                    case CCValueType.vtFloat:
                        // Outside enums these casts are unboxing conversions, so the boxed type
                        // must match exactly: a boxed int sent to a float listener throws
                        // InvalidCastException.
                        vcFloat?.Invoke((float) value);
                        break;
                    case CCValueType.vtInt32:
                        vcInt32?.Invoke((int) value);
                        break;
                    case CCValueType.vtRawObject:
                        vcRawObject?.Invoke(value);
                        break;

                }
            }
        }
    }
}
