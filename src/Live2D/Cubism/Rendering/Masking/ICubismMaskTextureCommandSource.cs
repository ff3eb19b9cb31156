namespace Live2D.Cubism.Rendering.Masking
{
    public interface ICubismMaskTextureCommandSource : ICubismMaskCommandSource
    {
        /// <summary>
        /// The necessary amount of mask tiles.
        /// </summary>
        /// <returns>The amount of RenderTextures required.</returns>
        int GetNecessaryTileCount();


        /// <summary>
        /// Applies mask tile locations.
        /// </summary>
        /// <param name="value">The tiles to write the tileables to.</param>
        void SetTiles(CubismMaskTile[] value);
    }
}
