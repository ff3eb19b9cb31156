using Live2D.Cubism.Core;
using UnityEngine;

namespace Live2D.Cubism.Framework.Raycasting
{
    /// <summary>
    /// Describes a raycast hit with a <see cref="CubismRaycastable"/>.
    /// </summary>
    public struct CubismRaycastHit
    {
        #region Properties

        /// <summary>
        /// <see cref="CubismDrawable"/> attached to raycast hit object.
        /// </summary>
        public CubismDrawable Drawable;


        /// <summary>
        /// Distance between ray origin and hit <see cref="Drawable"/>.
        /// </summary>
        public float Distance;


        /// <summary>
        /// Hit position in local space.
        /// </summary>
        public Vector3 LocalPosition;


        /// <summary>
        /// Hit position in World space.
        /// </summary>
        public Vector3 WorldPosition;

        #endregion
    }
}
