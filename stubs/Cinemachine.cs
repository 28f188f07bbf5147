// Stand-in for Cinemachine, not the package itself: the one member that src/ calls.
using UnityEngine;

namespace Cinemachine
{
    /// <summary>
    /// A camera that keeps the Follow transform in view.
    /// </summary>
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow { get; set; }
    }
}
