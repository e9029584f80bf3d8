/*
 * Edits a Color through up to four child value controls, one per channel. Set pushes each channel
 * of the new color into its child control, while Start subscribes to every child so that a single
 * channel edit updates colorValue and raises _onChange with the whole color. Child controls left
 * unassigned are skipped in both directions.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORLABEX.Cheating
{
    public class CCColorValueCtrl : CCValueCtrl
    {
        public CCValueCtrl rValCtrl;
        public CCValueCtrl gValCtrl;
        public CCValueCtrl bValCtrl;
        public CCValueCtrl aValCtrl;

        public Color colorValue;
        
        public override T Get<T>()
        {
            // The double cast only succeeds when T is Color itself; asking for any other type
            // throws InvalidCastException.
            return (T) (object) colorValue;
        }

        public override void Set<T>(T newValue)
        {
            colorValue = (Color) (object) newValue;
            if (null != rValCtrl) rValCtrl.Set(colorValue.r);
            if (null != gValCtrl) gValCtrl.Set(colorValue.g);
            if (null != bValCtrl) bValCtrl.Set(colorValue.b);
            if (null != aValCtrl) aValCtrl.Set(colorValue.a);
        }
        
        void Start()
        {
            if (null != rValCtrl)
            {
                // Each listener changes one channel in place, so the other three keep their last
                // values, e.g. moving green to 0.5 on (1,0,0,1) reports (1,0.5,0,1).
                rValCtrl.AddValueChangeListener((float r) =>
                {
                    colorValue.r = r;
                    _onChange.Invoke(colorValue);
                });
            }

            if (null != gValCtrl)
            {
                gValCtrl.AddValueChangeListener((float g) =>
                {
                    colorValue.g = g;
                    _onChange.Invoke(colorValue);
                });
            }

            if (null != bValCtrl)
            {
                bValCtrl.AddValueChangeListener((float b) =>
                {
                    colorValue.b = b;
                    _onChange.Invoke(colorValue);
                });
            }

            if (null != aValCtrl)
            {
                aValCtrl.AddValueChangeListener((float a) =>
                {
                    colorValue.a = a;
                    _onChange.Invoke(colorValue);
                });
            }
        }
    }
}
