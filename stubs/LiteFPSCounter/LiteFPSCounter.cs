// Stand-in for Lite FPS Counter (OmniSAR Technologies, Asset Store): the on-screen FPS counter component; it draws nothing here.
using UnityEngine;

namespace OmniSARTechnologies.LiteFPSCounter
{
    public class LiteFPSCounter : MonoBehaviour
    {
    }
}
