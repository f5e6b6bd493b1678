namespace SoldeTia.Bff.Model.Requests
{
    /// <summary>
    /// Types of resource being purchased in corresponding charge request
    /// (a part or a preset).
    /// This enum is mapping to Garage database so must not be changed.
    /// </summary>
    public enum ChargeRequestResourceType
    {
        /// <summary>
        /// These values are stored, so they must keep 0 and 1.
        /// </summary>
        Part = 0,
        Preset = 1
    }
}
