/*
 * Addresses the route detail screen with a route-id parameter and, when requested, a
 * long-term-challenge-route flag.
 */
using System;
using Sydenor.Backend.ContentProvider;

namespace Sydenor.Backend.Route.Content
{
	public class RouteDetailScreenAddress : BaseScreenAddress
	{
		public int RouteId { get; }

		/// <summary>
		/// The lambda is invoked at once so the conditional build fits inside the base constructor
		/// call.
		/// </summary>
		public RouteDetailScreenAddress(int routeId, bool asLongTermChallengeRoute = false) : base(ScreenType.RouteDetailScreen, new Func<AddressParameters>(() =>
			{
				var builder = AddressParameters.Builder().Add("route-id", routeId);
				if(asLongTermChallengeRoute)
				{
					builder.Add("long-term-challenge-route", true);
				}

				return builder.Build();
			}).Invoke())
		{
			RouteId = routeId;
		}
	}
}
