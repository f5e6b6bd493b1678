/*
 * Describes the pace partners offered during a session, together with fixed limits for choosing a
 * partner's power target in watts per kilogram. The second constructor turns each pace partner
 * rider into an entry with an id, a target and a name. Equality compares the partner lists element
 * by element and also checks the constant limits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Sydenor.Backend.Route.PacePartner;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Utils;

namespace Sydenor.Backend.Network.SignalR.AppState.Models
{
	public class AppTrainingSessionPacePartners: IEquatable<AppTrainingSessionPacePartners> 
	{
		[JsonPropertyName("partners")]
		public IList<AppTrainingSessionPacePartner> Partners { get; set; } = new List<AppTrainingSessionPacePartner>();
		
		[JsonPropertyName("maxPartners")]
		public int MaxPartners => PacePartnerHelper.MaxCount;

		/// <summary>
		/// With 0.5 as the minimum, 5.5 as the maximum and a step of 0.1, the range gives 51
		/// selectable values (0.5 + 50 × 0.1 = 5.5).
		/// </summary>
		[JsonPropertyName("wkgMin")]
		public float WkgMin => 0.5f; 
		
		[JsonPropertyName("wkgMax")]
		public float WkgMax => 5.5f;
		
		[JsonPropertyName("wkgStep")]
		public float WkgStep => 0.1f;

		public AppTrainingSessionPacePartners()
		{
		}
		
		public AppTrainingSessionPacePartners(IList<PacePartnerRider> partners)
		{
			// Uses the rider's PacePartnerId as Id, TargetWkg as Wkg and Username as Name.
			Partners = partners.Select(p => new AppTrainingSessionPacePartner() { Id = p.PacePartnerId, Wkg = p.TargetWkg, Name = p.Username }).ToList();
		}

		public override bool Equals(object obj)
		{
			if (obj is null)
			{
				return false;
			}
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			if (obj.GetType() != this.GetType())
			{
				return false;
			}
			return Equals((AppTrainingSessionPacePartners) obj);
		}
		
		/// <summary>
		/// Dereferences other directly, so it expects a non-null argument; the object overload
		/// above rejects null before it calls this one.
		/// </summary>
		public bool Equals(AppTrainingSessionPacePartners other)
		{
			return Partners.NullableSequenceEqual(other.Partners) &&
			       MaxPartners == other.MaxPartners &&
			       WkgMin.Equals(other.WkgMin) &&
			       WkgMax.Equals(other.WkgMax) &&
			       WkgStep.Equals(other.WkgStep)
				;
		}

		public override int GetHashCode()
		{
			var hashCode = new HashCode();
			// Partners is hashed through its reference, not through its elements.
			hashCode.Add(Partners);
			hashCode.Add(MaxPartners);
			hashCode.Add(WkgMin);
			hashCode.Add(WkgMax);
			hashCode.Add(WkgStep);
			return hashCode.ToHashCode();
		}
	}
	
}
