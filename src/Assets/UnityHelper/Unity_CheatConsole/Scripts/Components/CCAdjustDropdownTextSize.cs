/*
 * Sizes a Dropdown's caption text, list row, list viewport and item text from the caption's
 * laid-out height, after a short wait so that layout has run first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DORLABEX.Cheating
{
    public class CCAdjustDropdownTextSize : MonoBehaviour
    {
        IEnumerator Start()
        {
            // The wait is unscaled, so a timeScale of zero does not stall it.
            yield return new WaitForEndOfFrame();
            yield return new WaitForSecondsRealtime(0.04f);
            AdjustTextSize();
        }

        void AdjustTextSize()
        {
            Dropdown dropdown = GetComponent<Dropdown>();
            // Example: a caption height of 30.7 gives font 26 (the cast truncates), row and
            // viewport height 30.7, and item font 24.
            dropdown.captionText.fontSize = (int)(((RectTransform)dropdown.captionText.transform).rect.height - 4);
            RectTransform itemPanel = dropdown.itemText.transform.parent as RectTransform;
            Vector2 itemSizeDelta = itemPanel.sizeDelta;
            itemSizeDelta.y = ((RectTransform)dropdown.captionText.transform).rect.height;
            itemPanel.sizeDelta = itemSizeDelta;
            RectTransform viewPort = dropdown.itemText.transform.parent.parent as RectTransform;
            Vector2 vSizeDelta = viewPort.sizeDelta;
            vSizeDelta.y = itemSizeDelta.y;
            viewPort.sizeDelta = vSizeDelta;
            dropdown.itemText.fontSize = (int)(vSizeDelta.y - 6);
        }
    }
}
