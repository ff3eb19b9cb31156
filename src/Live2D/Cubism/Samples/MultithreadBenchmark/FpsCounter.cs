/*
 * Shows a smoothed frames-per-second value in a UI Text by keeping a running average of the frame
 * time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Live2D.Cubism.Samples.MultithreadBenchmark
{
    /// <summary>
    /// Displays current FPS.
    /// </summary>
    public sealed class FpsCounter : MonoBehaviour
    {
        /// <summary>
        /// Display region.
        /// </summary>
        [SerializeField]
        public Text FpsUi;


        /// <summary>
        /// <see cref="Time.deltaTime"/>
        /// </summary>
        private float DeltaTime
        {
            get;set;
            
        }


        /// <summary>
        /// Calculates and sets current FPS.
        /// </summary>
        private void Update()
        {
            // Hacky average.
            DeltaTime += (Time.deltaTime - DeltaTime) * 0.1f;
            // Each frame moves the average a tenth of the way toward the new delta. Example:
            // starting from 0, a 0.016 s frame gives 0.0016, which shows 625 fps until the average
            // settles.
            var fps = 1f/DeltaTime;


            FpsUi.text = string.Format("({0:0.} fps)", fps);
        }
    }
}
