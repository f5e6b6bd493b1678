/*
 * Two genders; an unset field of this type reads as Male, which is zero.
 */
namespace SoldeTia.Bff.Model.Basic
{
	public enum UserGender
	{
		Male = 0,
		Female = 1
	}
}
