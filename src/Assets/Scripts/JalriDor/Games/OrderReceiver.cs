/*
 * A NavMesh-driven character whose behaviour is run by an OrderReceStateMachine. Initialize
 * records the spawn position, fetches the agent, registers a wait state and a work state, and
 * enters initialStateId. Update ticks that machine every frame, so Initialize must run before the
 * first Update. Move and CheckArriveDest are the movement helpers: Move scales the agent speed by
 * a global factor and toggles a buff effect, while CheckArriveDest reports arrival.
 */
using UnityEngine;
using UnityEngine.AI;
using DORLABEX.Util;
using DG.Tweening;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.ScriptTables;
using JalriDor.UIs;
using TMPro;
using JalriDor.Managers;
using DORLABEX.UI;

namespace JalriDor.Games
{
    public class OrderReceiver : MonoBehaviour
    {
        [Header("初始化状态")]
        public OrderReceStateId initialStateId;

        [HideInInspector]
        public OrderReceStateMachine stateMachine;

        [Header("动画控制器")]
        public Animator animator;

        public GameObject BuffFx;

        [HideInInspector]
        public NavMeshAgent agent;

        [HideInInspector]
        public Vector3 initialPosition;

        [HideInInspector]
        public OrderReceiverSpawner spawner;

        /// <summary>
        /// The parameter hash is computed once so SetFloat does not hash the string on every call.
        /// </summary>
        private int speedHash = Animator.StringToHash("speed");
        /// <summary>
        /// Makes BuffFx activate only when the buff starts, not on every Move call while it lasts.
        /// </summary>
        private bool isBuffing     = false;
        /// <summary>
        /// Holds the last requested destination so SetDestination is issued only when the target
        /// changes. It starts at Vector3.zero, so a first request to the origin sends no
        /// SetDestination.
        /// </summary>
        private Vector3 destPosition;

        private void Update()
        {
            stateMachine.Update(0);
        }

        public void Initialize(OrderReceiverSpawner spawner)
        {
            this.spawner = spawner;
            // Captures wherever the object sits when Initialize runs, before any state moves it.
            this.initialPosition = transform.position;
            agent = gameObject.GetComponent<NavMeshAgent>();

            stateMachine = new OrderReceStateMachine(this);
            //注册状态
            stateMachine.RegisterState(new OrderReceStateWait());
            stateMachine.RegisterState(new OrderReceStateWork());
            //改变状态
            stateMachine.ChangeState(initialStateId);
        }

        public void Move(Vector3 dest, float speed)
        {
            if (!agent.enabled) return;

            // The base speed is multiplied by the global factor; a speed of 2 with a factor of 1.5
            // gives 3, and any factor above 1 also shows the buff effect.
            agent.speed = speed * GlobalParameter.OrderTakeSpeedFactor;
            if (GlobalParameter.OrderTakeSpeedFactor > 1f)
            {
                if(!isBuffing)
                {
                    BuffFx.SetActive(true);
                    isBuffing = true;
                }
                          
            }
            else
            {
                // This branch runs on every call while the factor is 1 or lower, so the effect
                // stays off even if it was enabled elsewhere.
                BuffFx.SetActive(false);
                isBuffing = false;
            }

            if (destPosition != dest)
            {
                agent.SetDestination(dest);
                destPosition = dest;
            }

            // The animator receives the agent's actual velocity, not the requested speed, so
            // acceleration and stops show in the animation.
            animator.SetFloat(this.speedHash, agent.velocity.magnitude);
        }

        public bool CheckArriveDest(Vector3 dest)
        {
            // A disabled agent never counts as arrived, which matches Move ignoring calls while
            // the agent is off.
            if (!agent.enabled)
            {
                return false;
            }
            // Arrival needs three things: path computation has finished, the remaining distance is
            // within stoppingDistance, and the agent has either no path or zero velocity. Without
            // the last check a moving agent could be reported as arrived while it is still
            // coasting.
            if (!agent.pathPending)
            {
                if (agent.remainingDistance <= agent.stoppingDistance)
                {
                    if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

    }
}
