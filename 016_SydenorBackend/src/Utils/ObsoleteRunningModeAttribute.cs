using System;

namespace Sydenor.Backend.Utils
{
	/// <summary>
	/// If a variable is marked with this the UI supposed to hide all UI related to it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class | AttributeTargets.Method)]
	public class ObsoleteRunningModeAttribute : Attribute
	{
	}
}
