/*
 * Runs a state machine keyed by an enum. Each registered state sits in the array slot at its
 * enum's integer value, so Initialize must run before RegisterState and the enum's values must run
 * from 0 to count-1. ChangeState moves between states and fires the callbacks, Update ticks the
 * current state and its timer, and ChangeStateByRandom draws the next id from the registered
 * weights.
 */
using System;
using JalriDor.Utils;
using UnityEngine;

namespace JalriDor.Utils.FSM
{
    //状态管理类
    public class StateMachine<TStateId, TUsedObject>
    {

        public Action<TStateId> onEnterState;

        public Action<TStateId> onExitState;

        //所有的状态实例的缓存
        protected IState<TStateId, TUsedObject>[] states;

        //使用状态机的对象
        protected TUsedObject usedObject;
        //当前状态的Id
        protected TStateId currentStateId;

        protected float currentStateDuration;

        protected int[] weights;

        protected bool[] isOpens;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="usedObject">使用状态机的对象</param>
        protected void Initialize(TUsedObject usedObject)
        {
            //记录使用状态机的对象
            this.usedObject = usedObject;

            // Every array is sized by the number of enum names, which ties it to the enum.
            int length = Enum.GetNames(typeof(TStateId)).Length;

            //创建集合
            this.states = new IState<TStateId, TUsedObject>[length];
            this.currentStateDuration = 0;
            this.weights = new int[length];
            this.weights.Initialize();
            isOpens = new bool[length];
            isOpens.Initialize();
        }

        //权重随机一个状态ID
        protected TStateId RandomStateId()
        {
            //获取权重随机的值
            int index = Formula.WeightRandom(weights);

            if (index == -1)
            {
                return default(TStateId);
            }

            // Enum.GetValues is ordered by value, so index i maps back to the id whose integer is
            // i; a -1 from WeightRandom falls back to default(TStateId).
            return (TStateId)Enum.GetValues(typeof(TStateId)).GetValue(index);
        }

        //注册状态
        public void RegisterState(IState<TStateId, TUsedObject> state, int weight = 0, bool isOpen = true)
        {
            //缓存状态
            TStateId id = state.GetStateId();
            // Gets the integer slot by round-tripping the id through its name; registering the
            // same id again overwrites the earlier state, weight and flag.
            int intId = (int)Enum.Parse(typeof(TStateId), id.ToString());
            this.states[intId] = state;
            this.weights[intId] = weight;
            this.isOpens[intId] = isOpen;
        }

        //根据状态ID私有缓存的状态
        public IState<TStateId, TUsedObject> GetState(TStateId stateId)
        {
            int intId = (int)Enum.Parse(typeof(TStateId), stateId.ToString());
            return this.states[intId];
        }

        //状态机更新
        public void Update(float deltaTime = 0)
        {
            currentStateDuration += deltaTime;
            // The null-conditional skips the tick when the current id has no registered state, as
            // at start, when currentStateId still holds its default.
            this.GetState(currentStateId)?.Update(usedObject);
        }

        public TStateId GetCurrentStateId() => currentStateId;
        //改变状态
        public virtual void ChangeState(TStateId newStateId)
        {
            // The old state's Exit and onExitState see the old id before it is replaced, then
            // Enter and onEnterState see the new one; the timer restarts even when the new id
            // equals the old one.
            currentStateDuration = 0;
            this.GetState(currentStateId)?.Exit(usedObject);
            onExitState?.Invoke(currentStateId);
            //设置并切换成新的状态
            this.currentStateId = newStateId;
            this.GetState(currentStateId)?.Enter(usedObject);
            onEnterState?.Invoke(currentStateId);
        }

        //随机状态
        public void ChangeStateByRandom()
        {
            this.ChangeState(RandomStateId());
        }

        //获取当前状态持续时间
        public float GetCurrentStateDuration()
        {
            return currentStateDuration;
        }
    }
}
