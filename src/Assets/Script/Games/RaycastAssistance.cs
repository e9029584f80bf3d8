/*
 * Casts physics rays from the object to find obstacles ahead and a clear heading around them.
 * Initialize stores the turn angle, ray length and layer mask, and links the shared BoidHelper
 * direction table. Each detect call first re-reads the object's position, forward and rotation
 * into fields. TryDetectAvoidDirection then casts from that cached position, so it belongs after a
 * detect call in the same frame. Every cast is also drawn with Debug.DrawRay. DetectPointIsSafe
 * tests a segment against safeLayerMask rather than the detect mask.
 */
using UnityEngine;
namespace JalriDor.Games
{
    /// <summary>
    /// 射线辅助
    /// </summary>
    public class RaycastAssistance:MonoBehaviour
    {
        //安全层级
        public LayerMask safeLayerMask;

        //方向
        Vector3 direction;
        //位置
        Vector3 position;
        //旋转角度
        Quaternion rotation;
        //方向
        Vector3 leftDirection;
        Vector3 rightDirection;
        Vector3 upDirection;
        Vector3 downDirection;

        //射线偏离自身朝向的角度
        float detectAngle;
        //检测距离
        float detectDistance;
        //碰撞物体的层级掩码
        LayerMask detectLayerMask;
        /// <summary>
        /// Points to the same array as BoidHelper.directions and stays null until Initialize.
        /// </summary>
        Vector3[] sphericalDirections;
        //初始化
        public void Initialize(float detectAngle = 10, float detectDistance = 5f, LayerMask detectLayerMask = default)
        {
            // Must run before any detection, because the distance and mask stored here bound every
            // cast and the direction table is linked only here.
            this.detectAngle = detectAngle;
            this.detectDistance = detectDistance;
            this.detectLayerMask = detectLayerMask;
            sphericalDirections = BoidHelper.directions;
            direction = transform.forward;
            position = transform.position;
            rotation = transform.rotation;
            leftDirection = LeftTurn(direction, detectAngle);
            rightDirection = RightTurn(direction, detectAngle);
            upDirection = UpTurn(direction, detectAngle);
            downDirection = DownTurn(direction, detectAngle);
        }
        /// <param name="angle">要旋转的角度</param>
        public Vector3 LeftTurn(Vector3 direction, float angle = 10f)
        {
            // A negative angle about the object's own up axis swings the direction left. For
            // example, forward (0,0,1) turned 10° becomes about (-0.17,0,0.98).
            return Quaternion.AngleAxis(-angle, transform.up) * direction;
        }
        /// <param name="angle">要旋转的角度</param>
        public Vector3 RightTurn(Vector3 direction, float angle = 10f)
        {
            return Quaternion.AngleAxis(angle, transform.up) * direction;
        }
        /// <param name="angle">要旋转的角度</param>
        public Vector3 UpTurn(Vector3 direction, float angle = 10f)
        {
            // A negative angle about the object's right axis pitches the direction upward.
            // DownTurn uses the positive angle to pitch it down.
            return Quaternion.AngleAxis(-angle, transform.right) * direction;
        }
        /// <param name="angle">要旋转的角度</param>
        public Vector3 DownTurn(Vector3 direction, float angle = 10f)
        {
            return Quaternion.AngleAxis(angle, transform.right) * direction;
        }
        /// <summary>
        /// 尝试检测碰撞，通过物体的前、左、右、上、下这五个方向检测障碍物
        /// </summary>
        /// <param name="hit">检测到的射线碰撞到物体的信息</param>
        /// <returns></returns>
        public bool TryDetectForwardWithFiveDirection(out RaycastHit hit)
        {
            // The pose is re-read on every call so the five rays follow the object as it moves and
            // turns.
            direction = transform.forward;
            position = transform.position;
            rotation = transform.rotation;

            leftDirection = LeftTurn(direction, detectAngle);
            rightDirection = RightTurn(direction, detectAngle);
            upDirection = UpTurn(direction, detectAngle);
            downDirection = DownTurn(direction, detectAngle);
            Debug.DrawRay(position, direction.normalized * detectDistance, Color.red);
            Debug.DrawRay(position, leftDirection.normalized * detectDistance, Color.red);
            Debug.DrawRay(position, rightDirection.normalized * detectDistance, Color.red);
            Debug.DrawRay(position, upDirection.normalized * detectDistance, Color.red);
            Debug.DrawRay(position, downDirection.normalized * detectDistance, Color.red);
            // The || chain stops at the first cast that hits, so hit describes the first obstacle
            // in the order forward, left, right, up, down.
            if (Physics.Raycast(position, direction, out hit, detectDistance, detectLayerMask)
                || Physics.Raycast(position, leftDirection, out hit, detectDistance, detectLayerMask)
                || Physics.Raycast(position, rightDirection, out hit, detectDistance, detectLayerMask)
                || Physics.Raycast(position, upDirection, out hit, detectDistance, detectLayerMask)
                || Physics.Raycast(position, downDirection, out hit, detectDistance, detectLayerMask))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 尝试向前检测碰撞
        /// </summary>
        /// <returns></returns>
        public bool TryDetectForward(out RaycastHit hit)
        {
            direction = transform.forward;
            position = transform.position;
            rotation = transform.rotation;

            Debug.DrawRay(position, direction.normalized * detectDistance, Color.red);
            if (Physics.Raycast(position, direction, out hit, detectDistance, detectLayerMask))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 尝试向前指定检测碰撞
        /// </summary>
        /// <returns></returns>
        public bool TryDetectForward(Vector3 pos,Vector3 forward,out RaycastHit hit)
        {
            // The cached pose is refreshed from the transform even though the ray below uses pos.
            // A following TryDetectAvoidDirection therefore casts from the object's own position,
            // not from pos.
            direction = transform.forward;
            position = transform.position;
            rotation = transform.rotation;

            Debug.DrawRay(pos, forward.normalized * detectDistance, Color.red);
            if (Physics.Raycast(pos, forward, out hit, detectDistance, detectLayerMask))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 尝试向前检测碰撞
        /// </summary>
        /// <returns></returns>
        public bool TryDetectForward()
        {
            direction = transform.forward;
            position = transform.position;
            rotation = transform.rotation;
            
            Debug.DrawRay(position, direction.normalized * detectDistance, Color.red);
            if (Physics.Raycast(position, direction, detectDistance, detectLayerMask))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 尝试检测避开碰撞的方向
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        public bool TryDetectAvoidDirection(out Vector3 dir)
        {
            // dir is overwritten on each pass, so on failure it holds the last table entry tried.
            dir = direction;
            for (int i = 0; i < sphericalDirections.Length; i++)
            {
                // Table entries are local-space and are converted to world space here. Entry 0 is
                // local forward, so straight ahead is tried first, and the search widens along the
                // spiral until a ray of detectDistance hits nothing.
                dir = transform.TransformDirection(sphericalDirections[i]);
                Debug.DrawRay(position, dir.normalized * detectDistance, Color.red);
                if (!Physics.Raycast(position, dir, detectDistance, detectLayerMask))
                {
                    //检测没有碰撞，那投放这个物体过去，这个物体的前进方向就是这个方向
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 向这个点的方向检测点是否安全
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public bool DetectPointIsSafe(Vector3 point)
        {
            // The ray length equals the distance to point, so only safeLayerMask colliders between
            // the object and point make it unsafe; anything beyond point is ignored.
            return !Physics.Raycast(transform.position, point- transform.position, (point-transform.position).magnitude, safeLayerMask);
        }
    }
}
