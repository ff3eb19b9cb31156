namespace Live2D.Cubism.Rendering
{
    /// <summary>
    /// Changes a drawable's blend alpha
    /// </summary>
    public interface ICubismOpacityHandler
    {
        /// <summary>
        /// Called when the controller's opacity changed.
        /// </summary>
        /// <param name="controller">Render controller holding the drawables.</param>
        /// <param name="newOpacity">New opacity of the model.</param>
        void OnOpacityDidChange(CubismRenderController controller, float newOpacity);
    }
}
