namespace Live2D.Cubism.Core
{
    /// <summary>
    /// Constants for the Live2DCubismCore DLL.
    /// </summary>
    internal static class CubismDll
    {
        #region Constants

        /// <summary>
        /// Filename.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This is the only place where this value should be explicitly defined!
        /// It is used in both, the managed and native code.
        /// The value is automatically synchronized by the NDK build.
        /// </para>
        /// <para>
        /// WARNING Nobody told us, that 'Live2DCubismCore' is version specific, hence,
        ///         we have to rename the dll ourself!
        /// </para>
        /// </remarks>
        public const string Name = "Live2DCubismCore";     // DO NOT ADD A .DLL SUFFIX HERE!

        #endregion
    }
}
