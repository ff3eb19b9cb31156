namespace Live2D.Cubism.Framework.LookAt
{
    /// <summary>
    /// Space axes.
    /// </summary>
    public enum CubismLookAxis
    {
        /// <summary>
        /// X axis.
        /// </summary>
        X = 0x00,

        /// <summary>
        /// Y axis.
        /// </summary>
        Y = 0x01,

        /// <summary>
        /// Z axis.
        /// </summary>
        Z = 0x02,
    }
}
