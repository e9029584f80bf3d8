/*
 * Declares the plain data records held in the save: settings flags, tutorial progress, restaurant
 * orders, per-recipe state, and the user record that contains the orders and recipes. SaveData
 * stores the settings, tutorials and user records under keys of their own.
 */
using DORLABEX.Math;
using JalriDor.ScriptTables;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JalriDor.DataTemplates
{//保存数据
    //设置数据
    [Serializable]
    public class TemplateSettings
    {
        /// <summary>
        /// GameController seeds all three flags as true on the first run.
        /// </summary>
        public bool musicOn;
        public bool soundOn;
        public bool vibrateOn;
    }

    [Serializable]
    public class TemplateTutorials
    {
        /// <summary>
        /// A key's presence marks a step as done. GuideController only ever adds true values.
        /// </summary>
        public Dictionary<TutorialsProgress, bool> progresses;
    }
    //点单数据
    public class RestaurantOrder
    {
        //食谱枚举
        public int cookbookId;

        //桌子号
        public int tableNumber;
        //椅子号
        public int chairNumber;

        //点单Id
        public int orderId;
        //下单时间
        public System.DateTime placeTime;
        //订单状态
        public JalriDor.Games.OrderStatus status;
    }
    //食谱解锁数据 起名cookbook来源于设计文档
    public class Cookbook : ICloneable
    {
        //食谱经验
        public int exp;
        //食谱状态
        public CookbookStatus status;
        //是否点过单
        public bool isNew;
        //食谱是否在点单里面
        public bool isOrdered;

        public float HighScore;

        /// <summary>
        /// This is a shallow copy via MemberwiseClone. Every field of Cookbook is a value type, so
        /// the clone shares no state with the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
    /// <summary>
    /// 用户信息
    /// </summary>
    [Serializable]
    public class TemplateUserInfo
    {
        //玩家昵称
        public string nickname;
        //店铺等级
        public int restaurantLv;
        //经验
        public HugeNum exp;
        //金币
        public HugeNum chip;
        //钻石
        public int gem;

        //最后点菜单id
        public int lastOrderId;
        //餐桌列表
        public List<bool> diningTables;
        //点单信息
        public List<RestaurantOrder> orders;

        //厨师等级
        public List<int> chefLvs;
        //海
        public List<int> seaCatcherLvs;
        //食谱列表
        public Dictionary<int, Cookbook> cookbooks;
        //解锁的类型
        public Dictionary<CookbookType, bool> unlockCookbookTypes;
        //图鉴列表
        public List<int> handBookIds;

        //设备运行次数
        public int runningTime;
        //登录时间
        public DateTime loginTime;
        /// <summary>
        /// Stored as a string. GameController seeds it from the current UTC time formatted with the
        /// current culture, so reading it back needs that same culture.
        /// </summary>
        public string logoutTime;
        //离线时间
        public double offlineTotalTime;

        /// <summary>
        /// 广告点激活状态
        /// </summary>
        public Dictionary<int, float> buffStateData;
        //广告点激活的时间
        public Dictionary<int, int> adPointActiveTime;
        /// <summary>
        /// Keyed by string. It starts empty on the first run.
        /// </summary>
        public Dictionary<string, bool> lockStatePool;
    }
}
