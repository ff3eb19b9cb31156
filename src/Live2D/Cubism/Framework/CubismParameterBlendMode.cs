namespace Live2D.Cubism.Framework
{
    /// <summary>
    /// Parameter blend mode.
    /// </summary>
    public enum CubismParameterBlendMode
    {
        /// <summary>
        /// Override.
        /// </summary>
        Override = 0,


        /// <summary>
        /// Addition.
        /// </summary>
        Additive = 1,


        /// <summary>
        /// Multiplication
        /// </summary>
        Multiply = 2,
    }
}
