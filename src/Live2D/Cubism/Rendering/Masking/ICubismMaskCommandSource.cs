using UnityEngine.Rendering;

namespace Live2D.Cubism.Rendering.Masking
{
    /// <summary>
    /// A RenderCommand source with immediate control over generation.
    /// </summary>
    public interface ICubismMaskCommandSource
    {
        /// <summary>
        /// Provides RenderCommands to a given CommandBuffer.
        /// </summary>
        /// <param name="buffer">The CommandBuffer to write RenderCommands to.</param>
        void AddToCommandBuffer(CommandBuffer buffer);
    }
}
