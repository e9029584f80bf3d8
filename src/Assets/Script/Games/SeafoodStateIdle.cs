/*
 * Lets the creature coast to a stop for idleDuration seconds, turning away from obstacles while it
 * still drifts, then calls ChangeStateByRandom.
 */
using UnityEngine;
using JalriDor.Utils.FSM;

namespace JalriDor.Games
{
    /// <summary>
    /// 待机
    /// </summary>
    public class SeafoodStateIdle : IState<SeafoodStateId, Seafood> 
    {
        //持续时间
        float duration;
        //移动方向
        Vector3 direction;

        //进入状态
        public void Enter(Seafood usedObject)
        {
            duration = usedObject.conf.idleDuration;
            direction = usedObject.transform.forward;
            if (usedObject.animator != null)
                usedObject.animator.SetTrigger("idle");
        }

        //退出状态
        public void Exit(Seafood usedObject) 
        {
            
        }

        //获取当前状态ID
        public SeafoodStateId GetStateId()
        {
            return SeafoodStateId.Idle;
        }

        //更新状态
        public void Update(Seafood usedObject)
        {
            //当物体的速度不为0的时候进行头部转向
            if (!Mathf.Approximately(usedObject.velocity, 0f))
            {
                // Speed 0 only bleeds off velocity, for example 1 to 0.94 with acceleration 3 at
                // 0.02 s, while the heading still turns. At rest nothing turns. The else below
                // belongs to the inner if.
                direction = usedObject.transform.forward;
                //检测目标方向是否安全
                if (usedObject.assistance.TryDetectForward())
                    //目标方向不安全则转向
                    if (!usedObject.assistance.TryDetectAvoidDirection(out direction))
                        direction = usedObject.transform.forward;//检测到不安全方向则不转向
                usedObject.Move(direction, 0f);
            }
            // The timer runs whether or not the creature is still moving.
            duration -= Time.deltaTime;
            if (duration <= 0)
            {
                usedObject.stateMachine.ChangeStateByRandom();
            }
        }
    }
}
