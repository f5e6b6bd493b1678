namespace SoldeTia.Bff.Model.Response
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The workout the server made from an imported workout file, shown before it is saved.
    /// </summary>
    [Serializable]
    public class ImportWorkoutDialogContractData
    {
        public int WorkoutId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public List<WorkoutSegment> Segments { get; set; }
    }
}
