/*
 * Lets UI raycasts hit this Image only where its sprite is not fully transparent. The screen point
 * is mapped into the rect's local space, scaled to a 0–1 position, then to a texel inside the
 * sprite's texture rect, and that texel's alpha decides the hit. If the texture cannot be read,
 * the filter logs, removes itself and reports a miss.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORLABEX.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(Image))]
    public class IrregularRaycastMask : MonoBehaviour, ICanvasRaycastFilter
    {
        Sprite _sprite;

        private void Start()
        {
            // The sprite is cached once here, so a sprite assigned to the Image later is not seen.
            _sprite = GetComponent<Image>().sprite;
        }

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            RectTransform trans = (RectTransform)transform;

            Vector2 local;

            RectTransformUtility.ScreenPointToLocalPointInRectangle(trans, sp, eventCamera, out local);

            // Adding pivot times size moves the origin to the bottom-left corner; for example,
            // pivot 0.5, width 100 and local x -50 give 0.
            Vector2 localUV = new Vector2((local.x + trans.pivot.x * trans.rect.width) / trans.rect.width,
                                        (local.y + trans.pivot.y * trans.rect.height) / trans.rect.height);

            Rect rect = _sprite.textureRect;

            int x = Mathf.FloorToInt(rect.x + rect.width * localUV.x);
            int y = Mathf.FloorToInt(rect.y + rect.height * localUV.y);
            try
            {
                float alpha = _sprite.texture.GetPixel(x, y).a;
                return alpha > 0;
            }
            catch (UnityException e)
            {
                Debug.LogException(e, this);
                Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'", this);
                Destroy(this);
                return false;
            }
        }
    }
}
