namespace Live2D.Cubism.Framework.Raycasting
{
    /// <summary>
    /// Precision levels for raycasts.
    /// </summary>
    public enum CubismRaycastablePrecision
    {
        /// <summary>
        /// Check the artmesh's bounding box when raycasting (fast, but the least accurate method).
        /// </summary>
        BoundingBox,


        /// <summary>
        /// Check the artmesh's triangles when raycasting (slower, but the most accurate method).
        /// </summary>
        Triangles
    }
}
