/*
 * Describes a trainer model: an integer id, a name, a brand, a class and a resistance level as
 * strings, a featured flag, and a PowerCurve array whose length nothing here fixes.
 */
namespace SoldeTia.Bff.Model.Response
{
    using System;

    [Serializable]
    public class ClassicTrainerParametersContractData
    {
        public int TrainerId { get; set; }

        public string Name { get; set; }

        public double[] PowerCurve { get; set; }

        public string ResistanceLevel { get; set; }

        public string Class { get; set; }

        public string Brand { get; set; }

        public bool IsFeatured { get; set; }
    }
}
