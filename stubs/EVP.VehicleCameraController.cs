// Stand-in for EVP's VehicleCameraController (Edy's Vehicle Physics), a camera script: a small replacement
// written from the game's calls. While enabled it keeps the camera behind and above the player, turned with it.
using UnityEngine;

namespace EVP
{
    public class VehicleCameraController : MonoBehaviour
    {
        public float distance = 8, height = 4;
        Transform target;

        public void SetPlayerCamera()
        {
            UpdateTarget();
            Update();
        }

        public void UpdateTarget()
        {
            target = GameObject.FindWithTag("Player").transform;
        }

        void Update()
        {
            if (target == null) return;
            transform.rotation = target.rotation;
            transform.position = target.position - target.forward * distance + new Vector3(0, height, 0);
        }
    }
}
