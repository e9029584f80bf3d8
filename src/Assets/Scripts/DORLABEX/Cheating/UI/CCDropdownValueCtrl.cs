/*
 * Binds a uGUI Dropdown to typed values in one of three modes: explicit values set by InitOptions,
 * enum members set by InitEnumOptions, or, when neither has run, the option captions themselves.
 * The init methods fill the dropdown's options along with arrays whose indices match the dropdown
 * index. OnValueChange, Get and Set all translate between that index and a value through those
 * arrays. Start hooks the dropdown's change event, so the last init call decides what every later
 * change reports.
 */
using System;
using System.Collections.Generic;
using DORLABEX.Util;
using UnityEngine;
using UnityEngine.UI;


namespace DORLABEX.Cheating
{
    public class CCDropdownValueCtrl : CCValueCtrl
    {
        public Dropdown target;
        public string[] optionsText;
        public object[] optionsValue;

        public Type valueType;
        
        public Type enumType;
        public object[] enumRawValues;

        void Start()
        {
            if (null == target)
                target = GetComponent<Dropdown>();

            if (null != target)
            {
                target.onValueChanged.AddListener(OnValueChange);
            }
        }

        /// <summary>
        /// names may be null; when given, it needs at least as many entries as values. A null or
        /// empty name falls back to the value's ToString, and a non-blank renameFormat then wraps
        /// it, e.g. value 3 with format "Level {0}" shows "Level 3".
        /// </summary>
        public void InitOptions<T>(T[] values, string[] names, string renameFormat)
        {
            // Clearing enumType switches Get, Set and OnValueChange back to the optionsValue array
            // after an earlier InitEnumOptions.
            enumType = null;
            optionsValue = new object[values.Length];
            optionsText = new string[values.Length];
            valueType = typeof(T);
            var dropdownOptions = new List<Dropdown.OptionData>();
            for(int i = 0; i < optionsValue.Length; ++i)
            {
                optionsValue[i] = values[i];

                if (null != names)
                    optionsText[i] = names[i];

                if (string.IsNullOrEmpty(optionsText[i]))
                    optionsText[i] = values[i].ToString();

                if(!string.IsNullOrWhiteSpace(renameFormat))
                    optionsText[i] = string.Format(renameFormat, optionsText[i]);

                dropdownOptions.Add(new Dropdown.OptionData(optionsText[i]));
            }

            if (null == target)
                target = GetComponent<Dropdown>();

            target.options = dropdownOptions;
        }

        /// <summary>
        /// rename receives each value with its index, e.g. (v, i) =&gt; i + ": " + v turns the
        /// first value Easy into "0: Easy".
        /// </summary>
        public void InitOptions<T>(T[] values, Func<T, int, string> rename)
        {
            enumType = null;
            optionsValue = new object[values.Length];
            optionsText = new string[values.Length];
            valueType = typeof(T);
            var dropdownOptions = new List<Dropdown.OptionData>();
            for (int i = 0; i < optionsValue.Length; ++i)
            {
                optionsValue[i] = values[i];
                optionsText[i] = rename(values[i], i);
                dropdownOptions.Add(new Dropdown.OptionData(optionsText[i]));
            }

            if (null == target)
                target = GetComponent<Dropdown>();

            target.options = dropdownOptions;
        }

        public void InitEnumOptions<T>(string renameFormat)
        {
            // optionsValue is not read while enumType is set, because every reader checks enumType
            // first.
            optionsValue = null;

            if (null == target)
                target = GetComponent<Dropdown>();

            var dropdownOptions = new List<Dropdown.OptionData>();
            var enumNames = EnumDescriptor<T>.names;
            foreach(var name in enumNames)
            {
                if(string.IsNullOrEmpty(renameFormat))
                    dropdownOptions.Add(new Dropdown.OptionData(name));
                else
                    dropdownOptions.Add(new Dropdown.OptionData(string.Format(renameFormat, name)));
            }

            target.options = dropdownOptions;
            enumType = typeof(T);
            
            enumRawValues = new object[enumNames.Length];
            for (int i = 0; i < enumRawValues.Length; ++i)
            {
                // enumRawValues stays index-aligned with the displayed names because both come
                // from the same EnumDescriptor arrays.
                enumRawValues[i] = EnumDescriptor<T>.values[i];
            }
        }

        void OnValueChange(int value)
        {
            if (null == enumType)
            {
                if (null != optionsValue)
                {
                    _onChange.Invoke(optionsValue[value]);
                }
                else
                {
                    // With neither an enum type nor bound values, the caption at the chosen index
                    // is reported as a string.
                    string newValue = target.options[value].text;
                    _onChange.Invoke(newValue);
                }
                
            }
            else
            {
                var newValue = enumRawValues[value];
                _onChange.Invoke(newValue);
            }
        }

        public override T Get<T>()
        {
            if (null != enumType)
            {
                if (typeof(T) == typeof(int))
                {
                    // In enum mode an int request converts the selected member to its integer,
                    // e.g. a member declared as 4 returns 4. Any type other than int or the enum
                    // itself throws.
                    return (T) Convert.ChangeType(enumRawValues[target.value], typeof(int));
                }
                else if (typeof(T) == enumType)
                {
                    return (T) enumRawValues[target.value];
                }
                else
                {
                    throw new Exception("无效类型");
                }
            }
            else
            {
                return (T)optionsValue[target.value];
            }
        }

        public override void Set<T>(T newValue)
        {
            if (null != enumType)
            {
                if (typeof(T) == enumType)
                {
                    // FindIndex returns -1 when no entry equals newValue, and that index is
                    // assigned as is. Assigning target.value also raises the dropdown's change
                    // event, so Set reaches _onChange through OnValueChange.
                    target.value = Array.FindIndex(enumRawValues, (item)=> EqualityComparer<T>.Default.Equals(newValue, (T)item));
                }
                else
                {
                    throw new Exception("Invalid type");
                }
            }
            else
            {
                if (typeof(T) == valueType)
                {
                    target.value = Array.FindIndex(optionsValue, (item)=> EqualityComparer<T>.Default.Equals(newValue, (T)item));
                }
                else
                {
                    throw new Exception("Invalid type");
                }
            }
        }
    }
}
