namespace Live2D.Cubism.Framework.HarmonicMotion
{
    /// <summary>
    /// Direction of harmonic motion.
    /// Passive in a negative direction.
    /// Active in a positive direction.
    /// As a result, Control parameters and active parameters to be assigned in the opposite direction.
    /// </summary>
    public enum CubismHarmonicMotionDirection
    {
        /// <summary>
        /// Left.
        /// </summary>
        Left = 0,
        
        /// <summary>
        /// Right.
        /// </summary>
        Right = 1,

        /// <summary>
        /// Centric.
        /// </summary>
        Centric = 2
    }
}
