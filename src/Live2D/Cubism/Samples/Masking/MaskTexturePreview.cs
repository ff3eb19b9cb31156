/*
 * Shows a mask texture on this object's renderer, in the editor as well as in play mode, by
 * setting it as the main texture when Start runs.
 */
using Live2D.Cubism.Rendering.Masking;
using UnityEngine;


namespace Live2D.Cubism.Samples.Masking
{
    /// <summary>
    /// Draws a <see cref="CubismMaskTexture"/>s <see cref="Texture"/>.
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(Renderer))]
    public class MaskTexturePreview : MonoBehaviour
    {
        /// <summary>
        /// Texture to preview.
        /// </summary>
        public CubismMaskTexture MaskTexture;


        /// <summary>
        /// Enables preview on start.
        /// </summary>
        private void Start()
        {
            // Assign.
            var material = Application.isEditor && !Application.isPlaying
                ? GetComponent<Renderer>().sharedMaterial
                : GetComponent<Renderer>().material; // So we don't taint the texture.


            // The texture is assigned only once, in Start, so changing MaskTexture afterwards has
            // no effect until Start runs again.
            material.mainTexture = MaskTexture;
        }
    }
}
