/*
 * Combines three child value controls into one Vector3: each child's float change overwrites one
 * component of vec3Value, then the whole vector goes to this control's change listeners.
 */
using UnityEngine;

namespace DORLABEX.Cheating {
    public partial class CCVec3ValueCtrl : CCValueCtrl {

        public CCValueCtrl xValCtrl;
        public CCValueCtrl yValCtrl;
        public CCValueCtrl zValCtrl;

        public Vector3 vec3Value;
      
        void Start() {
            // A missing child control leaves its axis at its current value, while the other axes
            // still report.
            if (null != xValCtrl) {
                xValCtrl.AddValueChangeListener<float>((x) => {
                    this.vec3Value.x = x;
                    // Listeners get the full vector: a y change to 2 on (1,0,0) sends (1,2,0).
                    _onChange.Invoke(this.vec3Value);
                });
            }

            if (null != yValCtrl) {
                yValCtrl.AddValueChangeListener<float>((y) => {
                    this.vec3Value.y = y;
                    _onChange.Invoke(this.vec3Value);
                });
            }
            
            if (null != zValCtrl) {
                zValCtrl.AddValueChangeListener<float>((z) => {
                    this.vec3Value.z = z;
                    _onChange.Invoke(this.vec3Value);
                });
            }
        }
    }
}
