/*
 * An immutable tile view model whose values are copied from the Bff contract data once, in the
 * constructor. Null data is rejected there with ArgumentNullException. Later changes to the
 * contract object's own fields therefore do not reach it.
 */
using System;
using SoldeTia.Bff.Model.Content.Response.LongTermChallenge;
using Sydenor.Backend.Sys;

namespace Sydenor.Backend.LongTermChallenge.Model
{
    public class LongTermChallengeTileViewModel
    {
        public string Id { get; }
        public string Title { get; }
        public string ImageUrl { get; }
        public DateTime EndDate { get; }
        public int RegisteredUsersCount { get; }
        public bool HasJoined { get; }
        public RemoteAppAction OnClickAction { get;}
        
        public LongTermChallengeTileViewModel(LongTermChallengeTileViewModelContractData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data), "Contract data cannot be null.");
            }
            
            Id = data.Id;
            Title = data.Title;
            ImageUrl = data.ImageUrl;
            EndDate = data.EndDate;
            RegisteredUsersCount = data.RegisteredUsersCount;
            HasJoined = data.HasJoined;
            // A missing contract action leaves OnClickAction null instead of wrapping a null.
            OnClickAction = data.OnClickAction != null ? new RemoteAppAction(data.OnClickAction) : null;
        }
    }
}
