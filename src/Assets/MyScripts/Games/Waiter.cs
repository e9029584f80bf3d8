/*
 * Drives one waiter. A state machine advanced every frame chooses its behaviour, a NavMeshAgent
 * moves it, and it carries dishes taken from chefs as a stack under dishRoot, together with the
 * matching orders. WaiterSpawmer calls Initialize, which must run before the first Update; it
 * registers the wait, take-cook and give-cook states and enters initialStateId. TakeDishs pulls
 * finished cooks from a chef and animates them onto the stack. It then releases the chef's binding
 * in the spawmer and switches to the TakeCook state.
 */
using System.Collections;
using UnityEngine;
using JalriDor.DataTemplates;
using System.Collections.Generic;
using UnityEngine.AI;
using DG.Tweening;

namespace JalriDor.Games
{
    public class Waiter : MonoBehaviour
    {
        [Header("动画控制器")]
        public Animator animator;
        [Header("初始状态")]
        public WaiterStateId initialStateId;
        [Header("碟子根节点")]
        public Transform dishRoot;
        public GameObject BuffFx;

        private bool isBuffing;
        [HideInInspector]
        public NavMeshAgent agent;
        [HideInInspector]
        public WaiterStateMachine stateMachine;
        [HideInInspector]
        public WaiterSpawmer spawmer;
        /// <summary>
        /// Orders and their dishes are kept as parallel lists. AddTakeOrders inserts both at the
        /// front and RemoveOrder removes both.
        /// </summary>
        [HideInInspector]
        public List<RestaurantOrder> takeOrders;
        [HideInInspector]
        public List<Transform> takeDishs;
        [HideInInspector]
        public Vector3 defaultPosition;

        private int speedHash = Animator.StringToHash("speed");
        private Vector3 destPosition;

        private void Update()
        {
            stateMachine.Update(0f);
        }

        public void Initialize(WaiterSpawmer spawmer)
        {
            this.spawmer = spawmer;
            takeOrders = new List<RestaurantOrder>();
            takeDishs = new List<Transform>();
            defaultPosition = transform.position;
            agent = gameObject.GetComponent<NavMeshAgent>();
            stateMachine = new WaiterStateMachine(this);
            stateMachine.RegisterState(new WaiterStateWait(), 0, true);
            stateMachine.RegisterState(new WaiterStateTakeCook(), 0, true);
            stateMachine.RegisterState(new WaiterStateGiveCook(), 0, true);
            stateMachine.ChangeState(initialStateId);
        }

        public void Move(Vector3 dest, float speed)
        {
            if (!agent.enabled)
            {
                return;
            }
            // Scaled by the global move factor on every call, so changes to the factor take effect
            // while the waiter is walking.
            agent.speed = speed * GlobalParameter.SpeedMoveFactor;

            // The buff effect is shown while OrderTakeSpeedFactor is above 1. isBuffing keeps it
            // from being activated again every frame.
            if (GlobalParameter.OrderTakeSpeedFactor > 1f)
            {
                if (!isBuffing)
                {
                    BuffFx.SetActive(true);
                    isBuffing = true;
                }
            }
            else
            {
                BuffFx.SetActive(false);
                isBuffing = false;
            }

            // SetDestination is called only when the target changes, so calling Move every frame
            // does not restart path planning.
            if (destPosition != dest)
            {
                agent.SetDestination(dest);
                destPosition = dest;
            }
            animator.SetFloat(speedHash, agent.velocity.magnitude);
        }

        public bool CheckArriveDest(Vector3 dest)
        {
            if (!agent.enabled)
            {
                return false;
            }

            // Check if we've reached the destination
            if (!agent.pathPending)
            {
                // Arrival means the path has been computed, the remaining distance is within
                // stoppingDistance, and the agent either has no path or has stopped.
                if (agent.remainingDistance <= agent.stoppingDistance)
                {
                    if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
                    {
                        // Done
                        return true;
                    }
                }
            }

            return false;
        }

        public void AddTakeOrders(RestaurantOrder[] orders, Transform[] dishs)
        {
            takeOrders.InsertRange(0, orders);
            takeDishs.InsertRange(0, dishs);
        }

        public bool CheckIsHaveOrder()
        {
            return takeOrders.Count > 0;
        }

        public void RemoveOrder(RestaurantOrder order, Transform dish)
        {
            takeOrders.Remove(order);
            takeDishs.Remove(dish);
        }

        private IEnumerator CoroutineTakeDishs(Chef needServiceChef)
        {
            if(needServiceChef.TryTakeCooks(out var orders, out var dishs))
            {
                for (int i = 0; i < dishs.Length; i++)
                {
                    // Dishes are placed from last to first, each one 0.2 higher than the one
                    // before. With 1 dish already carried and 3 new ones, index 2 goes to 0.2,
                    // index 1 to 0.4 and index 0 to 0.6.
                    var index = dishs.Length - i - 1;
                    dishs[index].SetParent(dishRoot);
                    var tween = dishs[index].DOLocalJump(0.2f * (takeDishs.Count + i) * Vector3.up, 2, 1, 0.5f);
                    // Only the final tween gets a callback, so the chef is unbound and the state
                    // changes only once, about 0.5 s after the last dish starts moving.
                    if (i == dishs.Length - 1)
                    {
                        tween.onComplete = () =>
                        {
                            spawmer.UnBindingChefWithWaiter(this, needServiceChef);
                            stateMachine.ChangeState(WaiterStateId.TakeCook);
                        };
                    }
                    yield return new WaitForSeconds(0.05f);
                }
                // Runs after the loop's last wait, so the takeDishs.Count used for the heights
                // leaves out the new dishes while they are being placed.
                AddTakeOrders(orders, dishs);
            }
        }

        public void TakeDishs(Chef needServiceChef)
        {
            // Any running take is stopped first. A take stopped before its loop ends never adds
            // its orders and dishes.
            StopAllCoroutines();
            StartCoroutine(CoroutineTakeDishs(needServiceChef));
        }
    }
}
