// Stand-in for UnityEngine.AI (Unity engine navigation): NavMeshAgent moving straight to its destination; NavMeshSurface / NavMeshData.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public partial class NavMeshAgent : Behaviour
    {
        static readonly List<NavMeshAgent> s_Agents = new List<NavMeshAgent>();

        public float speed = 3.5f;
        public float stoppingDistance;

        Vector3 m_Destination;
        float m_Remaining;

        public NavMeshAgent() => s_Agents.Add(this);

        public Vector3 velocity { get; private set; }
        public bool hasPath { get; private set; }
        /// <summary>
        /// Always false in this stub, unlike Unity, where it is true while a path is still being
        /// computed.
        /// </summary>
        public bool pathPending => false;
        public float remainingDistance => m_Remaining;

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            m_Destination = target;
            hasPath = true;
            m_Remaining = Vector3.Distance(transform.position, target);
            if (m_Remaining <= Mathf.Max(stoppingDistance, 1e-4f))
                Arrive();
            return true;
        }

        void Arrive()
        {
            hasPath = false;
            velocity = Vector3.zero;
            m_Remaining = 0f;
        }

        // 每帧在 Update 之后：沿直线以 speed 走向目的地，并转向运动方向
        internal static void MoveAll(float dt)
        {
            s_Agents.RemoveAll(a => a.m_Destroyed);
            foreach (NavMeshAgent a in s_Agents.ToArray())
            {
                if (a.m_GameObject.m_IsAsset)
                    continue;
                if (!a.isActiveAndEnabled)
                {
                    a.Arrive();
                    continue;
                }
                if (a.hasPath)
                    a.Move(dt);
            }
        }

        /// <summary>
        /// Moves in a straight line at full speed and turns instantly, unlike Unity's agent, which
        /// follows a NavMesh path with acceleration and angularSpeed.
        /// </summary>
        void Move(float dt)
        {
            Vector3 pos = transform.position, to = m_Destination - pos;
            float dist = to.magnitude, step = speed * dt;
            if (step <= 0f)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 dir = to / dist;
            transform.position = step >= dist ? m_Destination : pos + dir * step;
            Vector3 flat = new Vector3(dir.x, 0f, dir.z);
            if (flat.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.LookRotation(flat);
            m_Remaining = Mathf.Max(0f, dist - step);
            if (m_Remaining <= Mathf.Max(stoppingDistance, 1e-4f))
                Arrive();
            else
                velocity = dir * speed;
        }
    }

    public partial class NavMeshData : Object
    {
    }

    public partial class NavMeshSurface : Behaviour
    {
        public NavMeshData navMeshData;

        /// <summary>
        /// Does nothing in this stub, unlike NavMeshSurface, which registers its navMeshData with
        /// navigation.
        /// </summary>
        public void AddData()
        {
        }
    }
}
