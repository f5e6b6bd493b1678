/*
 * Holds the overall meters reached plus each stage converted by GlobalChallengeConverter, in
 * contract order; ConvertAll builds a new list, so Stages does not share the contract's list.
 */
using SoldeTia.Bff.Model.Content.Response.GlobalChallenge;
using Sydenor.Backend.ContentProvider.Model;
using System.Collections.Generic;

namespace Sydenor.Backend.GlobalChallenge.Model
{
    public class GlobalChallengeProgressViewModel : IContentData
    {
        public GlobalChallengeProgressViewModel(GlobalChallengeProgressViewModelContractData data)
        {
            CurrentMeters = data.CurrentMeters; 
            
            Stages = data.Stages.ConvertAll(stage =>
                GlobalChallengeConverter.ConvertToModel(stage));
        }

        public List<GlobalChallengeStageData> Stages { get; }
        
        public double CurrentMeters { get; }
    }
}
