/*
 * Kinds of new content item: Unknown is 0, then Route through AvatarPart take 1 to 6.
 */
using System;

namespace SoldeTia.Bff.Model.Response
{
    [Serializable]
    public enum NewContentItemType
    {
        Unknown = 0,
        Route = 1,
        Workout = 2,
        TrainingPlan = 3,
        Event = 4,
        Challenge = 5,
        AvatarPart = 6
    }
}
