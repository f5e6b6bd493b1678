/*
 * Wraps the trainer description received from the backend contract in a read-only model and adds
 * one derived flag, IsClassicTrainer. The flag is worked out once in the constructor from Class.
 */
using System;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Device.Trainers
{
	public class ClassicTrainerParameters
	{
		private const string TrainerClassClassicGeneral = "classic_general";

		public ClassicTrainerParameters(ClassicTrainerParametersContractData data)
		{
			TrainerId = data.TrainerId; 
			Name = data.Name;
			PowerCurve = data.PowerCurve;
			ResistanceLevel = data.ResistanceLevel;
			Class = data.Class;
			Brand = data.Brand;
			IsFeatured = data.IsFeatured;
			// The flag is true only when Class equals "classic_general", ignoring case; a null
			// Class gives false instead of throwing.
			IsClassicTrainer = data.Class?.Equals(TrainerClassClassicGeneral, StringComparison.OrdinalIgnoreCase) ?? false;
		}

		public int TrainerId { get; }
		public string Name { get; }
		public double[] PowerCurve { get; }
		public string ResistanceLevel { get; }
		public string Class { get; }
		public string Brand { get; }
		public bool IsFeatured { get; }

		public bool IsClassicTrainer { get; }
	}
}
