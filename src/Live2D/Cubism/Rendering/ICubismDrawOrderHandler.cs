using Live2D.Cubism.Core;

namespace Live2D.Cubism.Rendering
{
    /// <summary>
    /// Dispatched when a drawable's draw order has been changed.
    /// </summary>
    public interface ICubismDrawOrderHandler
    {
        /// <summary>
        /// Called when a drawable's draw order has been changed.
        /// </summary>
        /// <param name="controller">Render controller holding the drawable.</param>
        /// <param name="drawable">Drawable whose draw order has been changed.</param>
        /// <param name="newDrawOrder">New draw order of the drawable.</param>
        void OnDrawOrderDidChange(CubismRenderController controller, CubismDrawable drawable, int newDrawOrder);
    }
}
