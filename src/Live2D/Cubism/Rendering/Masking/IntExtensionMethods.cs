/*
 * Adds a power-of-two test for integers on top of Unity's Mathf helpers.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Live2D.Cubism.Rendering.Masking
{
    /// <summary>
    /// Extension methods for integers
    /// </summary>
    internal static class IntExtensionMethods
    {
        /// <summary>
        /// Determines if <see cref="int"/> is power of two.
        /// </summary>
        /// <returns>
        /// <see langword="true"/> if we are power of two.
        /// <see langword="false"/> otherwise.
        /// </returns>
        public static bool IsPowerOfTwo(this int self)
        {
            // Compares the value with its closest power of two: 64 maps to itself and returns
            // true, while 48 rounds to a different power of two and returns false.
            return Mathf.ClosestPowerOfTwo(self) == self;
        }
    }
}
