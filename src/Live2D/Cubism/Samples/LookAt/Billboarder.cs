/*
 * Turns this object every frame so it faces the assigned camera, using a different rule for
 * orthographic and perspective cameras.
 */
using UnityEngine;

namespace Live2D.Cubism.Samples.LookAt
{
    /// <summary>
    /// Aligns transform towards given camera.
    /// </summary>
    public class Billboarder : MonoBehaviour
    {
        /// <summary>
        /// Camera to face to.
        /// </summary>
        [SerializeField]
        public Camera CameraToFace;


        /// <summary>
        /// Behavior per frame.
        /// </summary>
        private void Update()
        {
            // Parallel to -1 * Z Vector (default).
            if (CameraToFace.orthographic)
            {
                // Orthographic case: the object looks at a point behind itself along the camera's
                // reversed forward, so every billboard ends up parallel to the view plane.
                transform.LookAt(transform.position - CameraToFace.transform.forward,CameraToFace.transform.up);
            }
            // Towards the camera
            else
            {
                // Perspective case: the object points at the camera's position, and passing the
                // camera's up vector keeps its roll matched to the camera.
                transform.LookAt(CameraToFace.transform.position, CameraToFace.transform.up);
            }
        }
    }
}
