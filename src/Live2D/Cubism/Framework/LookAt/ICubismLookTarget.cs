using UnityEngine;

namespace Live2D.Cubism.Framework.LookAt
{
    /// <summary>
    /// Look target provider.
    /// </summary>
    public interface ICubismLookTarget
    {
        /// <summary>
        /// Returns screen position of target point.
        /// </summary>
        /// <returns>position of target point.</returns>
        Vector3 GetPosition();


        /// <summary>
        /// Returns result of availability judgment of target point.
        /// </summary>
        /// <returns>Result of availability judgment.</returns>
        bool IsActive();
    }
}
