// Stand-in for the Cinemachine package's virtual camera. Not Cinemachine: it keeps to its Follow
// target's x and y at its own depth.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow;

        public void ForceCameraPosition(Vector3 pos, Quaternion rot)
        {
            transform.position = pos;
        }

        void LateUpdate()
        {
            if (Follow != null)
            {
                transform.position = new Vector3(Follow.position.x, Follow.position.y, transform.position.z);
            }
        }
    }
}
