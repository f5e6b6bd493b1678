/*
 * Provides extension methods that map trainer parameters between the backend contract type and the
 * app model, one method for each direction.
 */
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Device.Trainers
{
	public static class ClassicTrainerParametersConvertor
	{
		public static ClassicTrainerParameters ToTrainerParameters(this ClassicTrainerParametersContractData data)
		{
			return new ClassicTrainerParameters(data);
		}

		/// <summary>
		/// IsClassicTrainer is not set here; on the way back, ToTrainerParameters works it out
		/// again from Class. The PowerCurve array is passed by reference, not copied.
		/// </summary>
		public static ClassicTrainerParametersContractData ToContractData(this ClassicTrainerParameters data)
		{
			return new ClassicTrainerParametersContractData
			{
				TrainerId = data.TrainerId, 
				Name = data.Name,
				PowerCurve = data.PowerCurve,
				ResistanceLevel = data.ResistanceLevel,
				Class = data.Class,
				Brand = data.Brand,
				IsFeatured = data.IsFeatured
			};
		}
	}
}
