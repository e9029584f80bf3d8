using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

// Make sure this class is added to the same GameObject as the TextMeshPro text component.
namespace DORLABEX.UI
{
    public class TMP_LinkClickHandler : MonoBehaviour, IPointerClickHandler
    {
        public event OnClickLink onClickLink;
        
        public delegate void OnClickLink(string linkId, string linkText, int linkIndex);

        
        private TMP_Text m_TextComponent;

        private Camera m_Camera;
        private Canvas m_Canvas;

        #region MonoBehaviour Methods
        private void Awake()
        {
            // Get a reference to the text component.
            m_TextComponent = gameObject.GetComponent<TMP_Text>();

            // Get a reference to the camera rendering the text taking into consideration the text component type.
            if (m_TextComponent.GetType() == typeof(TextMeshProUGUI))
            {
                m_Canvas = gameObject.GetComponentInParent<Canvas>();

                // With no parent Canvas, m_Camera is left null.
                if (m_Canvas != null)
                {
                    // Overlay canvases render without a camera, so the hit test must receive null
                    // rather than worldCamera.
                    if (m_Canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                        m_Camera = null;
                    else
                        m_Camera = m_Canvas.worldCamera;
                }
            }
            else
                m_Camera = Camera.main;
        }


        public void OnPointerClick(PointerEventData eventData)
        {
            // Check if the pointer intersects any link in the text.
            Vector3 mousePos = new Vector3(eventData.position.x, eventData.position.y, 0);

            int linkIndex = TMP_TextUtilities.FindIntersectingLink(m_TextComponent, mousePos, m_Camera);
            // -1 means the pointer hit no link.
            if (linkIndex != -1)
            { 
                TMP_LinkInfo linkInfo = m_TextComponent.textInfo.linkInfo[linkIndex];

                HandleLinkClick(linkInfo.GetLinkID(), linkInfo.GetLinkText(), linkIndex);
            }
        }
        #endregion
    
    
        private void HandleLinkClick(string inLinkID, string inLinkText, int inLinkIndex)
        {
            Debug.LogFormat("TMP_LinkClickHandler.HandleLinkClick(): Link ID #\"{0}\" clicked", inLinkID);

            if (string.IsNullOrEmpty(inLinkID))
                return;

            // IDs starting with "#" are in-app links raised through onClickLink; any other
            // non-empty ID goes to Application.OpenURL.
            if (inLinkID.StartsWith("#"))
            {
                // With no subscribers, "#" links are ignored.
                if (onClickLink != null)
                    onClickLink.Invoke(inLinkID, inLinkText, inLinkIndex);
            }
            else
                Application.OpenURL(inLinkID);
        }
    }
}
