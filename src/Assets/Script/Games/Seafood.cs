/*
 * Drives one catchable sea creature. It loads its config row, builds its model, picks a spawn
 * state and ticks a SeafoodStateMachine every frame. Selections arrive through OnClickSeaFood,
 * which asks the owning SeaPit whether this is a current target and then starts an escape or a
 * catch. Disturbances arrive from Target as OnActionDetect and can force an escape. The states
 * call back into Move, MoveTo, SteerTowards and TryDetectHiddenTarget, which share velocity and
 * hidePosition.
 */
using UnityEngine;
using JalriDor.Controllers;
using JalriDor.Managers;
using DG.Tweening;
using JalriDor.ScriptTables;
using JalriDor.Utils;
using DORLABEX.UI;
using DORLABEX.Util;
using DORLABEX.EventDispacher;


namespace JalriDor.Games
{
    public class Seafood : MonoBehaviour
    {
        //初始值状态ID
        [Header("状态")]
        [Tooltip("初始状态ID")]
        public SeafoodStateId initialStateId;
        //加速度
        [Header("加速度")]
        public float acceleration = 3f;
        //移动-转向加速度
        [Header("转向加速度")]
        public float steerAcceleration = 20f;
        //环境层
        [Header("环境层")]
        public LayerMask envirLayerMask;
        //静态配置表数据
        [HideInInspector]
        public RawMaterialInfo conf;
        //状态机
        [HideInInspector]
        public SeafoodStateMachine stateMachine;
        //射线检测器
        [HideInInspector]
        public RaycastAssistance assistance;
        //目标碰撞体
        [HideInInspector]
        public Collider colliderBody;
        //所属海所在海
        [HideInInspector]
        public SeaPit seaPit; 

        //飞向目标点
        [HideInInspector]
        public Vector3 PosTargetFlyTo;
        //缓存位置
        [HideInInspector]
        public Vector3 cachePosition;
        //缓存朝向
        [HideInInspector]
        public Vector3 cacheForward;
        //被鏖惊到的时候，接受的Transform，此时用来判定
        [HideInInspector]
        public Transform actionTransform;
        //隐藏目标的位置
        [HideInInspector]
        public Vector3 hidePosition;
        //当前速度
        [HideInInspector]
        public float velocity;
        //拖尾特效
        [HideInInspector]
        public TrailRenderer trailRenderer;
        //动画器
        [HideInInspector]
        public Animator animator;
        //目标本体
        [HideInInspector]
        public Target target;
        [HideInInspector]
        public OnClickDespatcher onClickDespatcher;
        /// <summary>
        /// ToCatch and ToEscape emit the start signals immediately. The finish signals fire only
        /// from the later animation callbacks.
        /// </summary>
        [HideInInspector]
        public LazySignal onStartCatch;
        public LazySignal onFinishCatch;
        public LazySignal onStartEscape;
        public LazySignal onFinishEscape;

        //警惕距离(未开启检测)
        float sqrWarningDistance;
        //当前警惕距离(静态时使用)
        float sqrDistance;
        //已经逃跑的次数
        int curEscapeTime=0;
        //探测组件
        Detection detection;
        //主摄像机
        Camera cameraMain;
        //UI摄像机
        Camera cameraUI;
        /// <summary>
        /// stateMachine is created only in Initialize, so Initialize must run before the first
        /// Update.
        /// </summary>
        private void Update()
        {
            stateMachine.Update();       
        }

        /// <summary>
        /// Once the pit reports finished, selections are ignored. A right pick may still escape
        /// while curEscapeTime is below conf.escapeTimes; for example, with escapeTimes 2 the third
        /// correct pick is always a catch.
        /// </summary>
        public void OnClickSeaFood(RaycastHit hitPoint)
        {
            //检测是否已经完成目标，是就停止任何操作。
            if (seaPit.CheckFinished())
            {
                return;
            }
            //检测该海洋动物是否是目标，是否可以抓取。
            if (seaPit.CheckTarget(this))
            {
                //尝试抓取动物
                if(Formula.PercentRateRandom(conf.escapeRate) && curEscapeTime < conf.escapeTimes)
                {
                    ToEscape();
                    curEscapeTime++;
                }
                else
                {
                    ToCatch();
                }
            }
            else
            {
                //检测结果是False，将触发错误提示图标出现

                GlobalEvent.Signal_ActiveFaultIcon.Emit(this.transform,true);
                //播放选中错误物体的声音
                AudioController.Instance.PlayEffectSound(UIKitSettings.defaultSetting.catchSeafoodWrong);
                //尝试逃跑，警惕检测逃跑
                if (Formula.PercentRateRandom(conf.escapeRate))
                {
                    // A wrong pick enters Escape directly, without ToEscape, so no escape signals,
                    // hand animation or count increment happen. The machine still drops the
                    // request if Escape is closed or locked.
                    stateMachine.ChangeState(SeafoodStateId.Escape);
                }
              
            }
        }

        /// <summary>
        /// The components are set up and all states registered before any ChangeState. The model is
        /// built before the spawn state is entered, so animator and trailRenderer exist when that
        /// state's Enter runs.
        /// </summary>
        public void Initialize(int seafoodId,SeaPit seaPit)
        {
            this.seaPit = seaPit;
            cameraMain = Camera.main;
            cameraUI = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
            conf = DataManager.Instance.m_TableMgr.m_RawMaterialTable.GetInfoById(seafoodId);

            sqrWarningDistance = conf.warningDistance * conf.warningDistance;
            assistance = gameObject.GetComponent<RaycastAssistance>();
            assistance.Initialize(detectAngle:5f,detectDistance: 5f,detectLayerMask: envirLayerMask);
            target = gameObject.GetComponent<Target>();
            target.Initialize(OnActionDetect,(TargetType)conf.targetType);
            detection = gameObject.GetComponent<Detection>();
            detection.SetDetectDistance(conf.warningDistance);
            stateMachine = new SeafoodStateMachine(this);
            // Idle and Move get 10 and 90, the rest 0. The flag for the first four follows whether
            // the matching config weight is positive; the last four are passed true.
            stateMachine.RegisterState(new SeafoodStateIdle(), 10, conf.idleWeight > 0);
            stateMachine.RegisterState(new SeafoodStateMove(), 90, conf.moveWeight > 0);
            stateMachine.RegisterState(new SeafoodStateEscape(), 0, conf.warningWeight > 0);
            stateMachine.RegisterState(new SeafoodStateAds(), 0, conf.adsorptionWeight > 0);
            stateMachine.RegisterState(new SeafoodStateCatch(), 0, true);
            stateMachine.RegisterState(new SeafoodStateFlyToTarget(), 0, true);
            stateMachine.RegisterState(new SeafoodStateThrowToSea(), 0, true);
            stateMachine.RegisterState(new SeafoodStateHide(), 0, true);

            GameObject body= Instantiate<GameObject>(conf.modelPrefab, transform);
            //将模型的朝向改为初始值
            body.transform.forward = Vector3.forward;
            body.transform.localPosition = Vector3.zero;
            // The model is centred under this object and scaled by conf.size; for example, scale 1
            // with size 1.5 ends at 1.5.
            body.transform.localScale = body.transform.localScale * conf.size;
            onClickDespatcher = body.AddComponent<OnClickDespatcher>();
            body.SetActive(true);
            colliderBody = body.GetComponentInChildren<Collider>();
            trailRenderer = body.GetComponentInChildren<TrailRenderer>();
            animator = body.GetComponentInChildren<Animator>();

            PositionPoint pPoint= PositionPoint.GetPositionPoint(conf.spawmPointType);
            transform.position = pPoint.transform.position;
            // An adsorbing creature always starts in Adsorption. Otherwise, one spawned under a
            // stone hides at its own spawn point, so MoveTo in Hide has no distance to cover. All
            // others use initialStateId.
            if (conf.adsorptionWeight > 0)
            {
                stateMachine.ChangeState(SeafoodStateId.Adsorption);
            }
            else if (conf.spawmPointType == SeafoodPosition.StoneUnder)
            {
                //对于石头下部生成的，直接记录下自己出生的位置，供隐藏状态使用
                hidePosition = transform.position;
                stateMachine.ChangeState(SeafoodStateId.Hide);
            }
            else
            {
                stateMachine.ChangeState(initialStateId);
            }

            if (trailRenderer != null)
            {
                trailRenderer.gameObject.SetActive(false);
            }            
        }

        /// <summary>
        /// 转头的方向
        /// </summary>
        /// <param name="currentForward">当前方向</param>
        /// <param name="newForward">期望将要朝向的方向</param>
        /// <returns></returns>
        public Vector3 SteerTowards(Vector3 currentForward, Vector3 newForward)
        {
            // The difference of the unit vectors points from the current heading toward the
            // desired one. For example, current (0,0,1) and desired (1,0,0) give (1,0,-1); callers
            // scale it and add it to forward.
            return newForward.normalized- currentForward.normalized;
        }


        private Vector3 GetUI2WorldPosition(Vector3 UIPos)
        {
            // Projects a UI-camera world point to screen pixels and back through the main camera.
            // The screen z is taken as the distance from the main camera.
            return cameraMain.ScreenToWorldPoint(cameraUI.WorldToScreenPoint(UIPos));
        }
 
        /// <summary>
        /// 鱼类接受到的动作通知
        /// </summary>
        public void OnActionDetect(Transform origin)
        {
                // For example, warningDistance 3 gives sqrWarningDistance 9, so an origin 2.5 away
                // (6.25) triggers an escape. A disturbance originating from this creature itself
                // never does.
                sqrDistance = (origin.position - transform.position).sqrMagnitude;
                (conf.nickname + "我被惊到了!").CLog();
                //自己逃离自己导致的震动
                if (origin != this.transform)
                {
                    if (sqrWarningDistance >= sqrDistance && conf.warningWeight > 0)
                    {
                      ( conf.nickname + "我被惊到了！ 逃跑了！").CLog();
                        // The source is kept so TryDetectHiddenTarget will not hide behind the
                        // object that caused the scare.
                        actionTransform = origin;
                        stateMachine.ChangeState(SeafoodStateId.Escape);
                    }
                }
        }

        /// <summary>
        /// 尝试检测是否可以找到躲避的地方
        /// </summary>
        /// <param name="hit"></param>
        public bool TryDetectHiddenTarget(RaycastHit hit)
        {
            //记录自身现在的位置，用于判定后续添加是否安全
            hidePosition = transform.position;

            // Stones are checked first, then plants. Each needs a Target on the hit object, a
            // matching type, not being actionTransform, and a passed percentage roll.
            Target hitTarget = hit.transform.GetComponent<Target>();
            if (hitTarget != null && hitTarget.type == TargetType.Stone && hit.transform != actionTransform)
            {
                //有一定概率的可以藏起来
                if (Formula.PercentRateRandom(conf.findStoneRate))
                {
                    //判定当前位置是否安全，并且石头处于静止状态
                    Rigidbody rigidbody = hit.transform.GetComponent<Rigidbody>();
                    // A stone is used only while its Rigidbody is sleeping, and hidePosition then
                    // moves to the stone.
                    if (assistance.DetectPointIsSafe(hidePosition) && rigidbody.IsSleeping())
                    {
                        //记录隐藏的位置
                        hidePosition = hit.transform.position;
                        return true;
                    }
                }
            }
            //如果没有石头，则判定其他物种。其他物种有-海藻，海星，海蛞蝓，海龟
            if (hitTarget != null && hitTarget.type == TargetType.Plant && hit.transform != actionTransform)
            {
                //有一定概率的可以藏起来
                if (Formula.PercentRateRandom(conf.findPlantRate))
                {
                    // For plants, hidePosition is set before the safety check, so it keeps the
                    // plant position even when the check fails.
                    hidePosition = hit.transform.position;
                    //判定该位置是否安全
                    if (assistance.DetectPointIsSafe(hidePosition))
                    {
                        return true;
                    }
                }
            }
            //由于没有合适的隐藏位置
            return false;
        }

        //移动
        public void Move(Vector3 forward, float moveSpeed)
        {
            // velocity eases toward moveSpeed by acceleration × deltaTime. For example, 0 toward 2
            // with acceleration 3 at 0.02 s becomes 0.12.
            velocity += (moveSpeed - velocity) * acceleration * Time.deltaTime;
            if (!Mathf.Approximately(velocity, 0f))
            {
                // A zero forward skips the rotation, since LookRotation needs a non-zero vector.
                // Its normalized form is zero too, so position then stays put.
                if(forward!=Vector3.zero)
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(forward.normalized), steerAcceleration * Time.deltaTime);
                transform.position += forward.normalized * velocity * Time.deltaTime;
            }
        }
        private float MoveToSpeed(Vector3 dest, Vector3 origin)
        {
            if ((Mathf.Approximately((dest-origin).magnitude,0f)))
            {
                return 0f;
            }
            // Returns a Lerp factor that advances velocity units per second. For example, velocity
            // 2 at distance 4 gives 0.5, and 0.5 × 0.02 s covers 0.04 = 2 × 0.02. Zero distance
            // returns 0 instead of dividing.
            return velocity / (dest - origin).magnitude;
        }
        /// <summary>
        /// 向指定点移动
        /// </summary>
        /// <param name="dest"></param>
        public void MoveTo(Vector3 dest)
        {
            // MoveTo always eases toward conf.escapeSpeed. Lerp clamps its factor at 1, so a step
            // never passes dest.
            velocity += (conf.escapeSpeed - velocity) * acceleration * Time.deltaTime;
            if (!Mathf.Approximately((dest - transform.position).sqrMagnitude, 0f))
            {
                if((dest - transform.position).normalized != Vector3.zero)
                transform.forward = Vector3.Slerp(transform.forward, (dest - transform.position).normalized, steerAcceleration * Time.deltaTime);

                transform.position = Vector3.Lerp(transform.position, dest, MoveToSpeed(dest, transform.position) * Time.deltaTime);
            }
        }

        //逃跑
        public void ToEscape()
        {
            // onFinishEscape fires only when the hand animation calls back. The showcase mask gets
            // index -1 and the hands' total duration.
            onStartEscape.Emit();
            stateMachine.ChangeState(SeafoodStateId.Escape);
            GlobalEvent.Signal_ActiveFaultIcon.Emit(this.transform, false);
            //播放逃跑声音
            AudioController.Instance.PlayEffectSound(UIKitSettings.defaultSetting.seafoodEscape);
            seaPit.handsSpawner.ShowHand(this, () => {onFinishEscape.Emit();});
            //显示
            GameController.Instance.onGameShowCaseMask.Emit(-1, null, null,seaPit.handsSpawner.totalDuration);
        }
        //抓捕
        public void ToCatch()
        {
            onStartCatch.Emit();
            // The collider is disabled so rays no longer hit the creature. Escape and Move are
            // closed so ChangeState rejects them; for example, a later OnActionDetect cannot pull
            // it out of Catch.
            colliderBody.enabled = false;
            detection.ActionCast();
            stateMachine.SetStateIsOpen(SeafoodStateId.Escape, false);
            stateMachine.SetStateIsOpen(SeafoodStateId.Move, false);
            stateMachine.ChangeState(SeafoodStateId.Catch);

            //抓取目标，并获取抓取目标的下标
            int catchIndex = seaPit.CatchTarget(this);

            // The pose is stored so ThrowToSea can tween back here and restore the heading.
            cachePosition = transform.position;
            cacheForward = transform.forward;
            seaPit.handsSpawner.MakeSeafoodToShow(this,null);
            //关闭冷却时间
            GlobalEvent.SetCDTimerState.Emit(true);
            if (seaPit.CheckFinish())
            {
                seaPit.SetResult(true);
            }
            MBSingleton<UserController>.Instance.UnlockHandBookById(conf.pictureID);
            //丢入道具框的目标动画
            GameController.Instance.onGameShowCaseMask.Emit(catchIndex,this,(target) => {
                // Runs after the showcase mask. The creature shrinks to 0.3 and moves linearly to
                // the UI slot in 0.5 s. Only then is it destroyed, the slot at catchIndex refilled
                // from seaPit.nextTargets, and onFinishCatch emitted last.
                GlobalEvent.SetCDTimerState.Emit(false);
                transform.DOScale(Vector3.one * 0.3f,0.5f);
                transform.DOMove(GetUI2WorldPosition(target.position), 0.5f).SetEase(Ease.Linear).onComplete=()=> {
                    DestroySelf();
                    GameController.Instance.onGameTargets.Emit(catchIndex,seaPit.nextTargets[catchIndex],()=> {
                        seaPit.UpdateTarget(catchIndex);
                        //真正的抓住了该生物
                        onFinishCatch.Emit();
                        });

                };
                },seaPit.handsSpawner.totalDuration);

        }

        //飞向指定UI
        public void FlyToTarget(Transform target)
        {
            FlyToTarget(GetUI2WorldPosition(target.position));
        }
        public void FlyToTarget(Vector3 dest)
        {
            // Only stores the destination and enters FlyToTarget.
            PosTargetFlyTo = dest;
            stateMachine.ChangeState(SeafoodStateId.FlyToTarget);
        }



        /// <summary>
        /// 从UI投入海域
        /// </summary>
        public void ThrowToSea()
        {
            stateMachine.ChangeState(SeafoodStateId.ThrowToSea);
        }
        //被销毁的时候从通知器中移除自身
        public void DestroySelf()
        {
            // The creature is removed from the pit before Destroy. Destroy completes at the end of
            // the frame, and Target's OnDisable then drops it from the static list.
            seaPit.DestoryTarget(this);
            Destroy(gameObject);
        }
    } 
}
