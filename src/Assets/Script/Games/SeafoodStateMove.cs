/*
 * Swims forward at conf.moveSpeed for moveDuration seconds, then calls ChangeStateByRandom. When
 * the forward ray is blocked, it takes the first clear spherical direction outright and relies on
 * Move's Slerp to smooth the turn. With no clear direction, it stops and keeps its heading.
 */
using UnityEngine;
using JalriDor.Utils.FSM;
using JalriDor.ScriptTables;
namespace JalriDor.Games
{
    /// <summary>
    /// 移动
    /// </summary>
    public class SeafoodStateMove : IState<SeafoodStateId, Seafood>
    {
        //持续时间
        float duration;
        //朝向刷新
        Vector3 direction;
        //移动速度
        float moveSpeed;

        public void Enter(Seafood usedObject)
        {
            duration = usedObject.conf.moveDuration;
            direction = usedObject.transform.forward;
            if(usedObject.animator!=null)
                usedObject.animator.SetTrigger("swim");
        }

        public void Exit(Seafood usedObject)
        {
        }

        public SeafoodStateId GetStateId()
        {
            return SeafoodStateId.Move;
        }

        public void Update(Seafood usedObject)
        {
            moveSpeed = usedObject.conf.moveSpeed;
            direction = usedObject.transform.forward;
            //检测目标方向是否安全,如果不安全，则停止移动，头部转向为安全方向。
            if (usedObject.assistance.TryDetectForward())
            {
                if (!usedObject.assistance.TryDetectAvoidDirection(out direction))
                {
                    moveSpeed = 0f;
                    direction = usedObject.transform.forward;//检测到不安全方向则不转向
                }
            }
            //目标方向安全，正常移动
            usedObject.Move(direction, moveSpeed);
            // Speed 0 is not an instant stop: Move eases velocity down each frame.
            duration -= Time.deltaTime;
            if (duration <= 0f)
            {
                usedObject.stateMachine.ChangeStateByRandom();
            }
        }
    }
}
