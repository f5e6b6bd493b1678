/*
 * Linear searches over Unity object arrays that return the first match or null, skipping null and
 * destroyed entries through Unity's object truth test.
 */
using UnityEngine;

namespace Sydenor.UI.Utils
{
	public static class UnityObjectArrayExtensions
	{
		public static T FindByName<T>(this T[] objects, string name) where T:Object
		{
			foreach (var variable in objects)
			{
				if (variable && variable.name == name)
				{
					return variable;
				}
			}

			return null;
		}
		public static T FindByType<T>(this T[] objects, System.Type type) where T:Object
		{
			foreach (var variable in objects)
			{
				// Only an exact type match counts; subclasses of type are not returned.
				if (variable && variable.GetType() == type)
				{
					return variable;
				}
			}

			return null;
		}
	}
}
