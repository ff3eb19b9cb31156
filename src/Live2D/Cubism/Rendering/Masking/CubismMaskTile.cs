/*
 * Bundles the four numbers that place a mask in its mask texture, and converts them to a Vector4
 * so a tile can be used wherever a Vector4 is expected.
 */
using System.Runtime.CompilerServices;
using UnityEngine;


namespace Live2D.Cubism.Rendering.Masking
{
    /// <summary>
    /// Texture + tile info for a mask.
    /// </summary>
    public struct CubismMaskTile
    {
        /// <summary>
        /// Color channel to use.
        /// </summary>
        public float Channel;


        /// <summary>
        /// Tile column.
        /// </summary>
        public float Column;


        /// <summary>
        /// Tile row.
        /// </summary>
        public float Row;


        /// <summary>
        /// Tile size.
        /// </summary>
        /// <remarks>
        /// Expected square.
        /// </remarks>
        public float Size;


        /// <summary>
        /// Converts the tile info to a <see cref="Vector4"/>.
        /// </summary>
        /// <param name="value">Tile info.</param>
        /// <returns><see cref="Vector4"/> representation of tile info.</returns>
        public static implicit operator Vector4(CubismMaskTile value)
        {
            // Packing order is x channel, y column, z row, w size, so anything reading the vector
            // must use the same layout.
            return new Vector4 { x = value.Channel, y = value.Column, z = value.Row, w = value.Size };
        }
    }
}
