/*
 * Exposes properties and methods of two overlay components to native code through static callbacks
 * that native code invokes by pointer. Every object crosses the boundary as an IntPtr handle. Each
 * callback turns `thiz` back into the managed object with ObjectHandleUtility.GetObjectFromHandle,
 * casts it to the concrete overlay type, and then reads, writes or calls one member. Strings,
 * lists and Unity objects going out are wrapped with CreateHandle, and booleans travel as bytes.
 * Except for the NativeImplementation getter, each callback catches any exception, stores a handle
 * to it through reinteropException and returns a fixed fallback value, so the native caller has to
 * check that pointer before trusting a result.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using AOT;
using Reinterop;
using UnityEngine;


namespace Reinterop
{
	internal partial class ReinteropInitializer
	{
		/// <summary>
		/// MonoPInvokeCallback ties the method to its delegate type so that native code can call it
		/// in ahead-of-time builds. This is also why every callback here is static and receives the
		/// target object as a handle instead of being an instance method.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_enabledType))]
		private static unsafe void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_enabled(global::System.IntPtr thiz, byte value, global::System.IntPtr* reinteropException) {
			// The try also covers the handle lookup and the cast, so a handle to an object of
			// another type becomes an InvalidCastException handle in reinteropException instead of
			// escaping to the native caller. Nothing is written to that pointer on success. The
			// byte is read with value != 0, so 1 or 255 both set enabled to true, and only 0 sets
			// it to false.
			try {
				((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled = value != 0;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			}
		}

		/// <summary>
		/// HideFlags arrives as the Unity enum by value, so only the overlay itself needs a handle
		/// lookup here.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_hideFlagsType))]
		private static unsafe void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_hideFlags(global::System.IntPtr thiz, global::UnityEngine.HideFlags value, global::System.IntPtr* reinteropException) {
			try {
				((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			}
		}

		/// <summary>
		/// String arguments arrive as handles rather than as character data. The setter resolves
		/// the value handle and casts the result to string before assigning it.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_materialKeyType))]
		private static unsafe void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_materialKey(global::System.IntPtr thiz, global::System.IntPtr value, global::System.IntPtr* reinteropException) {
			// If the value handle refers to something other than a string, the cast throws before
			// the assignment runs, so materialKey keeps its old value and the exception is
			// reported through reinteropException.
			try {
				((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).materialKey = (string)ObjectHandleUtility.GetObjectFromHandle(value);
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			}
		}

		/// <summary>
		/// This callback does no range check, so a value such as -1 is assigned as is. Any limits
		/// on maximumLevel are left to the overlay's own setter code, if it has any.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_maximumLevelType))]
		private static unsafe void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_maximumLevel(global::System.IntPtr thiz, int value, global::System.IntPtr* reinteropException) {
			try {
				((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumLevel = value;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			}
		}

		/// <summary>
		/// The float parameter is passed by value as a 32-bit float, and no conversion happens
		/// before the assignment.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_maximumScreenSpaceErrorType))]
		private static unsafe void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_maximumScreenSpaceError(global::System.IntPtr thiz, float value, global::System.IntPtr* reinteropException) {
			try {
				((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumScreenSpaceError = value;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			}
		}

		/// <summary>
		/// The int parameter is a 32-bit value that is assigned unchanged. A value of 0 or less is
		/// not filtered out here.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_maximumSimultaneousTileLoadsType))]
		private static unsafe void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_maximumSimultaneousTileLoads(global::System.IntPtr thiz, int value, global::System.IntPtr* reinteropException) {
			try {
				((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumSimultaneousTileLoads = value;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			}
		}

		/// <summary>
		/// Like the other int setters, this one writes the value straight through. The value is not
		/// rounded to any particular size here.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_maximumTextureSizeType))]
		private static unsafe void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_maximumTextureSize(global::System.IntPtr thiz, int value, global::System.IntPtr* reinteropException) {
			try {
				((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumTextureSize = value;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			}
		}

		/// <summary>
		/// Works like the maximumLevel setter, but for the lower bound. This callback does not
		/// compare it with maximumLevel, so minimumLevel 10 with maximumLevel 5 is accepted here.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_minimumLevelType))]
		private static unsafe void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_minimumLevel(global::System.IntPtr thiz, int value, global::System.IntPtr* reinteropException) {
			try {
				((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).minimumLevel = value;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			}
		}

		/// <summary>
		/// The name string is not returned directly. It is wrapped in a new handle from
		/// CreateHandle, and the native side receives only that handle.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_nameType))]
		private static unsafe global::System.IntPtr BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_name(global::System.IntPtr thiz, global::System.IntPtr* reinteropException) {
			try {
				return ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).name);
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
						// On failure, default for IntPtr is IntPtr.Zero. That is the value
						// returned together with the exception handle.
						return default;
			}
		}

		/// <summary>
		/// This mirrors the name getter. The incoming handle is resolved and cast to string before
		/// it is assigned to name.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_nameType))]
		private static unsafe void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_name(global::System.IntPtr thiz, global::System.IntPtr value, global::System.IntPtr* reinteropException) {
			try {
				((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (string)ObjectHandleUtility.GetObjectFromHandle(value);
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			}
		}

		/// <summary>
		/// Unlike every other callback in this file, this one has no reinteropException parameter
		/// and no try/catch. Its delegate type must therefore match this two-parameter signature
		/// exactly.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_NativeImplementationType))]
		private static global::System.IntPtr BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_NativeImplementation(global::System.IntPtr thiz) {
			global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay returnObject = (global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz);
			// A handle that resolves to null yields IntPtr.Zero, so native code can detect a
			// missing overlay by testing for zero.
			if (returnObject == null)
			{
				return global::System.IntPtr.Zero;
			}
			// DangerousGetHandle hands out the raw pointer held by NativeImplementation. This is
			// the only callback here that returns a native pointer rather than an object handle.
			return returnObject.NativeImplementation.DangerousGetHandle();
		}

		/// <summary>
		/// Enum values cross the boundary by value as their underlying integer type, so no handle
		/// is created for the result.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_projectionType))]
		private static unsafe global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlayProjection BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_projection(global::System.IntPtr thiz, global::System.IntPtr* reinteropException) {
			try {
				return ((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).projection;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
						// On failure this getter returns WebMercator rather than the enum's
						// default value. Native code therefore sees WebMercator whenever
						// reinteropException is set, and it cannot tell that apart from a real
						// WebMercator setting without checking the pointer.
						return global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlayProjection.WebMercator;
			}
		}

		/// <summary>
		/// The projection value is assigned exactly as received. The code does not check whether
		/// the integer matches a defined enum member.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_projectionType))]
		private static unsafe void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_projection(global::System.IntPtr thiz, global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlayProjection value, global::System.IntPtr* reinteropException) {
			try {
				((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).projection = value;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			}
		}

		/// <summary>
		/// The rectangle edge getters return doubles directly, with no handle involved.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_rectangleEastType))]
		private static unsafe double BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_rectangleEast(global::System.IntPtr thiz, global::System.IntPtr* reinteropException) {
			try {
				return ((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).rectangleEast;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
						// On failure, default for double is 0.0. Zero is also a valid edge value,
						// so only reinteropException distinguishes a failure from a real zero
						// edge.
						return default;
			}
		}

		/// <summary>
		/// The rectangle setters do not compare an edge with its opposite edge. For example,
		/// rectangleEast = -10 while rectangleWest = 20 is assigned without complaint here.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_rectangleEastType))]
		private static unsafe void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_rectangleEast(global::System.IntPtr thiz, double value, global::System.IntPtr* reinteropException) {
			try {
				((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).rectangleEast = value;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			}
		}

		/// <summary>
		/// Same pattern as rectangleEast, for the north edge.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_rectangleNorthType))]
		private static unsafe double BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_rectangleNorth(global::System.IntPtr thiz, global::System.IntPtr* reinteropException) {
			try {
				return ((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).rectangleNorth;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
						return default;
			}
		}

		/// <summary>
		/// Assigns the north edge unchanged. This setter does not compare it with rectangleSouth.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_rectangleNorthType))]
		private static unsafe void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_rectangleNorth(global::System.IntPtr thiz, double value, global::System.IntPtr* reinteropException) {
			try {
				((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).rectangleNorth = value;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			}
		}

		/// <summary>
		/// Same pattern as rectangleEast, for the south edge.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_rectangleSouthType))]
		private static unsafe double BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_rectangleSouth(global::System.IntPtr thiz, global::System.IntPtr* reinteropException) {
			try {
				return ((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).rectangleSouth;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
						return default;
			}
		}

		/// <summary>
		/// Assigns the south edge unchanged.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_rectangleSouthType))]
		private static unsafe void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_rectangleSouth(global::System.IntPtr thiz, double value, global::System.IntPtr* reinteropException) {
			try {
				((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).rectangleSouth = value;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			}
		}

		/// <summary>
		/// Same pattern as rectangleEast, for the west edge.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_rectangleWestType))]
		private static unsafe double BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_rectangleWest(global::System.IntPtr thiz, global::System.IntPtr* reinteropException) {
			try {
				return ((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).rectangleWest;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
						return default;
			}
		}

		/// <summary>
		/// Assigns the west edge unchanged.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_rectangleWestType))]
		private static unsafe void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_rectangleWest(global::System.IntPtr thiz, double value, global::System.IntPtr* reinteropException) {
			try {
				((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).rectangleWest = value;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			}
		}

		/// <summary>
		/// The List&lt;HeaderEntry&gt; is returned as a handle created by CreateHandle. The native
		/// side works with that handle, not with the entries themselves.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_requestHeadersType))]
		private static unsafe global::System.IntPtr BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_requestHeaders(global::System.IntPtr thiz, global::System.IntPtr* reinteropException) {
			try {
				return ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).requestHeaders);
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
						return default;
			}
		}

		/// <summary>
		/// The value handle is cast to List&lt;HeaderEntry&gt;, so a handle to any other type
		/// throws InvalidCastException, which is reported through reinteropException. If the handle
		/// resolves to null, the cast succeeds and requestHeaders becomes null.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_requestHeadersType))]
		private static unsafe void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_requestHeaders(global::System.IntPtr thiz, global::System.IntPtr value, global::System.IntPtr* reinteropException) {
			try {
				((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).requestHeaders = (global::System.Collections.Generic.List<global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay.HeaderEntry>)ObjectHandleUtility.GetObjectFromHandle(value);
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			}
		}

		/// <summary>
		/// Returns the int directly. On failure it returns 0, which native code must tell apart
		/// from a real 0 by checking reinteropException.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_rootTilesXType))]
		private static unsafe int BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_rootTilesX(global::System.IntPtr thiz, global::System.IntPtr* reinteropException) {
			try {
				return ((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).rootTilesX;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
						return default;
			}
		}

		/// <summary>
		/// Assigns rootTilesX unchanged. A value of 0 or a negative value is not rejected here.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_rootTilesXType))]
		private static unsafe void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_rootTilesX(global::System.IntPtr thiz, int value, global::System.IntPtr* reinteropException) {
			try {
				((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).rootTilesX = value;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			}
		}

		/// <summary>
		/// Same pattern as rootTilesX, for the vertical count.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_rootTilesYType))]
		private static unsafe int BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_rootTilesY(global::System.IntPtr thiz, global::System.IntPtr* reinteropException) {
			try {
				return ((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).rootTilesY;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
						return default;
			}
		}

		/// <summary>
		/// Assigns rootTilesY unchanged, with no bounds check.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_rootTilesYType))]
		private static unsafe void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_rootTilesY(global::System.IntPtr thiz, int value, global::System.IntPtr* reinteropException) {
			try {
				((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).rootTilesY = value;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			}
		}

		/// <summary>
		/// Booleans leave as bytes: 1 for true and 0 for false. No other value is ever returned on
		/// success.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_showCreditsOnScreenType))]
		private static unsafe byte BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_showCreditsOnScreen(global::System.IntPtr thiz, global::System.IntPtr* reinteropException) {
			try {
				return ((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).showCreditsOnScreen ? (byte)1 : (byte)0;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
						// The failure value 0 is the same as false, so a failed read looks like
						// "off" unless reinteropException is checked.
						return 0;
			}
		}

		/// <summary>
		/// Any nonzero byte turns showCreditsOnScreen on, and only 0 turns it off.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_showCreditsOnScreenType))]
		private static unsafe void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_showCreditsOnScreen(global::System.IntPtr thiz, byte value, global::System.IntPtr* reinteropException) {
			try {
				((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).showCreditsOnScreen = value != 0;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			}
		}

		/// <summary>
		/// Returns 1 when specifyTilingScheme is true and 0 when it is false.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_specifyTilingSchemeType))]
		private static unsafe byte BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_specifyTilingScheme(global::System.IntPtr thiz, global::System.IntPtr* reinteropException) {
			try {
				return ((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).specifyTilingScheme ? (byte)1 : (byte)0;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
						// As with the other boolean getters, a failure returns 0, which reads the
						// same as false.
						return 0;
			}
		}

		/// <summary>
		/// A nonzero byte sets specifyTilingScheme to true, and 0 sets it to false.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_specifyTilingSchemeType))]
		private static unsafe void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_specifyTilingScheme(global::System.IntPtr thiz, byte value, global::System.IntPtr* reinteropException) {
			try {
				((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).specifyTilingScheme = value != 0;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			}
		}

		/// <summary>
		/// The value is a 64-bit long, so sizes beyond the int range pass through intact. For
		/// example, 4 GiB is 4294967296, which is above int's maximum of 2147483647.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_subTileCacheBytesType))]
		private static unsafe long BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_subTileCacheBytes(global::System.IntPtr thiz, global::System.IntPtr* reinteropException) {
			try {
				return ((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).subTileCacheBytes;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
						return default;
			}
		}

		/// <summary>
		/// Assigns the 64-bit value unchanged. Zero or negative values are not filtered here.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_subTileCacheBytesType))]
		private static unsafe void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_subTileCacheBytes(global::System.IntPtr thiz, long value, global::System.IntPtr* reinteropException) {
			try {
				((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).subTileCacheBytes = value;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			}
		}

		/// <summary>
		/// templateUrl is returned as a new handle wrapping the string, in the same way as name.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_templateUrlType))]
		private static unsafe global::System.IntPtr BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_templateUrl(global::System.IntPtr thiz, global::System.IntPtr* reinteropException) {
			try {
				return ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).templateUrl);
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
						return default;
			}
		}

		/// <summary>
		/// The string handle is resolved and cast before it is assigned. A non-string handle
		/// throws, and templateUrl keeps its previous value.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_templateUrlType))]
		private static unsafe void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_templateUrl(global::System.IntPtr thiz, global::System.IntPtr value, global::System.IntPtr* reinteropException) {
			try {
				((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).templateUrl = (string)ObjectHandleUtility.GetObjectFromHandle(value);
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			}
		}

		/// <summary>
		/// Returns tileHeight as a plain int, with 0 as the failure value.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_tileHeightType))]
		private static unsafe int BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_tileHeight(global::System.IntPtr thiz, global::System.IntPtr* reinteropException) {
			try {
				return ((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).tileHeight;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
						return default;
			}
		}

		/// <summary>
		/// Assigns tileHeight unchanged. A value of 0 is accepted here.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_tileHeightType))]
		private static unsafe void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_tileHeight(global::System.IntPtr thiz, int value, global::System.IntPtr* reinteropException) {
			try {
				((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).tileHeight = value;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			}
		}

		/// <summary>
		/// Returns tileWidth as a plain int, with 0 as the failure value.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_tileWidthType))]
		private static unsafe int BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_tileWidth(global::System.IntPtr thiz, global::System.IntPtr* reinteropException) {
			try {
				return ((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).tileWidth;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
						return default;
			}
		}

		/// <summary>
		/// Assigns tileWidth unchanged, with no range check.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_tileWidthType))]
		private static unsafe void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_tileWidth(global::System.IntPtr thiz, int value, global::System.IntPtr* reinteropException) {
			try {
				((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).tileWidth = value;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			}
		}

		/// <summary>
		/// Returns the component's Transform as a new handle, so native code can reach position and
		/// hierarchy data only through that handle.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_transformType))]
		private static unsafe global::System.IntPtr BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_transform(global::System.IntPtr thiz, global::System.IntPtr* reinteropException) {
			try {
				return ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).transform);
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
						return default;
			}
		}

		/// <summary>
		/// From here on, the callbacks target BelsadexWebMapServiceRasterOverlay instead.
		/// AddToTileset takes no arguments, so the overlay handle is the only input.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfgType))]
		private static unsafe void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfg(global::System.IntPtr thiz, global::System.IntPtr* reinteropException) {
			try {
				((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).AddToTileset();
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			}
		}

		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
		private static unsafe global::System.IntPtr BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(global::System.IntPtr thiz, global::System.IntPtr* reinteropException) {
			try {
				// GetComponent looks for the BelsadexPrimitiveFeatures component on this overlay's
				// GameObject. If no such component is present, the result is Unity's null, and it
				// is wrapped in a handle as is.
				return ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetComponent<global::BelsadexForUnity.BelsadexPrimitiveFeatures>());
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
						// If the component lookup throws, IntPtr.Zero is returned and the
						// exception handle is stored.
						return default;
			}
		}

		/// <summary>
		/// Returns Unity's integer instance ID for the overlay. The failure value is 0.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
		private static unsafe int BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(global::System.IntPtr thiz, global::System.IntPtr* reinteropException) {
			try {
				return ((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
						return default;
			}
		}

		/// <summary>
		/// Both handles are cast to UnityEngine.Object so that the comparison uses Unity's
		/// overloaded == instead of reference equality on object. That overload treats a destroyed
		/// object as equal to null. For example, x pointing at a destroyed overlay and y resolving
		/// to null gives 1.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
		private static unsafe byte BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(global::System.IntPtr x, global::System.IntPtr y, global::System.IntPtr* reinteropException) {
			try {
				// The cast is to UnityEngine.Object rather than to the overlay type, so any two
				// Unity objects can be compared. A handle to a non-Unity object throws
				// InvalidCastException and produces 0.
				return (global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
						return 0;
			}
		}

		/// <summary>
		/// This is the negation of the equality callback, with the same Unity null semantics for
		/// destroyed objects. Both operands go through the same UnityEngine.Object cast.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
		private static unsafe byte BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(global::System.IntPtr x, global::System.IntPtr y, global::System.IntPtr* reinteropException) {
			try {
				return (global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) != (global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
			} catch (global::System.Exception exception) {
				*reinteropException = ObjectHandleUtility.CreateHandle(exception);
						// The failure value 0 here means "not unequal", the same as a real result
						// of equal. A 0 can only be trusted when reinteropException was left
						// unset.
						return 0;
			}
		}
	}
}
