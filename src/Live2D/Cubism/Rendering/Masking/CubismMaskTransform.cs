/*
 * Packs a masked drawable's offset and scale into a Vector4, adding an identifier in the fourth
 * component that increases with every conversion.
 */
using System.Runtime.CompilerServices;
using UnityEngine;


namespace Live2D.Cubism.Rendering.Masking
{
    /// <summary>
    /// Mask transform.
    /// </summary>
    public struct CubismMaskTransform
    {
        /// <summary>
        /// Offset of the masked drawable.
        /// </summary>
        public Vector2 Offset;


        /// <summary>
        /// Scale of the masked drawable.
        /// </summary>
        public float Scale;


        /// <summary>
        /// Unique identifier auto incrementing.
        /// </summary>
        private static int UniqueId
        {
            // Static, so one counter is shared by every CubismMaskTransform value and never resets
            // while the app runs.
            get;
            set;
        }


        /// <summary>
        /// Converts the transform to a <see cref="Vector4"/>.
        /// </summary>
        /// <param name="value">Transform.</param>
        /// <returns><see cref="Vector4"/> representation of transform.</returns>
        public static implicit operator Vector4(CubismMaskTransform value)
        {
            // UniqueId is incremented before it is read, so the first conversion gives w = 1 and
            // the next gives w = 2, even when both convert the same transform.
            return new Vector4
            {
                x = value.Offset.x,
                y = value.Offset.y,
                z = value.Scale,
                w = ++UniqueId
            };
        }
    }
}
