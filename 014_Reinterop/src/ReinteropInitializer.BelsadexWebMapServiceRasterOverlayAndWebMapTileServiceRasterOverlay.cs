/*
 * Exposes members of two Unity overlay components, BelsadexWebMapServiceRasterOverlay and
 * BelsadexWebMapTileServiceRasterOverlay, to native code as private static callbacks on the
 * partial ReinteropInitializer class. Each callback receives object handles, resolves them back to
 * managed objects through ObjectHandleUtility and casts them to the expected type. It then
 * performs one method call, property read or property write. Results go back as handles for
 * objects and strings, as 1 or 0 bytes for booleans, and as plain ints, floats, longs or enum
 * values otherwise. Every callback except the NativeImplementation getter catches any exception,
 * stores a handle to it through the reinteropException pointer and returns the type's default, so
 * native code must check that slot to tell a failure from a real zero.
 */
using AOT;
using BelsadexForUnity;
using System;
using System.Collections;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Reinterop
{
    internal partial class ReinteropInitializer
    {
		/// <summary>
		/// Bridges RemoveFromTileset on the web map service overlay. The attribute names the
		/// delegate type that native code uses to call this static method through a function
		/// pointer, which ahead-of-time compiled Unity builds need for reverse calls.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfgType))]
		private static unsafe void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz,  System.IntPtr* reinteropException)
		{
			// The try covers the handle lookup and the cast as well as the call. A handle to an
			// object of another type (InvalidCastException) or to null (NullReferenceException on
			// the call) is reported through the exception slot instead of propagating into the
			// native caller.
			try
			{
				((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).RemoveFromTileset();
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
		}


		/// <summary>
		/// Bridges MonoBehaviour.StartCoroutine. Two handles come in: thiz must resolve to the
		/// overlay and routine to an IEnumerator. The Coroutine that Unity returns goes back to
		/// native code as a handle.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType))]
		private static unsafe System.IntPtr BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTw(System.IntPtr thiz,  System.IntPtr routine,  System.IntPtr* reinteropException)
		{
			try
			{
				// C# evaluates the receiver before the argument, so thiz is resolved and cast
				// first, then routine. If routine is not an IEnumerator, the cast throws before
				// any coroutine starts.
				return global::Reinterop.ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).StartCoroutine((System.Collections.IEnumerator)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(routine)));
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
			// Reached only after the catch ran. IntPtr.Zero carries no meaning by itself; native
			// code must read the exception slot to know the call failed.
			return default;
		}


		/// <summary>
		/// Reads baseUrl. The string crosses the boundary as an object handle from CreateHandle,
		/// not as character data.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_baseUrlType))]
		private static unsafe System.IntPtr BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_baseUrl(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				// No null check is made here, so whatever baseUrl holds is passed to CreateHandle
				// as is.
				return global::Reinterop.ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).baseUrl);
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
			return default;
		}


		/// <summary>
		/// Reads enabled. A byte gives the flag one fixed size on both sides: true becomes 1 and
		/// false becomes 0.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_enabledType))]
		private static unsafe byte BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_enabled(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				// The explicit upcast to Behaviour binds the inherited enabled property, even if
				// the overlay class declared a member of the same name.
				return ((global::UnityEngine.Behaviour)((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))).enabled ? (byte)1 : (byte)0;
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
			// A failed read returns 0, which native code would take as false unless it checks the
			// exception slot.
			return default;
		}


		/// <summary>
		/// Reads the GameObject that this component is attached to, through Component.gameObject,
		/// and returns it as a handle.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_gameObjectType))]
		private static unsafe System.IntPtr BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_gameObject(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return global::Reinterop.ObjectHandleUtility.CreateHandle(((global::UnityEngine.Component)((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))).gameObject);
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
			return default;
		}


		/// <summary>
		/// Reads hideFlags. The enum crosses as its underlying integer value, so the native
		/// declaration must use the same values.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_hideFlagsType))]
		private static unsafe UnityEngine.HideFlags BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_hideFlags(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ((global::UnityEngine.Object)((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))).hideFlags;
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
			// The failure value is the enum's zero, which cannot be told apart from a real zero
			// flags value without the exception slot.
			return default;
		}


		/// <summary>
		/// Reads layers and hands the string back as a handle, like baseUrl.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_layersType))]
		private static unsafe System.IntPtr BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_layers(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return global::Reinterop.ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).layers);
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
			return default;
		}


		/// <summary>
		/// Reads materialKey and returns it as a handle.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_materialKeyType))]
		private static unsafe System.IntPtr BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_materialKey(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return global::Reinterop.ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).materialKey);
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
			return default;
		}


		/// <summary>
		/// Reads maximumLevel as a plain int. A level of 0 and a failed call both return 0; only
		/// the exception slot separates them.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_maximumLevelType))]
		private static unsafe int BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_maximumLevel(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumLevel;
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
			return default;
		}


		/// <summary>
		/// Reads maximumScreenSpaceError as a float. On failure it returns 0.0f.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_maximumScreenSpaceErrorType))]
		private static unsafe float BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_maximumScreenSpaceError(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumScreenSpaceError;
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
			return default;
		}


		/// <summary>
		/// Reads maximumSimultaneousTileLoads as an int, with the same try, catch and default
		/// pattern.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_maximumSimultaneousTileLoadsType))]
		private static unsafe int BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_maximumSimultaneousTileLoads(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumSimultaneousTileLoads;
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
			return default;
		}


		/// <summary>
		/// Reads maximumTextureSize as an int.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_maximumTextureSizeType))]
		private static unsafe int BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_maximumTextureSize(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumTextureSize;
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
			return default;
		}


		/// <summary>
		/// Reads minimumLevel as an int. Nothing in this layer compares it with maximumLevel.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_minimumLevelType))]
		private static unsafe int BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_minimumLevel(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).minimumLevel;
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
			return default;
		}


		/// <summary>
		/// Reads name through UnityEngine.Object.name and returns the string as a handle.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_nameType))]
		private static unsafe System.IntPtr BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_name(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return global::Reinterop.ObjectHandleUtility.CreateHandle(((global::UnityEngine.Object)((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))).name);
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
			return default;
		}


		/// <summary>
		/// Returns the raw pointer inside the overlay's NativeImplementation. Unlike the other
		/// callbacks it has no exception slot and no try/catch.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_NativeImplementationType))]
		private static System.IntPtr BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_NativeImplementation(System.IntPtr thiz)
		{
			// The handle is resolved and cast once and kept in a local, so the null test and the
			// member access use the same object.
			global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay
				_reinterop_cs = (global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz);
			// The static type derives from Behaviour (the enabled getter's upcast shows this), so
			// this uses UnityEngine.Object's overloaded ==. That operator also treats a destroyed
			// component as null.
			if ((_reinterop_cs == null))
			{
				// For a null or destroyed object the caller gets IntPtr.Zero instead of an
				// exception.
				return default;
			}
			else
			{
				// DangerousGetHandle returns the wrapped pointer without raising the SafeHandle's
				// reference count. The pointer stays usable only while NativeImplementation is
				// alive and not disposed.
				return _reinterop_cs.NativeImplementation.DangerousGetHandle();
			}
		}


		/// <summary>
		/// Reads showCreditsOnScreen as 1 or 0.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_showCreditsOnScreenType))]
		private static unsafe byte BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_showCreditsOnScreen(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).showCreditsOnScreen ? (byte)1 : (byte)0;
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
			return default;
		}


		/// <summary>
		/// Reads subTileCacheBytes as a long. The 64-bit type lets sizes above 2,147,483,647 bytes
		/// cross intact; for example, 4 GB is 4,294,967,296.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_subTileCacheBytesType))]
		private static unsafe long BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_subTileCacheBytes(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).subTileCacheBytes;
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
			return default;
		}


		/// <summary>
		/// Reads tileHeight as an int.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_tileHeightType))]
		private static unsafe int BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_tileHeight(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).tileHeight;
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
			return default;
		}


		/// <summary>
		/// Reads tileWidth as an int.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_tileWidthType))]
		private static unsafe int BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_tileWidth(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).tileWidth;
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
			return default;
		}


		/// <summary>
		/// Returns the component's Transform, read through Component.transform, as a handle.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_transformType))]
		private static unsafe System.IntPtr BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_transform(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return global::Reinterop.ObjectHandleUtility.CreateHandle(((global::UnityEngine.Component)((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))).transform);
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
			return default;
		}


		/// <summary>
		/// Writes baseUrl. The value handle must resolve to a string. Any other type makes the cast
		/// throw before the assignment, so the property keeps its old value.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_baseUrlType))]
		private static unsafe void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_baseUrl(System.IntPtr thiz,  System.IntPtr value,  System.IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).baseUrl = (string)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(value);
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
		}


		/// <summary>
		/// Writes enabled. Any nonzero byte counts as true, so 1, 2 and 255 all enable the
		/// component; only 0 disables it.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_enabledType))]
		private static unsafe void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_enabled(System.IntPtr thiz,  byte value,  System.IntPtr* reinteropException)
		{
			try
			{
				((global::UnityEngine.Behaviour)((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))).enabled = (value != (byte)0);
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
		}


		/// <summary>
		/// Writes hideFlags. The native integer is taken directly as the enum, with no check that
		/// it matches a defined flag.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_hideFlagsType))]
		private static unsafe void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_hideFlags(System.IntPtr thiz,  UnityEngine.HideFlags value,  System.IntPtr* reinteropException)
		{
			try
			{
				((global::UnityEngine.Object)((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))).hideFlags = value;
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
		}


		/// <summary>
		/// Writes layers. The value handle is resolved and cast to string like the other string
		/// setters.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_layersType))]
		private static unsafe void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_layers(System.IntPtr thiz,  System.IntPtr value,  System.IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).layers = (string)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(value);
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
		}


		/// <summary>
		/// Writes materialKey from a string handle.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_materialKeyType))]
		private static unsafe void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_materialKey(System.IntPtr thiz,  System.IntPtr value,  System.IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).materialKey = (string)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(value);
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
		}


		/// <summary>
		/// Writes maximumLevel. The int is passed straight through, with no range check in this
		/// layer.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_maximumLevelType))]
		private static unsafe void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_maximumLevel(System.IntPtr thiz,  int value,  System.IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumLevel = value;
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
		}


		/// <summary>
		/// Writes maximumScreenSpaceError as a float, unchanged.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_maximumScreenSpaceErrorType))]
		private static unsafe void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_maximumScreenSpaceError(System.IntPtr thiz,  float value,  System.IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumScreenSpaceError = value;
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
		}


		/// <summary>
		/// Writes maximumSimultaneousTileLoads. Zero or negative values are not rejected here.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_maximumSimultaneousTileLoadsType))]
		private static unsafe void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_maximumSimultaneousTileLoads(System.IntPtr thiz,  int value,  System.IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumSimultaneousTileLoads = value;
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
		}


		/// <summary>
		/// Writes maximumTextureSize, unchanged.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_maximumTextureSizeType))]
		private static unsafe void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_maximumTextureSize(System.IntPtr thiz,  int value,  System.IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumTextureSize = value;
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
		}


		/// <summary>
		/// Writes minimumLevel. This layer does not stop a value above maximumLevel; for example,
		/// 20 against a maximum of 10 is passed on as is.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_minimumLevelType))]
		private static unsafe void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_minimumLevel(System.IntPtr thiz,  int value,  System.IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).minimumLevel = value;
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
		}


		/// <summary>
		/// Writes name through UnityEngine.Object.name, from a string handle.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_nameType))]
		private static unsafe void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_name(System.IntPtr thiz,  System.IntPtr value,  System.IntPtr* reinteropException)
		{
			try
			{
				((global::UnityEngine.Object)((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))).name = (string)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(value);
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
		}


		/// <summary>
		/// Writes showCreditsOnScreen, with the same nonzero-means-true rule as the enabled setter.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_showCreditsOnScreenType))]
		private static unsafe void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_showCreditsOnScreen(System.IntPtr thiz,  byte value,  System.IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).showCreditsOnScreen = (value != (byte)0);
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
		}


		/// <summary>
		/// Writes subTileCacheBytes as a 64-bit value, unchanged.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_subTileCacheBytesType))]
		private static unsafe void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_subTileCacheBytes(System.IntPtr thiz,  long value,  System.IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).subTileCacheBytes = value;
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
		}


		/// <summary>
		/// Writes tileHeight, unchanged.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_tileHeightType))]
		private static unsafe void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_tileHeight(System.IntPtr thiz,  int value,  System.IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).tileHeight = value;
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
		}


		/// <summary>
		/// Writes tileWidth, unchanged.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_tileWidthType))]
		private static unsafe void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_tileWidth(System.IntPtr thiz,  int value,  System.IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexWebMapServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).tileWidth = value;
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
		}


		/// <summary>
		/// From here the callbacks target the web map tile service overlay. This one calls
		/// AddToTileset and returns nothing; failures reach native code only through the exception
		/// slot.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfgType))]
		private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz,  System.IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).AddToTileset();
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
		}


		/// <summary>
		/// Calls the generic GetComponent on the GameObject that holds the overlay, looking for
		/// BelsadexPrimitiveFeatures, and returns the result as a handle.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
		private static unsafe System.IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(System.IntPtr thiz,  System.IntPtr* reinteropException)
		{
			try
			{
				// Unity's GetComponent gives null when the GameObject has no
				// BelsadexPrimitiveFeatures. Native code must allow for an empty result even when no
				// exception is set.
				return global::Reinterop.ObjectHandleUtility.CreateHandle(((global::UnityEngine.Component)((global::BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))).GetComponent<global::BelsadexForUnity.BelsadexPrimitiveFeatures>());
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
			return default;
		}



		/// <summary>
		/// Returns UnityEngine.Object.GetInstanceID as a plain int, so no handle is created for the
		/// result.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
		private static unsafe int BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz,  System.IntPtr* reinteropException)
		{
			try
			{
				// The upcast to UnityEngine.Object binds the base GetInstanceID. On failure the
				// method returns 0.
				return ((global::UnityEngine.Object)((global::BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))).GetInstanceID();
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
			return default;
		}

		/// <summary>
		/// Bridges the == operator. As a static operator it takes two operand handles, x and y,
		/// instead of thiz.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
		private static unsafe byte BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(System.IntPtr x,  System.IntPtr y,  System.IntPtr* reinteropException)
		{
			try
			{
				// Casting both operands to UnityEngine.Object makes the compiler pick Unity's
				// overloaded ==, not reference equality. So a destroyed object compares equal to
				// null. A handle to a non-Unity object makes the cast throw.
				return ((global::UnityEngine.Object)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(x) == (global::UnityEngine.Object)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
			return default;
		}


		/// <summary>
		/// Bridges the != operator, with the same operand rules as the equality callback.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
		private static unsafe byte BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(System.IntPtr x,  System.IntPtr y,  System.IntPtr* reinteropException)
		{
			try
			{
				// Gives the opposite result of the equality callback for the same pair. A failed
				// call still returns 0, the same byte as "not unequal".
				return ((global::UnityEngine.Object)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(x) != (global::UnityEngine.Object)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
			return default;
		}


		/// <summary>
		/// RemoveFromTileset for the tile service overlay, the counterpart of AddToTileset above.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfgType))]
		private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz,  System.IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).RemoveFromTileset();
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
		}


		/// <summary>
		/// StartCoroutine for the tile service overlay. The routine handle must resolve to an
		/// IEnumerator.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType))]
		private static unsafe System.IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTw(System.IntPtr thiz,  System.IntPtr routine,  System.IntPtr* reinteropException)
		{
			try
			{
				// thiz is resolved and cast before routine. The resulting Coroutine is wrapped
				// with CreateHandle.
				return global::Reinterop.ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).StartCoroutine((System.Collections.IEnumerator)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(routine)));
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
			return default;
		}


		/// <summary>
		/// Reads the tile service overlay's baseUrl and returns it as a handle.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_baseUrlType))]
		private static unsafe System.IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_baseUrl(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return global::Reinterop.ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).baseUrl);
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
			return default;
		}


		/// <summary>
		/// Reads enabled on the tile service overlay through Behaviour and returns it as 1 or 0.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_enabledType))]
		private static unsafe byte BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_enabled(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ((global::UnityEngine.Behaviour)((global::BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))).enabled ? (byte)1 : (byte)0;
			}
			catch (System.Exception ex)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(ex);
			}
			// A failed read returns 0, the same as a disabled component, so native code must check
			// the exception slot.
			return default;
		}
	}
}
