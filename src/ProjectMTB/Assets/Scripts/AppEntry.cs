using UnityEngine;

namespace JalriDor
{
    public class AppEntry: MonoBehaviour
    {
        void Awake() {
            Init();
        }


        void Start() {
        }

        private void Init()
        {
        }
    }
}
