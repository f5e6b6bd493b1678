/*
 * A progress bar segment with a value and complete and incomplete colours.
 */
using UnityEngine;

namespace Sydenor.UI.Common.Views.ProgressSegmentView
{
    public interface IProgressSegment
    {
        float Value { get; set; }  
        Color BarColorComplete{ get; set; }
        Color BarColorIncomplete{ get; set; }
    }
}
