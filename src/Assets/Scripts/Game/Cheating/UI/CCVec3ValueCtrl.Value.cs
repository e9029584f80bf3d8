/*
 * Reads and writes the stored Vector3 through boxing casts, so T must be Vector3 or the cast
 * throws. A write also pushes each component to whichever per-axis controls are assigned.
 */
using UnityEngine;

namespace DORLABEX.Cheating {
    public partial class CCVec3ValueCtrl {
        public override T Get<T>() {
            return (T) (object) vec3Value;
        }

        public override void Set<T>(T newValue) {
            vec3Value = (Vector3) (object) newValue;
            if (null != xValCtrl) xValCtrl.Set(vec3Value.x);
            if (null != yValCtrl) yValCtrl.Set(vec3Value.y);
            if (null != zValCtrl) zValCtrl.Set(vec3Value.z);
        }
    }
}
