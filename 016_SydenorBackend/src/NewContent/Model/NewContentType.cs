namespace Sydenor.Backend.NewContent.Model
{
    /// <summary>
    /// The kind of content a list of new items holds.
    /// </summary>
    public enum NewContentType
    {
        Route,
        Workout,
        Challenge,
        Event,
        AvatarPart,
        TrainingPlan
    }
}
