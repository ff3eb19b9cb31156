namespace Live2D.Cubism.Framework.MouthMovement
{
    /// <summary>
    /// Audio sampling qualities.
    /// </summary>
    public enum CubismAudioSamplingQuality
    {
        /// <summary>
        /// High quality with fast response (recommended).
        /// </summary>
        High = 0x00,


        /// <summary>
        /// Higher quality that also responds relatively quickly.
        /// </summary>
        VeryHigh = 0x01,


        /// <summary>
        /// Maximum quality that also responds most quickly.
        /// </summary>
        Maximum = 0x02,
    }
}
