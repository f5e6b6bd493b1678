/*
 * Flattens career level data into a read-only view model for binding. The public constructor maps
 * a sub-level and, when a parent main level is given, builds a second instance for that parent
 * through the private constructor, so the chain is at most two deep. The parent instance takes its
 * experience from the main level's first sub-level and is the only one that gets a template text
 * color. Both instances take their template image URLs from the main level.
 */
using System;
using Sydenor.Backend.Career.Levels;

namespace Sydenor.Backend.Career.Model
{
    /// <summary>
    /// Internal use.
    /// </summary>
    /// <remarks>
    /// Not inherited because we hack Level into this class; Experience accordingly; using this for binding is now bendy ok.
    /// </remarks>
    public class CareerLevelViewModel
    {
        /// <exception cref="ArgumentNullException"></exception>
        public CareerLevelViewModel(
            CareerLevelData data,
            int level = 0,
            CareerMainLevelData? parentMainLevel = null,
            int mainLevel = 0)
        {
            if (data == null)
            {
                throw new ArgumentNullException(
                    $"{nameof(CareerLevelViewModel)} cannot be created because {nameof(data)} is null.");
            }

            Id = data.Id;
            Title = data.Title;
            Level = level;
            Experience = data.Experience;
            // The sub-level's own badge URL comes from its badge data, while the template URLs
            // below come from the parent and stay null when no parent is given.
            BadgeUrl = data.BadgeData?.Url;

            TemplateHighResolutionUrl = parentMainLevel?.BadgeData?.Template?.HighResolutionUrl;
            TemplateLowResolutionUrl = parentMainLevel?.BadgeData?.Template?.LowResolutionUrl;

            // The parent instance gets mainLevel as its level number; a null parent leaves
            // ParentMainLevel null instead of throwing.
            ParentMainLevel = parentMainLevel == null ? null : new CareerLevelViewModel(parentMainLevel, mainLevel);
        }

        /// <exception cref="ArgumentNullException"></exception>
        private CareerLevelViewModel(CareerMainLevelData? parentMainLevel, int level = 0) 
        {
            if (parentMainLevel == null)
            {
                throw new ArgumentNullException(
                    $"{nameof(CareerLevelViewModel)} cannot be created because {nameof(parentMainLevel)} is null.");
            }

            Id = parentMainLevel.Id;
            Title = parentMainLevel.Title;
            Level = level;

            TemplateHighResolutionUrl = parentMainLevel.BadgeData?.Template?.HighResolutionUrl;
            TemplateLowResolutionUrl = parentMainLevel.BadgeData?.Template?.LowResolutionUrl;
            TemplateTextColor = parentMainLevel.BadgeData?.Template?.TextColor;

            // The first sub-level's threshold stands for the main level, or 0 when there are no
            // sub-levels; e.g. sub-levels at 500 and 800 give 500.
            Experience = parentMainLevel.Experience();
        }

        public string Id { get; }
        public string Title { get; }
        public int Level { get; }
        public int Experience { get; }
        public string? BadgeUrl { get; }
        public string? TemplateHighResolutionUrl { get; }
        public string? TemplateLowResolutionUrl { get; }
        public string? TemplateTextColor { get; }
        public CareerLevelViewModel? ParentMainLevel { get; }
    }
}
