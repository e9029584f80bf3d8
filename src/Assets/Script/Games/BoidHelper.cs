/*
 * Precomputes, once when the class is first used, 300 unit vectors spread evenly over a sphere
 * along a golden-ratio spiral. RaycastAssistance scans them in order as candidate headings.
 */
using UnityEngine;
namespace JalriDor.Games
{
    public static class BoidHelper
    {
        const int numViewDirections = 300;
        public static readonly Vector3[] directions;
        static BoidHelper()
        {
            directions = new Vector3[numViewDirections];
            float goldenRatio = (1 + Mathf.Sqrt(5)) / 2;
            float angleIncrement = Mathf.PI * 2 * goldenRatio;
            for (int i = 0; i < numViewDirections; i++)
            {
                float t = (float)i / numViewDirections;
                // acos(1 - 2t) spaces the points evenly by area. At i = 0, t and the inclination
                // are both 0, so the first entry is (0,0,1), straight forward.
                float inclination = Mathf.Acos(1 - 2 * t);
                float azimuth = angleIncrement * i;
                float x = Mathf.Sin(inclination) * Mathf.Cos(azimuth);
                float y = Mathf.Sin(inclination) * Mathf.Sin(azimuth);
                float z = Mathf.Cos(inclination);
                directions[i] = new Vector3(x, y, z);
            }
        }
    }

}
