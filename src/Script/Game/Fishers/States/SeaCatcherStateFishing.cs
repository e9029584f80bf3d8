/*
 * Fishing state of a sea catcher. Enter subscribes to onRefresh, shows the rod and fetches the
 * current order. A placed order starts a countdown shown on the tips bar, while an order that is
 * already cooked completes at once and heads to Moving. Update counts down scaled by
 * FishingWorkFactor, then completes the fishing and starts the fly-to-target animation, whose
 * callback switches to Moving. onRefresh rescales the remaining time whenever the catcher raises
 * it.
 */
using DG.Tweening;
using JalriDor.DataTemplates;
using JalriDor.Managers;
using JalriDor.ScriptTables;
using JalriDor.Utils.FSM;
using UnityEngine;

namespace JalriDor.Games
{
    public class SeaCatcherStateFishing : IState<SeaCatcherStateId, SeaCatcher>
    {
        RestaurantOrder order;
        MenuInfo conf;

        float orderCostTime = 0;
        float newOrderCostTime = 0;
        float lostCookTime = 0;
        int step;
        PeopleTalkInfo peopleTalkInfo;
        public void Enter(SeaCatcher usedObject)
        {
            // The handler is subscribed here and removed in Exit, so refreshes only rescale the
            // countdown while this state is active.
            usedObject.onRefresh += onRefresh;
            peopleTalkInfo = usedObject.spawmer.GetRandomReadyCookTalkInfo();
            step = 0;
            //开启鱼竿
            usedObject.m_rod.SetActive(true);
            usedObject.SetWork();
            // Without an order it requests Wait and skips all timing setup below.
            if (!usedObject.TryGetOrder(out order, out conf))
            {
                usedObject.stateMachine.ChangeState(SeaCatcherStateId.Wait);
                return;
            }
            switch (order.status)
            {
                case OrderStatus.PlaceSuccess:
                    orderCostTime = usedObject.user.GetSeaCatcherReadyTime(usedObject.conf.fishingAbility, conf.difficulty);
                    usedObject.GetTipsBar().ShowBar(orderCostTime, orderCostTime);
                    break;
                case OrderStatus.CookSuccesss:
                    usedObject.SetFinishAct();
                    usedObject.TryComplateFishing();
                    usedObject.stateMachine.ChangeState(SeaCatcherStateId.Moving);
                    break;
                case OrderStatus.PaySuccess:
                    break;
            }
            // The countdown starts at the full cost time; for PlaceSuccess this is the value just
            // computed.
            lostCookTime = orderCostTime;
        }

        public void Exit(SeaCatcher usedObject)
        {
            usedObject.onRefresh -= onRefresh;
            usedObject.m_rod.SetActive(false);
        }

        public SeaCatcherStateId GetStateId()
        {
            return SeaCatcherStateId.Fishing;
        }

        public void Update(SeaCatcher usedObject)
        {
            // Talk is attempted every frame while the catcher is busy; a new random line is picked
            // only after one is spoken.
            if (usedObject.IsBusy() && usedObject.spawmer.restaurant.TryTalk(usedObject.transform, peopleTalkInfo.desc, 5f))
            {
                peopleTalkInfo = usedObject.spawmer.GetRandomReadyCookTalkInfo();
            }
            if (step == 0)
            {
                // With a factor of 2, a 6 s cost runs out in 3 s.
                lostCookTime -= Time.deltaTime * GlobalParameter.FishingWorkFactor;
                usedObject.GetTipsBar().UpdateValue(lostCookTime);
                if (lostCookTime <= 0)
                {
                    usedObject.GetTipsBar().HideBar();
                    step = 1;
                }
            }
            else if (step == 1)
            {
                usedObject.SetFinishAct();
                usedObject.TryComplateFishing();
                usedObject.spawmer.restaurant.seafoodSpawmer.FishingFlyToTarget(usedObject.cookbookType,usedObject.transform.position,
                    () =>
                    {
                        usedObject.stateMachine.ChangeState(SeaCatcherStateId.Moving);
                    });
                // Step 2 keeps Update idle until the fly-to-target callback changes state.
                step = 2;
            }
        }

        private void onRefresh(SeaCatcher usedObject)
        {
            usedObject.TryGetOrder(out order, out conf);
            newOrderCostTime = usedObject.user.GetSeaCatcherReadyTime(usedObject.conf.fishingAbility, conf.difficulty);
            // Keeps the same fraction remaining: with 2 of 8 seconds left and a new cost of 4, the
            // remainder becomes 1 second.
            lostCookTime = lostCookTime / orderCostTime * newOrderCostTime;
            lostCookTime = lostCookTime <= 0 ? 0 : lostCookTime;
            usedObject.GetTipsBar().UpdateMaxValue(newOrderCostTime).UpdateValue(lostCookTime);
            orderCostTime = newOrderCostTime;
        }
    }
}
