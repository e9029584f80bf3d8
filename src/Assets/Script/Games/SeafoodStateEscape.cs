/*
 * Runs the flee behaviour for escapeDuration seconds, then hands over to Move. Each frame it first
 * tries to hide behind what the rays hit, may add a small dive, and bends hard toward a clear
 * direction when the way ahead is blocked, stopping if none exists. The trail is shown only while
 * in this state.
 */
using UnityEngine;
using JalriDor.Utils;
using JalriDor.Utils.FSM;
namespace JalriDor.Games
{
    /// <summary>
    /// 逃跑
    /// </summary>
    public class SeafoodStateEscape : IState<SeafoodStateId, Seafood> 
    {
        //持续时间
        float duration;
        //移动方向
        Vector3 direction;
        //速度
        float moveSpeed;
        //检测射线击中碰撞体的信息
        RaycastHit hit;
        //加速度
        public Vector3 acceleration;
        //俯冲方向
        Vector3 diveForward;
        //躲避方向
        Vector3 avoidForward;
        //进入状态回调
        public void Enter(Seafood usedObject)
        {
            duration = usedObject.conf.escapeDuration;
            if (usedObject.trailRenderer != null)
            {
                usedObject.trailRenderer.gameObject.SetActive(true);
            }
            if (usedObject.animator != null)
                usedObject.animator.SetTrigger("swim");
        }
        //退出状态回调
        public void Exit(Seafood usedObject) 
        {
            if (usedObject.trailRenderer != null)
            {
                usedObject.trailRenderer.gameObject.SetActive(false);
            }
        }
        //获取状态ID
        public SeafoodStateId GetStateId()
        {
            return SeafoodStateId.Escape;
        }
        //更新状态
        public void Update(Seafood usedObject)
        {
            acceleration = Vector3.zero;
            moveSpeed = usedObject.conf.escapeSpeed;
            // && short-circuits, so TryDetectHiddenTarget reads hit only after a ray actually hit
            // something.
            if (usedObject.assistance.TryDetectForwardWithFiveDirection(out hit) && usedObject.TryDetectHiddenTarget(hit))
            {
                usedObject.stateMachine.ChangeState(SeafoodStateId.Hide);
                return;
            }
            //开启俯冲功能
            if (Formula.PercentRateRandom(usedObject.conf.diveRate))
            {
                diveForward = usedObject.assistance.DownTurn(usedObject.transform.forward, 5f);
                acceleration = acceleration + usedObject.SteerTowards(usedObject.transform.forward, diveForward) * 8f;
            }
            //前方有碰撞时转向安全方向，找不到安全方向则停止移动
            if (usedObject.assistance.TryDetectForward(out hit))
            {
                // The weights make avoidance dominate. Turning (0,0,1) toward (1,0,0) adds
                // (160,0,-160), giving direction (160,0,-159), almost fully sideways; a 5° dive
                // adds only about 0.7.
                if (usedObject.assistance.TryDetectAvoidDirection(out avoidForward))
                    acceleration += usedObject.SteerTowards(usedObject.transform.forward, avoidForward) * 160f;
                else
                    moveSpeed = 0f;
            }
            // Move normalizes this sum, so only its direction matters. moveSpeed 0 lets velocity
            // decay while still turning.
            direction = usedObject.transform.forward + acceleration;
            usedObject.Move(direction, moveSpeed);
            duration -= Time.deltaTime;
            if (duration <= 0)
            {
                usedObject.stateMachine.ChangeState(SeafoodStateId.Move);
            }
        }
    }
}
