namespace Live2D.Cubism.Core
{
    /// <summary>
    /// Representation of a task, which can be scheduled.
    /// </summary>
    public interface ICubismTask
    {
        #region Interface

        /// <summary>
        /// Executes the task.
        /// </summary>
        void Execute();

        #endregion
    }
}
