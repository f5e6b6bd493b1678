using System;
using UnityEngine;

namespace Sydenor.UI.Common.ScreenSystem
{
    /// <summary>
    /// Base type for all scaling types.  
    /// </summary>
    public abstract class Scaling
    {
    }

    /// <summary>
    /// Type used for setting a scaling used for the main app scenes.
    /// </summary>
    public class DashboardScaling : Scaling
    {
    }

    /// <summary>
    /// Used for setting scaling of scenes used during trainings.
    /// </summary>
    public class TrainingScaling : Scaling
    {
    }
    
    public class UpdateScreenScaling : Scaling
    {
    }
    
    public class LoginScreenScaling : Scaling
    {
    }

    /// <summary>
    /// Type used for setting the legacy scaling behaviour.
    /// </summary>
    public class LegacyScaling : Scaling
    {  
    }

    /// <summary>
    /// Used to mark different scene types for automated scaling.
    /// </summary>
    public interface IScaling
    {
        /// <summary>
        /// Used to link to different scaling types for specific scenes.
        /// </summary>
        Type ScalingType { get; }

        /// <summary>
        /// Minimum reference resolution used for scaling. If set to null, the default resolution will be used.
        /// </summary>
        Vector2Int? MinimumReferenceResolution => null;

        /// <summary>
        /// Maximum reference resolution used for scaling. If set to null, the default resolution will be used.
        /// </summary>
        Vector2Int? MaximumReferenceResolution => null;
    }

    /// <summary>
    /// Marks different scene types for automated scaling.
    /// </summary>
    public interface IScaling<T> : IScaling where T : Scaling
    {
        /// <summary>
        /// Implementers only pick T, and the scaling type comes from T automatically.
        /// </summary>
        Type IScaling.ScalingType => typeof(T);
    }
}
