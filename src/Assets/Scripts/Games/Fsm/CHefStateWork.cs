/*
 * Chef work state. On entry it reads the heads of the chef's orders and cookbookConfs queues and
 * sets up a cooking countdown shown on the chef's tips bar. Update counts it down and completes
 * the order at zero, then either stays in Work or falls back to Wait. While active, it listens to
 * the chef's onRefresh event, which rescales the remaining time when the head order's cook time
 * changes.
 */
using DG.Tweening;
using DORLABEX.EventDispacher;
using JalriDor.DataTemplates;
using JalriDor.ScriptTables;
using JalriDor.Utils.FSM;
using UnityEngine;
namespace JalriDor.Games
{
    /// <summary>
    /// 厨师状态-工作
    /// </summary>
    public class CHefStateWork : IState<ChefStateId, Chef>
    {
        /// <summary>
        /// 订单
        /// </summary>
        private RestaurantOrder order;
        private MenuInfo conf;

        /// <summary>
        /// 订单烹饪时间
        /// </summary>
        private float orderCookTime;
        private float newOrderCookTime;

        /// <summary>
        /// 剩余烹饪时间
        /// </summary>
        private float lostCookTime;

        private PeopleTalkInfo peopleTalkInfo;

        public void Enter(Chef usedObject)
        {
            // Subscribed here and removed in Exit, so only the active work state reacts to
            // refreshes.
            usedObject.onRefresh += onRefresh;

            peopleTalkInfo = usedObject.spawmer.GetRandomReadyCookTalkInfo();

            usedObject.SetWork();
            order=usedObject.orders.Peek();
            conf = usedObject.cookbookConfs.Peek();

            // Only SeafoodReadySuccess starts a new countdown, and CookSuccesss finishes at once
            // and moves to Wait. Other statuses keep the orderCookTime left over from the previous
            // entry.
            switch (order.status)
            {
                case OrderStatus.SeafoodReadySuccess:
                    // Cook time comes from the chef's cookAbility and the dish's difficulty, and
                    // the bar starts full.
                    orderCookTime = usedObject.user.GetChefCookTime(usedObject.conf.cookAbility, conf.difficulty);
                    usedObject.GetTipsBar().ShowBar(orderCookTime, orderCookTime);
                    break;
                case OrderStatus.CookSuccesss:
                    usedObject.ComplateCookOrder();
                    usedObject.stateMachine.ChangeState(ChefStateId.Wait);
                    break;
                case OrderStatus.PlaceSuccess:
                    break;
                case OrderStatus.PaySuccess:
                    break;
            }

            lostCookTime = orderCookTime;
        }

        public void Exit(Chef usedObject)
        {
            usedObject.onRefresh -= onRefresh;
        }

        public ChefStateId GetStateId()
        {
            return ChefStateId.Work;
        }

        public void Update(Chef usedObject)
        {
            // The countdown speed scales with ChefWorkFactor.
            lostCookTime -= Time.deltaTime * GlobalParameter.ChefWorkFactor;
            usedObject.GetTipsBar().UpdateValue(lostCookTime);

            // A new talk line is picked only after TryTalk accepts the current one.
            if (usedObject.IsBusy() && usedObject.spawmer.restaurant.TryTalk(usedObject.transform,peopleTalkInfo.desc))
            {
                peopleTalkInfo = usedObject.spawmer.GetRandomReadyCookTalkInfo();
            }

            if (lostCookTime<=0)
            {
                usedObject.GetTipsBar().HideBar();
                usedObject.ComplateCookOrder();

                // When more orders remain, Work is entered again, and its Enter reads the new
                // queue head.
                if (usedObject.IsHaveOrder())
                {
                    usedObject.stateMachine.ChangeState(ChefStateId.Work);
                }
                else
                {
                    usedObject.stateMachine.ChangeState(ChefStateId.Wait);
                }
            }
        }

        private void onRefresh(Chef usedObject)
        {
            order = usedObject.orders.Peek();
            conf = usedObject.cookbookConfs.Peek();
            newOrderCookTime = usedObject.user.GetChefCookTime(usedObject.conf.cookAbility, conf.difficulty);
            // Keeps the same fraction of time remaining; for example, 4 s left of 10 with a new
            // total of 5 gives 4 / 10 * 5 = 2 s, clamped at 0.
            lostCookTime =lostCookTime / orderCookTime * newOrderCookTime;
            lostCookTime = lostCookTime <= 0 ? 0 : lostCookTime;

            usedObject.GetTipsBar()
                .UpdateMaxValue(newOrderCookTime)
                .UpdateValue(lostCookTime);

            orderCookTime = newOrderCookTime;
        }
    }
}
