namespace PeldaRia.Configurations
{
    /// <summary>
    /// What the build was made as: a debug build, the editor, and its build number.
    /// </summary>
    public interface IBuildConfig
    {
        bool IsDebug { get; }

        bool IsEditor { get; }

        string BuildNumber { get; }
    }
}
