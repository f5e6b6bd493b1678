/*
 * Converts a content contract into the tile view model that matches the runtime type of the
 * contract's Data payload.
 */
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.ClubChallenge;
using SoldeTia.Bff.Model.Content.Response.ControlWorkout;
using SoldeTia.Bff.Model.Content.Response.Event;
using SoldeTia.Bff.Model.Content.Response.Route;
using SoldeTia.Bff.Model.Content.Response.Social;
using SoldeTia.Bff.Model.Content.Response.Workout;
using SoldeTia.Bff.Model.Content.Response.Workout.Collection;
using Sydenor.Backend.ClubChallenge.Models;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Route.RouteCollection.Model;
using Sydenor.Backend.Social.Club.Model;
using Sydenor.Backend.Social.Community.Model;
using Sydenor.Backend.Workout.ControlWorkout.Model;
using Sydenor.Backend.Workout.Model;
using Sydenor.Backend.Workout.WorkoutCollection.Model;
using System;

namespace Sydenor.Backend.ContentProvider
{
	public static class ContentDataExtensions
	{
		public static IContentData ToContentData(this ContentContractData contract)
		{
			// A single switch on the payload type picks one of the route, workout, collection,
			// club, community, event, control-workout or club-challenge tile models. Each model
			// receives the contract data, and every constructor that takes an address is given
			// null here. Any other payload type throws ArgumentOutOfRangeException, and the
			// message includes the payload's CLR type, the contract's EntityType and its
			// DataContainerType to help diagnose unmapped content.
			return contract.Data switch
			{
				RouteTileViewModelContractData routeTileViewModelContractData => new RouteTileViewModel(routeTileViewModelContractData, (IAddressable)null),
				WorkoutTileViewModelContractData workoutTileViewModelContractData => new WorkoutTileViewModel(workoutTileViewModelContractData, null),
				WorkoutCollectionTileViewModelContractData workoutCollectionTileViewModelContractData => new WorkoutCollectionTileViewModel(workoutCollectionTileViewModelContractData, null),
				RouteCollectionTileViewModelContractData routeCollectionTileViewModelContractData => new RouteCollectionTileViewModel(routeCollectionTileViewModelContractData, null),
				ClubTileViewModelContractData clubTileViewModelContractData => new ClubTileViewModel(clubTileViewModelContractData, null),
				CommunityTileViewModelContractData communityTileViewModelContractData => new CommunityTileViewModel(communityTileViewModelContractData, null),
				EventTileViewModelContractData eventTileViewModelContractData => new EventTileViewModel(eventTileViewModelContractData, null),
				ControlWorkoutTileViewModelContractData controlWorkoutTileViewModelContractData => new ControlWorkoutTileViewModel(controlWorkoutTileViewModelContractData),
				ClubChallengeTileViewModelContractData clubChallengeTileViewModelContractData => new ClubChallengeTileViewModel(clubChallengeTileViewModelContractData, null),
				_ => throw new ArgumentOutOfRangeException("The content entity type is not supported! [" + $"Type: {contract.Data.GetType()}, " + $"EntityType: {contract.EntityType}], " + $"DataContainerType: {contract.DataContainerType}]"),
			};
		}
	}
}
