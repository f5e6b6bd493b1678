/*
 * Kinds of remote app action; Button is zero, so it is the default value.
 */
namespace SoldeTia.Bff.Model.Basic
{
	public enum RemoteAppActionType
	{
		Button = 0,
		Info = 1
	}
}
