/*
 * Customer eating state. It counts the eat duration from the player's level info down on an eat
 * bar and now and then speaks a talk line that names the dish. When the time runs out, the
 * customer pays and leaves.
 */
using DG.Tweening;
using DORLABEX.Util;
using JalriDor.ScriptTables;
using JalriDor.Utils.FSM;
using UnityEngine;
namespace JalriDor.Games
{
    /// <summary>
    /// 顾客状态-吃食物
    /// </summary>
    public class CustomerStateEat : IState<CustomerStateId, Customer>
    {
        private float eatTime;
        private float eatLastTime;
        private PlayerLevelInfo levelInfo;

        private PeopleTalkInfo peopleTalkInfo;
        private MenuInfo menuInfo;

        public void Enter(Customer usedObject)
        {
            menuInfo = usedObject.GetMenuInfo();
            peopleTalkInfo = usedObject.spawmer.GetRandomEatFoodTalkInfo(menuInfo.lv);
            levelInfo = MBSingleton<Controllers.UserController>.Instance.levelInfo;

            // eatTime counts up for talk timing and eatLastTime counts down for the bar; both
            // advance by CustomerEatSpeedFactor per second.
            eatTime = 0;
            eatLastTime = levelInfo.eatTime;
            usedObject.ShowEatBar(menuInfo.cookbookType, eatLastTime);
        }

        public void Exit(Customer usedObject)
        {
            usedObject.HideEatBar();
        }

        public CustomerStateId GetStateId()
        {
            return CustomerStateId.EatSeafood;
        }

        public void Update(Customer usedObject)
        {
            eatTime += Time.deltaTime * GlobalParameter.CustomerEatSpeedFactor;
            eatLastTime -= Time.deltaTime * GlobalParameter.CustomerEatSpeedFactor;
            usedObject.GetTipsBar().UpdateValue(eatLastTime);

            // eatTime is never reset, so each later talk line's parameter is compared against the
            // total time spent eating.
            if (eatTime>=peopleTalkInfo.parameter && usedObject.spawmer.TryTalk(usedObject.transform,FormatTalkWithFoodName(usedObject)))
            {
                peopleTalkInfo = usedObject.spawmer.GetRandomEatFoodTalkInfo(menuInfo.lv);
            }

            //吃完后结算
            if (eatLastTime <= 0)
            {
                // SetPay runs first because it reads the chair's dish point and the order;
                // SetLeave then enters Leave, which frees the chair.
                usedObject.SetPay();
                usedObject.SetLeave();
            }
        }

        /// <summary>
        /// 格式化文本内容
        /// </summary>
        /// <returns></returns>
        private string FormatTalkWithFoodName(Customer usedObject)
        {
            if (menuInfo == null)
            {
                return null;
            }

            if (peopleTalkInfo==null)
            {
                return null;
            }

            // The talk text is a format string whose {0} receives the dish name, colored with the
            // restaurant's foodNameColor; null is returned when either the dish or the line is
            // missing.
            return string.Format(peopleTalkInfo.desc, ExtentionFun.ColorFormat(menuInfo.recipeName, usedObject.spawmer.restaurant.foodNameColor));
        }
    }
}
