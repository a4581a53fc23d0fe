namespace ContextSystem.Miscs
{
    /// <summary>
    /// Unique scene ID guarantee.
    /// </summary>
    public interface ISceneScopeProvider
    {
        /// <summary>
        /// Returns the integer scope used for a scene's blackboards.
        /// </summary>
        int GetScope(string scenePath);
    }
}
