using UnityEngine;

namespace Live2D.Cubism.Rendering
{
    /// <summary>
    /// Strings to identify various settings in shaders.
    /// </summary>
    internal static class CubismShaderVariables
    {
        /// <summary>
        /// Name of the property holding the main texture.
        /// </summary>
        public const string MainTexture = "_MainTex";

        /// <summary>
        /// Name of model opacity.
        /// </summary>
        public const string ModelOpacity = "cubism_ModelOpacity";

        /// <summary>
        /// <para><see cref="MaterialPropertyBlock"/> index for mask texture.</para>
        /// </summary>
        public const string MaskTexture = "cubism_MaskTexture";

        /// <summary>
        /// <para><see cref="MaterialPropertyBlock"/> index for mask texture scale.</para>
        /// </summary>
        public const string MaskTile = "cubism_MaskTile";

        /// <summary>
        /// <para><see cref="MaterialPropertyBlock"/> index for clip matrix.</para>
        /// </summary>
        public const string MaskTransform = "cubism_MaskTransform";
    }
}
