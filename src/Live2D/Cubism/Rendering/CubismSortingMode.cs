namespace Live2D.Cubism.Rendering
{
    /// <summary>
    /// Manual sorting modes handled by the CubismManualSortingHandler.
    /// </summary>
    public enum CubismSortingMode
    {
        /// <summary>
        /// Sort from back to front using drawable's Z position.
        /// </summary>
        BackToFrontZ = 0x00,


        /// <summary>
        /// Sort from front to back using drawable's Z position.
        /// </summary>
        FrontToBackZ = 0x01,


        /// <summary>
        /// Sort from back to front using drawable's DrawOrder.
        /// </summary>
        BackToFrontOrder = 0x02,


        /// <summary>
        /// Sort from front to back using drawable's DrawOrder.
        /// </summary>
        FrontToBackOrder = 0x03,
    }
}
