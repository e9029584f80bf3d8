/*
 * Reads and edits single entries of the game's save data by key. Each DataVisitor opens a
 * SaveAdapter, or borrows the running game's adapter in play mode, loads the value stored under
 * TargetDataKey, and copies it into the public field matching its runtime type while recording
 * that type in m_CurrentDataType. After the field is edited, SetData writes it back under the same
 * key with the recorded type and flushes the adapter, so a successful GetData must come first for
 * anything to be written.
 */
using System.Collections.Generic;
using JalriDor.DataTemplates;
using UnityEngine;
using DORLABEX.Math;
using DORLABEX.Saving;
using EnumSaveKeys = JalriDor.DataTemplates.EnumSaveKeys;
using JalriDor.Controllers;

namespace FishIdle
{
    /// <summary>
    /// 用来操作和修改玩家的存档
    /// 编辑器状态下操作
    /// </summary>
    public class GameDataVisitor
    {
        public List<DataVisitor> visitors = new List<DataVisitor>();

        /// <summary>
        /// Only init = true adds a visitor; false leaves the list empty.
        /// </summary>
        public GameDataVisitor(bool init)
        {
            if (init)
            {
                visitors.Add(new DataVisitor());
            }
        }

        [System.Serializable]
        public class DataVisitor
        {
            /// <summary>
            /// Guards Init so the adapter is chosen once, even if Init is called again after the
            /// constructor.
            /// </summary>
            private bool _isInited;
            private SaveAdapter _api;
            /// <summary>
            /// Status text that GetData replaces with a loaded or not-found message for the current
            /// key.
            /// </summary>
            private string _boxInfo = "选择键值读取或修改数据";

            public EnumSaveKeys TargetDataKey;
            public DataContainerType m_CurrentDataType;
            public string m_StringData;
            public int m_IntData;
            public Vector3 m_V3Data;
            public float m_FloatData;
            public string m_HugeNumData;
            public double m_DoubleData;
            public bool m_BoolData;
            public TemplateUserInfo m_UserInfoData;
            public TemplateTutorials m_TutorialsData;
            public string m_DateTimeData;
            /// <summary>
            /// The object last loaded by GetData; on the save path SetTypeData reads only the typed
            /// fields, not this object.
            /// </summary>
            private object _currentData;

            public DataVisitor()
            {
                Init();
            }

            public void Init()
            {
                if (_isInited) return;
                //存档名称
                var saveFileName = "gameData.sav";
                //密钥
                var secureKey = new string('0', 32);
                //是否是debug模式
                var isDebug = true;
                // In play mode the adapter the game itself holds is reused; outside play mode a
                // separate SaveAdapter is opened on gameData.sav.
                if (Application.isPlaying)
                {
                    _api = GameController.Instance.saveData.adapter;
                }
                else
                {
                    _api = new SaveAdapter(saveFileName, secureKey, isDebug);
                }
                _isInited = true;
            }

            public void GetData()
            {
                object data;
                // Reads as object so a value of any stored type can be inspected; a missing key
                // leaves the typed fields and m_CurrentDataType as they were.
                if (_api.TryGet<object>(TargetDataKey.ToString(), out data))
                {
                    SetTypeData(data);
                    _boxInfo = TargetDataKey.ToString() + "加载到数据";
                }
                else
                {
                    _boxInfo = TargetDataKey.ToString() + "未加载到对应数据";
                }
            }

            /// <summary>
            /// Flush runs even when m_CurrentDataType is Null and nothing was set.
            /// </summary>
            public void SetData()
            {
                SetTypeData(_currentData, true);
                _api.Flush();
            }

            /// <summary>
            /// The type is cleared first, so a key with no stored data leaves the visitor at Null,
            /// and a later SetData writes nothing under the new key.
            /// </summary>
            private void OnSaveKeyChanged()
            {
                //更换数据类型
                m_CurrentDataType = DataContainerType.Null;
                //重置数据
                GetData();
            }

            /// <summary>
            /// With isSaveData false it loads: data must not be null, and its Type.Name, without
            /// namespace, is compared against each supported type, filling at most one typed field.
            /// With isSaveData true it ignores data and writes the field that m_CurrentDataType
            /// selects.
            /// </summary>
            public void SetTypeData(object data, bool isSaveData = false)
            {
                if (!isSaveData)
                {
                    _currentData = data;
                    //string
                    if (_currentData.GetType().Name == typeof(string).Name)
                    {
                        m_StringData = _currentData.ToString();
                        m_CurrentDataType = DataContainerType.String;
                    }
                    //int
                    if (_currentData.GetType().Name == typeof(int).Name)
                    {
                        m_IntData = (int)_currentData;
                        m_CurrentDataType = DataContainerType.Int;
                    }

                    //Vector3
                    if (_currentData.GetType().Name == typeof(Vector3).Name)
                    {
                        m_V3Data = (Vector3)_currentData;
                        m_CurrentDataType = DataContainerType.Vector3;
                    }
                    //float
                    if (_currentData.GetType().Name == typeof(float).Name)
                    {
                        m_FloatData = (float)data;
                        m_CurrentDataType = DataContainerType.Float;
                    }
                    //HugeNum
                    if (_currentData.GetType().Name == typeof(HugeNum).Name)
                    {
                        // A HugeNum is edited as its ToString display text, in which 12.5 reads
                        // 13, and on save that text is turned back into a HugeNum by
                        // ExtentionFun.ToHugeNum.
                        m_HugeNumData = ((HugeNum)_currentData).ToString();
                        m_CurrentDataType = DataContainerType.HugeNum;
                    }
                    //double
                    if (_currentData.GetType().Name == typeof(double).Name)
                    {
                        m_DoubleData = (double)_currentData;
                        m_CurrentDataType = DataContainerType.Double;
                    }
                    //bool
                    if (_currentData.GetType().Name == typeof(bool).Name)
                    {
                        m_BoolData = (bool)_currentData;
                        m_CurrentDataType = DataContainerType.Bool;
                    }
                    //userInfo
                    if (_currentData.GetType().Name == typeof(TemplateUserInfo).Name)
                    {
                        m_UserInfoData = (TemplateUserInfo)_currentData;
                        m_CurrentDataType = DataContainerType.UserInfo;
                    }
                    //TutorialsData
                    if (_currentData.GetType().Name == typeof(TemplateTutorials).Name)
                    {
                        m_TutorialsData = (TemplateTutorials)_currentData;
                        m_CurrentDataType = DataContainerType.TutorialsData;
                    }
                    //DateTime
                    if (_currentData.GetType().Name == typeof(System.DateTime).Name)
                    {
                        // A DateTime is also edited as text and parsed back with
                        // Convert.ToDateTime when saved.
                        m_DateTimeData = _currentData.ToString();
                        m_CurrentDataType = DataContainerType.DateTime;
                    }

                    return;
                }

                switch (m_CurrentDataType)
                {
                    // Null, or any type without a case here, writes nothing.
                    default:
                        break;
                    case DataContainerType.String:
                        _api.Set<string>(TargetDataKey.ToString(), m_StringData);
                        break;
                    case DataContainerType.Int:
                        _api.Set<int>(TargetDataKey.ToString(), m_IntData);
                        break;
                    case DataContainerType.Vector3:
                        _api.Set<Vector3>(TargetDataKey.ToString(), m_V3Data);
                        break;
                    case DataContainerType.Float:
                        _api.Set<float>(TargetDataKey.ToString(), m_FloatData);
                        break;
                    case DataContainerType.HugeNum:
                        _api.Set<HugeNum>(TargetDataKey.ToString(), ExtentionFun.ToHugeNum(m_HugeNumData));
                        break;
                    case DataContainerType.Double:
                        _api.Set<double>(TargetDataKey.ToString(), m_DoubleData);
                        break;
                    case DataContainerType.Bool:
                        _api.Set<bool>(TargetDataKey.ToString(), m_BoolData);
                        break;
                    case DataContainerType.UserInfo:
                        _api.Set<TemplateUserInfo>(TargetDataKey.ToString(), m_UserInfoData);
                        break;
                    case DataContainerType.TutorialsData:
                        _api.Set<TemplateTutorials>(TargetDataKey.ToString(), m_TutorialsData);
                        break;
                    case DataContainerType.DateTime:
                        _api.Set<System.DateTime>(TargetDataKey.ToString(), System.Convert.ToDateTime(m_DateTimeData));
                        break;
                }

                return;
            }

            public T GetTypeData<T>(object data)
            {
                // Unboxing cast: for value types T must match the boxed type exactly, or an
                // InvalidCastException is thrown.
                return (T)data;
            }

            public enum DataContainerType
            {
                /// <summary>
                /// Null marks that no value has been loaded for the current key.
                /// </summary>
                Null,
                String,
                Int,
                Vector3,
                Float,
                HugeNum,
                Double,
                Bool,

                //object
                UserInfo,
                TutorialsData,
                DateTime,
            }
        }
    }
}
