/*
 * Exposes managed operations to native code as static callbacks. They set properties on a tile map
 * service overlay, build and index unsigned integer vector and matrix structs, and call methods
 * and read properties on a URL template overlay. Managed objects cross as IntPtr handles, resolved
 * with ObjectHandleUtility.GetObjectFromHandle and produced with ObjectHandleUtility.CreateHandle,
 * while structs cross as pointers that are dereferenced or written through. Booleans travel as
 * bytes, with zero meaning false. Each callback catches any exception and writes a handle to it
 * into reinteropException, so the native caller must check that slot after each call before
 * trusting a result.
 */
using System;
using AOT;

namespace Reinterop
{
    internal partial class ReinteropInitializer
    {
		/// <summary>
		/// MonoPInvokeCallback names the delegate type this method is marshalled as, which lets an
		/// ahead-of-time compiled build hand the method to native code as a function pointer. The
		/// setter resolves thiz to the overlay and assigns the int exactly as received, with no
		/// range check here.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_maximumTextureSizeType))]
		private unsafe static void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_maximumTextureSize(System.IntPtr thiz, int value, System.IntPtr* reinteropException)
		{
			// The body sits in try so no managed exception unwinds into the native caller. On
			// failure the exception becomes a handle in *reinteropException. On success that slot
			// is never written, so any value the caller left in it before the call is still there
			// afterwards.
			try
			{
				((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).maximumTextureSize = value;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// thiz must be a handle to a BelsadexTileMapServiceRasterOverlay; any other object makes
		/// the cast throw InvalidCastException, which is reported through reinteropException rather
		/// than thrown.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_minimumLevelType))]
		private unsafe static void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_minimumLevel(System.IntPtr thiz, int value, System.IntPtr* reinteropException)
		{
			try
			{
				((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).minimumLevel = value;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// The string arrives as a handle, not as native characters, so the native side must
		/// already hold a handle to a managed string. A handle to any other object type makes the
		/// cast throw.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_nameType))]
		private unsafe static void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_name(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
		{
			// The target object is resolved before the right-hand side is evaluated, but the
			// setter runs only after the string cast succeeds, so a failed cast leaves name
			// unchanged.
			try
			{
				((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).name = ((string)(ObjectHandleUtility.GetObjectFromHandle(value)));
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// The flag travels as a byte and any nonzero value counts as true. So 1 and 255 both set
		/// showCreditsOnScreen to true, and only 0 clears it.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_showCreditsOnScreenType))]
		private unsafe static void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_showCreditsOnScreen(System.IntPtr thiz, byte value, System.IntPtr* reinteropException)
		{
			try
			{
				((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).showCreditsOnScreen = value != (byte)0;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// Same byte-to-bool rule as showCreditsOnScreen: 0 gives false, and any other value, such
		/// as 2, gives true.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_specifyZoomLevelsType))]
		private unsafe static void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_specifyZoomLevels(System.IntPtr thiz, byte value, System.IntPtr* reinteropException)
		{
			try
			{
				((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).specifyZoomLevels = value != (byte)0;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// subTileCacheBytes takes a 64-bit signed long, so the native side must pass exactly that
		/// width. A value such as 16777216 arrives unchanged, and negative values are not filtered
		/// here.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_subTileCacheBytesType))]
		private unsafe static void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_subTileCacheBytes(System.IntPtr thiz, long value, System.IntPtr* reinteropException)
		{
			try
			{
				((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).subTileCacheBytes = value;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// Like name, url is resolved from a handle and cast to string. If the cast throws, the
		/// setter is never reached and url keeps its previous value.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_urlType))]
		private unsafe static void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_url(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
		{
			try
			{
				((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).url = ((string)(ObjectHandleUtility.GetObjectFromHandle(value)));
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// Both vectors arrive by pointer and are copied into the constructor by dereferencing. All
		/// three pointers must address memory laid out exactly like the managed structs, because
		/// they are read and written as those structs with no marshalling step.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUintMat2x2_Construct__GL6rL0hCqqkoxAtnbIobQType))]
		private unsafe static void BelsadexForUnity_BelsadexUintMat2x2_Construct__GL6rL0hCqqkoxAtnbIobQ(BelsadexForUnity.BelsadexUintVec2* v0, BelsadexForUnity.BelsadexUintVec2* v1, BelsadexForUnity.BelsadexUintMat2x2* pReturnValue, System.IntPtr* reinteropException)
		{
			try
			{
				// The matrix is built in a local and only then stored, so if the constructor
				// throws, the memory behind pReturnValue is left untouched.
				BelsadexForUnity.BelsadexUintMat2x2 returnValue = new BelsadexForUnity.BelsadexUintMat2x2(*v0, *v1);
				*pReturnValue = returnValue;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// index is handed straight to the matrix struct's indexer, and the selected vector is
		/// written through pReturnValue. An index the indexer rejects surfaces as an exception
		/// handle, and the output stays as the caller left it.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUintMat2x2_Property_get_ItemType))]
		private unsafe static void BelsadexForUnity_BelsadexUintMat2x2_Property_get_Item(BelsadexForUnity.BelsadexUintMat2x2* thiz, int index, BelsadexForUnity.BelsadexUintVec2* pReturnValue, System.IntPtr* reinteropException)
		{
			try
			{
				BelsadexForUnity.BelsadexUintVec2 returnValue = (*thiz)[index];
				*pReturnValue = returnValue;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// Three-vector form of the 2x2 constructor callback. v0, v1 and v2 go to the constructor
		/// in that order, so swapping them on the native side reorders the matrix.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUintMat3x3_Construct_Y4SfatHSU__2N_SCzuuF_FgType))]
		private unsafe static void BelsadexForUnity_BelsadexUintMat3x3_Construct_Y4SfatHSU__2N_SCzuuF_Fg(BelsadexForUnity.BelsadexUintVec3* v0, BelsadexForUnity.BelsadexUintVec3* v1, BelsadexForUnity.BelsadexUintVec3* v2, BelsadexForUnity.BelsadexUintMat3x3* pReturnValue, System.IntPtr* reinteropException)
		{
			try
			{
				BelsadexForUnity.BelsadexUintMat3x3 returnValue = new BelsadexForUnity.BelsadexUintMat3x3(*v0, *v1, *v2);
				*pReturnValue = returnValue;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// Reads one vector from a 3x3 matrix the same way as the 2x2 indexer callback; valid
		/// indices are whatever the struct's indexer accepts.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUintMat3x3_Property_get_ItemType))]
		private unsafe static void BelsadexForUnity_BelsadexUintMat3x3_Property_get_Item(BelsadexForUnity.BelsadexUintMat3x3* thiz, int index, BelsadexForUnity.BelsadexUintVec3* pReturnValue, System.IntPtr* reinteropException)
		{
			try
			{
				BelsadexForUnity.BelsadexUintVec3 returnValue = (*thiz)[index];
				*pReturnValue = returnValue;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// Four vectors, passed to the constructor as v0 through v3 in order. The result is copied
		/// to pReturnValue only after construction succeeds.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUintMat4x4_Construct_UoXJ1ZrrVKjTtIO7sqwAHQType))]
		private unsafe static void BelsadexForUnity_BelsadexUintMat4x4_Construct_UoXJ1ZrrVKjTtIO7sqwAHQ(BelsadexForUnity.BelsadexUintVec4* v0, BelsadexForUnity.BelsadexUintVec4* v1, BelsadexForUnity.BelsadexUintVec4* v2, BelsadexForUnity.BelsadexUintVec4* v3, BelsadexForUnity.BelsadexUintMat4x4* pReturnValue, System.IntPtr* reinteropException)
		{
			try
			{
				BelsadexForUnity.BelsadexUintMat4x4 returnValue = new BelsadexForUnity.BelsadexUintMat4x4(*v0, *v1, *v2, *v3);
				*pReturnValue = returnValue;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// The result is a struct, so it is delivered through pReturnValue and nothing is returned
		/// directly, unlike the scalar vector getters.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUintMat4x4_Property_get_ItemType))]
		private unsafe static void BelsadexForUnity_BelsadexUintMat4x4_Property_get_Item(BelsadexForUnity.BelsadexUintMat4x4* thiz, int index, BelsadexForUnity.BelsadexUintVec4* pReturnValue, System.IntPtr* reinteropException)
		{
			try
			{
				BelsadexForUnity.BelsadexUintVec4 returnValue = (*thiz)[index];
				*pReturnValue = returnValue;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// This is one of four BelsadexUintVec2 constructor callbacks that differ only in the width
		/// of x and y: uint here, with ulong, byte and ushort forms following. Each form has its
		/// own delegate type, so native code passes values at exactly that width.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUintVec2_Construct_41DRfMZ91WmKUsGkzEnbPwType))]
		private unsafe static void BelsadexForUnity_BelsadexUintVec2_Construct_41DRfMZ91WmKUsGkzEnbPw(uint x, uint y, BelsadexForUnity.BelsadexUintVec2* pReturnValue, System.IntPtr* reinteropException)
		{
			try
			{
				BelsadexForUnity.BelsadexUintVec2 returnValue = new BelsadexForUnity.BelsadexUintVec2(x, y);
				*pReturnValue = returnValue;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// The ulong form: x and y arrive as 64-bit values and go to the matching constructor
		/// overload unchanged.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUintVec2_Construct_nrWljXjq__N5wiftR3c_JGgType))]
		private unsafe static void BelsadexForUnity_BelsadexUintVec2_Construct_nrWljXjq__N5wiftR3c_JGg(ulong x, ulong y, BelsadexForUnity.BelsadexUintVec2* pReturnValue, System.IntPtr* reinteropException)
		{
			try
			{
				BelsadexForUnity.BelsadexUintVec2 returnValue = new BelsadexForUnity.BelsadexUintVec2(x, y);
				*pReturnValue = returnValue;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// The byte form: each component arrives in the range 0 to 255 and goes to the byte
		/// constructor overload.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUintVec2_Construct_ooy5yIq__mBEC6X6EtGX5OwType))]
		private unsafe static void BelsadexForUnity_BelsadexUintVec2_Construct_ooy5yIq__mBEC6X6EtGX5Ow(byte x, byte y, BelsadexForUnity.BelsadexUintVec2* pReturnValue, System.IntPtr* reinteropException)
		{
			try
			{
				BelsadexForUnity.BelsadexUintVec2 returnValue = new BelsadexForUnity.BelsadexUintVec2(x, y);
				*pReturnValue = returnValue;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// The ushort form: each component arrives in the range 0 to 65535 and goes to the ushort
		/// constructor overload.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUintVec2_Construct_XhEMD4DBm1OQpJbAQjBMWwType))]
		private unsafe static void BelsadexForUnity_BelsadexUintVec2_Construct_XhEMD4DBm1OQpJbAQjBMWw(ushort x, ushort y, BelsadexForUnity.BelsadexUintVec2* pReturnValue, System.IntPtr* reinteropException)
		{
			try
			{
				BelsadexForUnity.BelsadexUintVec2 returnValue = new BelsadexForUnity.BelsadexUintVec2(x, y);
				*pReturnValue = returnValue;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// Reads one component by index and returns it as the method's own ulong result, rather
		/// than through an out pointer as the matrix indexers do.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUintVec2_Property_get_ItemType))]
		private unsafe static ulong BelsadexForUnity_BelsadexUintVec2_Property_get_Item(BelsadexForUnity.BelsadexUintVec2* thiz, int index, System.IntPtr* reinteropException)
		{
			try
			{
				return (*thiz)[index];
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
				// A value must still be returned on failure, so it is 0. Because 0 is also a
				// legitimate component, the native caller can tell failure only by checking
				// reinteropException.
				return default(ulong);
			}
		}

		/// <summary>
		/// BelsadexUintVec3 gets the same four width-specific constructor callbacks as the
		/// two-component vector. This uint form passes x, y and z in order.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUintVec3_Construct_fwI58ky8hlqSzCrUJCqq4QType))]
		private unsafe static void BelsadexForUnity_BelsadexUintVec3_Construct_fwI58ky8hlqSzCrUJCqq4Q(uint x, uint y, uint z, BelsadexForUnity.BelsadexUintVec3* pReturnValue, System.IntPtr* reinteropException)
		{
			try
			{
				BelsadexForUnity.BelsadexUintVec3 returnValue = new BelsadexForUnity.BelsadexUintVec3(x, y, z);
				*pReturnValue = returnValue;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// The byte form of the three-component constructor callback.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUintVec3_Construct_jH1j0POYh80kGurO6bbg6wType))]
		private unsafe static void BelsadexForUnity_BelsadexUintVec3_Construct_jH1j0POYh80kGurO6bbg6w(byte x, byte y, byte z, BelsadexForUnity.BelsadexUintVec3* pReturnValue, System.IntPtr* reinteropException)
		{
			try
			{
				BelsadexForUnity.BelsadexUintVec3 returnValue = new BelsadexForUnity.BelsadexUintVec3(x, y, z);
				*pReturnValue = returnValue;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// The ushort form of the three-component constructor callback.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUintVec3_Construct_r71YnkpCpNgMBAJTUEeKlgType))]
		private unsafe static void BelsadexForUnity_BelsadexUintVec3_Construct_r71YnkpCpNgMBAJTUEeKlg(ushort x, ushort y, ushort z, BelsadexForUnity.BelsadexUintVec3* pReturnValue, System.IntPtr* reinteropException)
		{
			try
			{
				BelsadexForUnity.BelsadexUintVec3 returnValue = new BelsadexForUnity.BelsadexUintVec3(x, y, z);
				*pReturnValue = returnValue;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// The ulong form of the three-component constructor callback; values arrive as 64-bit and
		/// are not narrowed here.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUintVec3_Construct_ZbSqyVsWZtDI0Ryj__6S2IwType))]
		private unsafe static void BelsadexForUnity_BelsadexUintVec3_Construct_ZbSqyVsWZtDI0Ryj__6S2Iw(ulong x, ulong y, ulong z, BelsadexForUnity.BelsadexUintVec3* pReturnValue, System.IntPtr* reinteropException)
		{
			try
			{
				BelsadexForUnity.BelsadexUintVec3 returnValue = new BelsadexForUnity.BelsadexUintVec3(x, y, z);
				*pReturnValue = returnValue;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// Component read for BelsadexUintVec3; an index the struct's indexer rejects becomes an
		/// exception handle.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUintVec3_Property_get_ItemType))]
		private unsafe static ulong BelsadexForUnity_BelsadexUintVec3_Property_get_Item(BelsadexForUnity.BelsadexUintVec3* thiz, int index, System.IntPtr* reinteropException)
		{
			try
			{
				return (*thiz)[index];
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
				// A return of 0 is ambiguous with a real zero component, so check
				// reinteropException.
				return default(ulong);
			}
		}

		/// <summary>
		/// BelsadexUintVec4 follows the same scheme with four width-specific constructor callbacks.
		/// This uint form passes x, y, z and w in order.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUintVec4_Construct_cx5C8OyRaFgckdYoG5u6cwType))]
		private unsafe static void BelsadexForUnity_BelsadexUintVec4_Construct_cx5C8OyRaFgckdYoG5u6cw(uint x, uint y, uint z, uint w, BelsadexForUnity.BelsadexUintVec4* pReturnValue, System.IntPtr* reinteropException)
		{
			try
			{
				BelsadexForUnity.BelsadexUintVec4 returnValue = new BelsadexForUnity.BelsadexUintVec4(x, y, z, w);
				*pReturnValue = returnValue;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// The ulong form of the four-component constructor callback.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUintVec4_Construct_eKggYQNxOSW0_H_SNc53xAType))]
		private unsafe static void BelsadexForUnity_BelsadexUintVec4_Construct_eKggYQNxOSW0_H_SNc53xA(ulong x, ulong y, ulong z, ulong w, BelsadexForUnity.BelsadexUintVec4* pReturnValue, System.IntPtr* reinteropException)
		{
			try
			{
				BelsadexForUnity.BelsadexUintVec4 returnValue = new BelsadexForUnity.BelsadexUintVec4(x, y, z, w);
				*pReturnValue = returnValue;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// The byte form of the four-component constructor callback.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUintVec4_Construct_V8zlQY__7MR4_A1Ek6HBQqgType))]
		private unsafe static void BelsadexForUnity_BelsadexUintVec4_Construct_V8zlQY__7MR4_A1Ek6HBQqg(byte x, byte y, byte z, byte w, BelsadexForUnity.BelsadexUintVec4* pReturnValue, System.IntPtr* reinteropException)
		{
			try
			{
				BelsadexForUnity.BelsadexUintVec4 returnValue = new BelsadexForUnity.BelsadexUintVec4(x, y, z, w);
				*pReturnValue = returnValue;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// The ushort form of the four-component constructor callback.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUintVec4_Construct_yp__VrxlOcxUXq2RwGv8mXwType))]
		private unsafe static void BelsadexForUnity_BelsadexUintVec4_Construct_yp__VrxlOcxUXq2RwGv8mXw(ushort x, ushort y, ushort z, ushort w, BelsadexForUnity.BelsadexUintVec4* pReturnValue, System.IntPtr* reinteropException)
		{
			try
			{
				BelsadexForUnity.BelsadexUintVec4 returnValue = new BelsadexForUnity.BelsadexUintVec4(x, y, z, w);
				*pReturnValue = returnValue;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// Component read for BelsadexUintVec4, returned directly as ulong.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUintVec4_Property_get_ItemType))]
		private unsafe static ulong BelsadexForUnity_BelsadexUintVec4_Property_get_Item(BelsadexForUnity.BelsadexUintVec4* thiz, int index, System.IntPtr* reinteropException)
		{
			try
			{
				return (*thiz)[index];
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
				// As with the other vector getters, 0 here may mean either a zero component or a
				// failure.
				return default(ulong);
			}
		}

		/// <summary>
		/// Resolves thiz as a BelsadexUrlTemplateRasterOverlay and calls AddToTileset with no
		/// arguments. Anything that call throws is reported through reinteropException instead of
		/// propagating.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfgType))]
		private unsafe static void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				((BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).AddToTileset();
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// Casts the overlay to Component and asks Unity for a BelsadexPrimitiveFeatures on the
		/// same GameObject. Unity yields null when there is none, and that result is what gets
		/// passed to CreateHandle.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
		private unsafe static System.IntPtr BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)(((BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))))).GetComponent<BelsadexForUnity.BelsadexPrimitiveFeatures>());
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
				// IntPtr.Zero is returned on failure; detect failure from reinteropException, not
				// from the pointer.
				return default(System.IntPtr);
			}
		}

		/// <summary>
		/// Casts to UnityEngine.Object and returns its instance ID, an int that Unity keeps fixed
		/// for that object while it exists.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
		private unsafe static int BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ((UnityEngine.Object)(((BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))))).GetInstanceID();
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
				// 0 is returned on failure and must be told apart from a real ID through
				// reinteropException.
				return default(int);
			}
		}

		/// <summary>
		/// Both handles are cast to UnityEngine.Object first, so Unity's overloaded == is used, and
		/// it treats a destroyed object as equal to null. The byte result is 1 for equal and 0
		/// otherwise.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
		private unsafe static byte BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException)
		{
			try
			{
				// A handle to something that is not a UnityEngine.Object makes the cast throw, so
				// the comparison never falls back to plain reference equality on arbitrary
				// objects.
				return (UnityEngine.Object)(ObjectHandleUtility.GetObjectFromHandle(x)) == (UnityEngine.Object)(ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
				// A failure returns 0, which also means "not equal", so the exception slot decides
				// which it is.
				return default(byte);
			}
		}

		/// <summary>
		/// Uses Unity's != on the same casts, so for any pair it returns the opposite byte of the
		/// equality callback.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
		private unsafe static byte BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException)
		{
			try
			{
				return (UnityEngine.Object)(ObjectHandleUtility.GetObjectFromHandle(x)) != (UnityEngine.Object)(ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
				// A failure returns 0, which here reads as "equal", so reinteropException must be
				// checked.
				return default(byte);
			}
		}

		/// <summary>
		/// Counterpart of the AddToTileset callback; it calls RemoveFromTileset on the resolved
		/// overlay and returns nothing.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfgType))]
		private unsafe static void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				((BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).RemoveFromTileset();
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
			}
		}

		/// <summary>
		/// routine is resolved from its handle and cast to IEnumerator, then started on this
		/// overlay. Unity stops such a coroutine when the overlay is destroyed or its GameObject is
		/// deactivated. The returned Coroutine is wrapped in a new handle.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType))]
		private unsafe static System.IntPtr BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTw(System.IntPtr thiz, System.IntPtr routine, System.IntPtr* reinteropException)
		{
			try
			{
				return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).StartCoroutine((System.Collections.IEnumerator)ObjectHandleUtility.GetObjectFromHandle(routine)));
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
				// IntPtr.Zero is returned when resolving, casting or starting the coroutine
				// throws.
				return default(System.IntPtr);
			}
		}

		/// <summary>
		/// Reads enabled through the UnityEngine.Behaviour cast and converts it to 1 or 0. This is
		/// the component's own flag, not whether its GameObject is active.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_enabledType))]
		private unsafe static byte BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_enabled(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ((UnityEngine.Behaviour)(((BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))))).enabled ? (byte)1 : (byte)0;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
				// 0 means "disabled" as well as "failed"; only reinteropException distinguishes
				// the two.
				return default(byte);
			}
		}

		/// <summary>
		/// Returns a new handle to the GameObject this overlay is attached to, reached through the
		/// Component cast.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_gameObjectType))]
		private unsafe static System.IntPtr BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_gameObject(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)(((BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))))).gameObject);
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
				return default(System.IntPtr);
			}
		}

		/// <summary>
		/// HideFlags is an enum and is returned by value with no conversion. On failure the default
		/// is the value with no flags set.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_hideFlagsType))]
		private unsafe static UnityEngine.HideFlags BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_hideFlags(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ((UnityEngine.Object)(((BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))))).hideFlags;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
				return default(UnityEngine.HideFlags);
			}
		}

		/// <summary>
		/// materialKey is not returned by value: it goes through CreateHandle, so the native side
		/// receives a handle.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_materialKeyType))]
		private unsafe static System.IntPtr BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_materialKey(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).materialKey);
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
				return default(System.IntPtr);
			}
		}

		/// <summary>
		/// maximumLevel is returned as a plain int; a 0 result needs the exception slot to confirm
		/// it is real.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_maximumLevelType))]
		private unsafe static int BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_maximumLevel(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ((BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).maximumLevel;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
				return default(int);
			}
		}

		/// <summary>
		/// The float passes through unchanged; on failure 0.0f is returned.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_maximumScreenSpaceErrorType))]
		private unsafe static float BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_maximumScreenSpaceError(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ((BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).maximumScreenSpaceError;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
				return default(float);
			}
		}

		/// <summary>
		/// Reads maximumSimultaneousTileLoads as an int; 0 on failure.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_maximumSimultaneousTileLoadsType))]
		private unsafe static int BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_maximumSimultaneousTileLoads(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ((BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).maximumSimultaneousTileLoads;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
				return default(int);
			}
		}

		/// <summary>
		/// This getter reads from a BelsadexUrlTemplateRasterOverlay, while the maximumTextureSize
		/// setter above writes to a BelsadexTileMapServiceRasterOverlay. Each handle must resolve
		/// to an object the target class's cast accepts.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_maximumTextureSizeType))]
		private unsafe static int BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_maximumTextureSize(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ((BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).maximumTextureSize;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
				return default(int);
			}
		}

		/// <summary>
		/// The minimumLevel getter also casts to BelsadexUrlTemplateRasterOverlay, unlike the
		/// minimumLevel setter callback, which casts to the tile map service overlay.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_minimumLevelType))]
		private unsafe static int BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_minimumLevel(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ((BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).minimumLevel;
			}
			catch (Exception ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(ex);
				// As with every getter here, the default 0 on failure matches a valid level, so
				// check reinteropException.
				return default(int);
			}
		}
	}
}
