/*
 * Marks any code element with one version string, set in the constructor, and an optional note.
 */
using System;

namespace SoldeTia.Bff.Model.Attributes
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
	public sealed class LastVersionUsedAttribute : Attribute
	{
		public LastVersionUsedAttribute(string version)
		{
			Version = version;
		}

		public string Version { get; }
		public string Note { get; set; }
	}
}
