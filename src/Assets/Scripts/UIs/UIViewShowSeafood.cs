/*
 * Declares the state of a view that shows one seafood: its name label, an index, the Seafood, a
 * close callback taking a Transform, a list of LackFoodSetter entries, and the delays before it
 * can be clicked and before it closes by itself; no method here reads them.
 */
using JalriDor.Games;
using JalriDor.ScriptTables;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
namespace JalriDor.UIs
{
    public class UIViewShowSeafood : MonoBehaviour
    {
        [Header("设置")]
        public TextMeshProUGUI seafoodName;

        private int seafoodIndex = 0;

        private Seafood seafood;
        private Action<Transform> onClose;

        private List<LackFoodSetter> lackFoodSetters;

        public float m_CanClickTime = 2f; //当前界面多少时间后可以点击
        public float m_AutoCloseTime = 5f; //当前界面多少时间后自动关闭
        private bool _canClick = false; //当前界面是否可以点击进行关闭
    }
}
