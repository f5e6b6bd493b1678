/*
 * Screen address for a global challenge stage reward view; only the stage index and final-stage
 * flag become address parameters, while the whole view model stays on the instance.
 */
using Sydenor.Backend.GlobalChallenge.Model;

namespace Sydenor.Backend.ContentProvider;

public class GlobalChallengeStageRewardScreenAddress: BaseScreenAddress
{
	public const string StageIdParamName = "stage-id";
	public const string FinalParamName = "is-final";

	public GlobalChallengeStageViewModel ViewModel { get; }

	public GlobalChallengeStageRewardScreenAddress(GlobalChallengeStageViewModel viewModel) : base(
		ScreenType.GlobalChallengeStageRewardView,
		AddressParameters
			.Builder()
			.Add( StageIdParamName, viewModel.StageIndex )
			.Add( FinalParamName, viewModel.IsFinalStage )
			.Build()
	)
	{
		ViewModel = viewModel;
	}
}
