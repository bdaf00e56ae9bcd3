namespace BelvaRo.DependencyServices.Maps
{
    /// <summary>
    /// Site mapping.
    /// </summary>
    public interface ISiteMapping
    {
        /// <summary>
        /// Shows the on map.
        /// </summary>
        /// <param name="latitude">Latitude.</param>
        /// <param name="longitude">Longitude.</param>
        void ShowOnMap(string latitude, string longitude);
    }
}
