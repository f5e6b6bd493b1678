/*
 * Formats GUIDs in hyphenated form, uppercase or lowercase, and builds a GUID from a long.
 */
using System;
using System.Text;


namespace Sydenor.Backend.Utils
{
	public static class GuidExtension
	{
		public static string OsxString(this Guid guid)
		{
			return guid.ToString("D").ToUpper();
		}

		public static string AndroidString(this Guid guid)
		{
			return guid.ToString("D");
		}

		public static Guid FromLong(long source)
		{
			byte[] value = new byte[16];
			// The long's bytes, in machine byte order, fill the first eight bytes; the other eight
			// stay zero.
			Array.Copy(BitConverter.GetBytes(source), value, 8);
			return new Guid(value);
		}
	}
}
