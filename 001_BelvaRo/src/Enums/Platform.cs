namespace BelvaRo.Enums
{
    /// <summary>
    /// Platform.
    /// </summary>
    public enum Platform
    {
        Android = 1,
        /// <summary>
        /// Takes the value 2, following Android = 1.
        /// </summary>
        IOS
    }
}
