/*
 * Addresses the training plan detail screen, with the plan id as its training-plan-id parameter.
 */
using Sydenor.Backend.ContentProvider;

namespace Sydenor.Backend.TrainingPlan.Content
{
	public class TrainingPlanDetailScreenAddress : BaseScreenAddress
	{
		/// <summary>
		/// Address of this screen type with no parameters, hiding the inherited Any.
		/// </summary>
		public new static readonly IScreenAddress Any = new BasicScreenAddress(ScreenType.TrainingPlanDetailScreen);

		public const string TrainingPlanIdParamName = "training-plan-id";
		public const string TrainingPlanNoProgressParamName = "training-plan-no-progress";
		public int TrainingPlanId { get; }

		public TrainingPlanDetailScreenAddress(int trainingPlanId) : base(ScreenType.TrainingPlanDetailScreen, AddressParameters.Builder()
			.Add(TrainingPlanIdParamName, trainingPlanId)
			.Build())
		{
			TrainingPlanId = trainingPlanId;
		}
    }
}
