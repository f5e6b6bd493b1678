namespace Sydenor.Backend.Tutorial.Model
{
    /// <summary>
    /// Implicit numbering from Default = 0, so insert new members only at the end.
    /// </summary>
    public enum RideTutorialRiderType
    {
        
        Default,
        Adventure,
        Training,
        Social,
        Triathlon,

        // The name the startup coordinator uses for the default (plain cyclist) rider type.
        Cyclist = Default
    }
}
