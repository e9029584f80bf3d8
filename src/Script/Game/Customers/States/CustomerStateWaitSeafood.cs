/*
 * While a customer waits for food, shows a wait effect taken from the spawner at the customer's
 * transform and has the customer say random wait-for-food lines. Exit deactivates the effect and
 * calls Push on it.
 */
using JalriDor.Utils.FSM;
using UnityEngine;

namespace JalriDor.Games
{
    public class CustomerStateWaitSeafood : IState<CustomerStateId, Customer>
    {
        private float stateDurationTime = 0;
        private float nextTalkTime = 0;
        private JalriDor.ScriptTables.PeopleTalkInfo peopleTalkInfo;
        private JalriDor.ScriptTables.MenuInfo menuInfo;
        private GameObject waitEffect;

        public void Enter(Customer usedObject)
        {
            peopleTalkInfo = usedObject.spawmer.GetRandomWaitFoodTalkInfo();
            menuInfo = usedObject.GetMenuInfo();
            stateDurationTime = 0;
            nextTalkTime = 0;
            waitEffect = usedObject.spawmer.GetWaitEffect(usedObject.transform);
            waitEffect.SetActive(true);
        }

        public void Exit(Customer usedObject)
        {
            waitEffect.SetActive(false);
            waitEffect.Push(0f);
        }

        public CustomerStateId GetStateId()
        {
            return CustomerStateId.WaitForSeafood;
        }

        public void Update(Customer usedObject)
        {
            stateDurationTime += Time.deltaTime;
            // stateDurationTime is not reset here, so once it passes the talk info's parameter,
            // TryTalk is retried every frame. A new line is picked only when TryTalk succeeds.
            if (stateDurationTime >= peopleTalkInfo.parameter && usedObject.spawmer.TryTalk(usedObject.transform, peopleTalkInfo.desc, 5f))
            {
                peopleTalkInfo = usedObject.spawmer.GetRandomWaitFoodTalkInfo();
            }
        }
    }
}
