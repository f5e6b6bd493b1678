/*
 * Static callbacks that let unmanaged code read and write properties, and call methods, on managed
 * Unity objects it holds only as opaque handles. Each callback turns its handle arguments back
 * into objects with ObjectHandleUtility.GetObjectFromHandle, casts them to the expected type, and
 * performs a single member access. Reference-type results go back through
 * ObjectHandleUtility.CreateHandle, while int, float, long, enum and matrix values cross as they
 * are and bool crosses as a byte. On any exception the exception itself is wrapped in a handle,
 * written through the reinteropException pointer, and a default value is returned. That pointer is
 * written only on failure, so success is told by the exception slot rather than by the return
 * value.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Unity.Mathematics;
using BelsadexForUnity;

namespace Reinterop
{
	internal partial class ReinteropInitializer
	{
		/// <summary>
		/// The attribute names the delegate type this method must match so that ahead-of-time
		/// compilation can expose it to unmanaged code, so the parameter list has to keep matching
		/// that delegate. The enum value arrives by value, not as a handle.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_mapStyleType))]
		unsafe static void BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_mapStyle(System.IntPtr thiz, BelsadexForUnity.BingMapsStyle value, System.IntPtr* reinteropException)
		{
			// If thiz does not wrap a BelsadexBingMapsRasterOverlay, the cast throws and the catch
			// turns that exception into a handle, leaving mapStyle unchanged. On success the
			// exception slot is not touched at all.
			try
			{
				((BelsadexForUnity.BelsadexBingMapsRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).mapStyle = value;
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
			}
			

		}

		/// <summary>
		/// The string arrives as a handle, not as raw characters, and is resolved and cast to
		/// string before the assignment.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_materialKeyType))]
		unsafe static void BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_materialKey(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
		{
			// The assignment target is evaluated before the right-hand side. So if thiz fails to
			// resolve or cast, the value handle is never looked up and that first exception is the
			// one reported.
			try
			{
				((BelsadexForUnity.BelsadexBingMapsRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).materialKey = (string)ObjectHandleUtility.GetObjectFromHandle(value);
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
			}
			

		}

		/// <summary>
		/// The float is passed straight through with no range check here, so a value such as -1
		/// reaches the property setter unchanged.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_maximumScreenSpaceErrorType))]
		unsafe static void BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_maximumScreenSpaceError(System.IntPtr thiz, float value, System.IntPtr* reinteropException)
		{
			try
			{
				((BelsadexForUnity.BelsadexBingMapsRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumScreenSpaceError = value;
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
			}
			

		}

		/// <summary>
		/// The int arrives by value and is assigned as is. Any limit on simultaneous loads is up to
		/// the property itself.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_maximumSimultaneousTileLoadsType))]
		unsafe static void BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_maximumSimultaneousTileLoads(System.IntPtr thiz, int value, System.IntPtr* reinteropException)
		{
			try
			{
				((BelsadexForUnity.BelsadexBingMapsRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumSimultaneousTileLoads = value;
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
			}
			

		}

		/// <summary>
		/// The texture size is an int passed by value. Nothing here clamps it or checks it against
		/// a power of two.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_maximumTextureSizeType))]
		unsafe static void BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_maximumTextureSize(System.IntPtr thiz, int value, System.IntPtr* reinteropException)
		{
			try
			{
				((BelsadexForUnity.BelsadexBingMapsRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumTextureSize = value;
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
			}
			

		}

		/// <summary>
		/// The name property is inherited from UnityEngine.Object, so the target goes through two
		/// casts.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_nameType))]
		unsafe static void BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_name(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
		{
			// The cast to the overlay type checks that the handle really is an overlay. The upcast
			// to UnityEngine.Object then reaches name.
			try
			{
				((UnityEngine.Object)(BelsadexForUnity.BelsadexBingMapsRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (string)ObjectHandleUtility.GetObjectFromHandle(value);
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
			}
			

		}

		/// <summary>
		/// bool crosses the boundary as a single byte, because bool has no fixed unmanaged layout.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_showCreditsOnScreenType))]
		unsafe static void BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_showCreditsOnScreen(System.IntPtr thiz, System.Byte value, System.IntPtr* reinteropException)
		{
			// Any nonzero byte means true. For example 1 and 255 both set showCreditsOnScreen to
			// true, and only 0 sets it to false.
			try
			{
				((BelsadexForUnity.BelsadexBingMapsRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).showCreditsOnScreen = value != 0;
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
			}
			

		}

		/// <summary>
		/// The cache size is a 64-bit long, so values above 2147483647 bytes arrive intact. For
		/// example, 4294967296 for 4 GiB is not truncated.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_subTileCacheBytesType))]
		unsafe static void BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_subTileCacheBytes(System.IntPtr thiz, long value, System.IntPtr* reinteropException)
		{
			try
			{
				((BelsadexForUnity.BelsadexBingMapsRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).subTileCacheBytes = value;
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
			}
			

		}

		/// <summary>
		/// The target is upcast to Component to call the generic GetComponent with
		/// BelsadexPrimitiveFeatures as the type argument.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCameraManager_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
		unsafe static System.IntPtr BelsadexForUnity_BelsadexCameraManager_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				// GetComponent returns null when the game object has no BelsadexPrimitiveFeatures.
				// Callers must handle the handle that wraps that result.
				return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)(BelsadexForUnity.BelsadexCameraManager)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetComponent<global::BelsadexForUnity.BelsadexPrimitiveFeatures>());
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				// On failure IntPtr.Zero is returned, so the caller must check the exception slot
				// before using the handle.
				return default(System.IntPtr);
			}
			

		}

		/// <summary>
		/// The instance ID is a plain Int32 and is returned directly, with no handle.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCameraManager_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
		unsafe static System.Int32 BelsadexForUnity_BelsadexCameraManager_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				var __returnValue = ((UnityEngine.Object)(BelsadexForUnity.BelsadexCameraManager)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();

				return __returnValue;
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				// A failure returns 0, so the returned value alone does not show that the call
				// failed.
				return default(System.Int32);
			}
			

		}

		/// <summary>
		/// This callback calls a static method, so there is no thiz, and the only handle argument
		/// is the GameObject.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCameraManager_CallGetOrCreate__t6GMXW_JRJi50mec2n__dAType))]
		unsafe static System.IntPtr BelsadexForUnity_BelsadexCameraManager_CallGetOrCreate__t6GMXW_JRJi50mec2n__dA(System.IntPtr gameObject, System.IntPtr* reinteropException)
		{
			try
			{
				// The GameObject handle is resolved and cast, and GetOrCreate's result is wrapped
				// in a new handle for the caller.
				return ObjectHandleUtility.CreateHandle(global::BelsadexForUnity.BelsadexCameraManager.GetOrCreate((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(gameObject)));
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				return default(System.IntPtr);
			}
			

		}

		/// <summary>
		/// Neither handle is cast to BelsadexCameraManager, so any two UnityEngine.Object handles
		/// can be compared here.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCameraManager_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
		unsafe static System.Byte BelsadexForUnity_BelsadexCameraManager_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException)
		{
			try
			{
				// Casting both sides to UnityEngine.Object makes the compiler pick Unity's
				// overloaded == instead of plain reference comparison. Under Unity's operator, a
				// destroyed object compares equal to null.
				var __returnValue = (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y);

				// true crosses as 1 and false as 0.
				return __returnValue ? (byte)1 : (byte)0;
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				// A failed comparison returns 0, which reads the same as "not equal" unless the
				// exception slot is checked.
				return default(System.Byte);
			}
			

		}

		/// <summary>
		/// This mirrors the equality callback above, using Unity's overloaded != for
		/// UnityEngine.Object.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCameraManager_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
		unsafe static System.Byte BelsadexForUnity_BelsadexCameraManager_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException)
		{
			try
			{
				var __returnValue = (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) != (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y);

				// The result is encoded the same way as in the equality callback: 1 means the
				// objects differ.
				return __returnValue ? (byte)1 : (byte)0;
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				// A failure returns 0, which looks like "equal" to a caller that ignores the
				// exception slot.
				return default(System.Byte);
			}
			

		}

		/// <summary>
		/// The routine handle must wrap a System.Collections.IEnumerator, or the cast throws before
		/// StartCoroutine runs.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCameraManager_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType))]
		unsafe static System.IntPtr BelsadexForUnity_BelsadexCameraManager_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTw(System.IntPtr thiz, System.IntPtr routine, System.IntPtr* reinteropException)
		{
			try
			{
				// The Coroutine that StartCoroutine returns is wrapped in a new handle. That
				// handle is how the caller refers to the running coroutine afterwards.
				return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexCameraManager)ObjectHandleUtility.GetObjectFromHandle(thiz)).StartCoroutine((System.Collections.IEnumerator)ObjectHandleUtility.GetObjectFromHandle(routine)));
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				return default(System.IntPtr);
			}
			

		}

		/// <summary>
		/// The object the additionalCameras property returns is wrapped in a handle. No copy is
		/// made in this callback.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCameraManager_Property_get_additionalCamerasType))]
		unsafe static System.IntPtr BelsadexForUnity_BelsadexCameraManager_Property_get_additionalCameras(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexCameraManager)ObjectHandleUtility.GetObjectFromHandle(thiz)).additionalCameras);
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				return default(System.IntPtr);
			}
			

		}

		/// <summary>
		/// enabled belongs to Behaviour, so the manager is upcast before reading it.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCameraManager_Property_get_enabledType))]
		unsafe static System.Byte BelsadexForUnity_BelsadexCameraManager_Property_get_enabled(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				var __returnValue = ((UnityEngine.Behaviour)(BelsadexForUnity.BelsadexCameraManager)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled;

				// The bool is returned as a byte: 1 for enabled, 0 for disabled.
				return __returnValue ? (byte)1 : (byte)0;
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				// A failure also returns 0, which is the same value as "disabled".
				return default(System.Byte);
			}
			

		}

		/// <summary>
		/// The owning GameObject is reached through the Component upcast and returned as a handle.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCameraManager_Property_get_gameObjectType))]
		unsafe static System.IntPtr BelsadexForUnity_BelsadexCameraManager_Property_get_gameObject(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)(BelsadexForUnity.BelsadexCameraManager)ObjectHandleUtility.GetObjectFromHandle(thiz)).gameObject);
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				return default(System.IntPtr);
			}
			

		}

		/// <summary>
		/// HideFlags is an enum, so it is returned by value rather than as a handle.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCameraManager_Property_get_hideFlagsType))]
		unsafe static UnityEngine.HideFlags BelsadexForUnity_BelsadexCameraManager_Property_get_hideFlags(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ((UnityEngine.Object)(BelsadexForUnity.BelsadexCameraManager)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				// On failure the enum's zero value is returned.
				return default(UnityEngine.HideFlags);
			}
			

		}

		/// <summary>
		/// The name string is wrapped in a handle, because strings cross only as handles in these
		/// callbacks.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCameraManager_Property_get_nameType))]
		unsafe static System.IntPtr BelsadexForUnity_BelsadexCameraManager_Property_get_name(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ObjectHandleUtility.CreateHandle(((UnityEngine.Object)(BelsadexForUnity.BelsadexCameraManager)ObjectHandleUtility.GetObjectFromHandle(thiz)).name);
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				return default(System.IntPtr);
			}
			

		}

		/// <summary>
		/// The Transform is reached through the Component upcast and returned as a handle.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCameraManager_Property_get_transformType))]
		unsafe static System.IntPtr BelsadexForUnity_BelsadexCameraManager_Property_get_transform(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)(BelsadexForUnity.BelsadexCameraManager)ObjectHandleUtility.GetObjectFromHandle(thiz)).transform);
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				return default(System.IntPtr);
			}
			

		}

		/// <summary>
		/// useMainCamera is a bool on the manager itself, so no upcast is needed before reading it.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCameraManager_Property_get_useMainCameraType))]
		unsafe static System.Byte BelsadexForUnity_BelsadexCameraManager_Property_get_useMainCamera(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				var __returnValue = ((BelsadexForUnity.BelsadexCameraManager)ObjectHandleUtility.GetObjectFromHandle(thiz)).useMainCamera;

				return __returnValue ? (byte)1 : (byte)0;
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				return default(System.Byte);
			}
			

		}

		/// <summary>
		/// This is read the same way as useMainCamera and encoded as 1 or 0.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCameraManager_Property_get_useSceneViewCameraInEditorType))]
		unsafe static System.Byte BelsadexForUnity_BelsadexCameraManager_Property_get_useSceneViewCameraInEditor(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				var __returnValue = ((BelsadexForUnity.BelsadexCameraManager)ObjectHandleUtility.GetObjectFromHandle(thiz)).useSceneViewCameraInEditor;

				return __returnValue ? (byte)1 : (byte)0;
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				return default(System.Byte);
			}
			

		}

		/// <summary>
		/// The byte is turned back into a bool with value != 0 before it is assigned.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCameraManager_Property_set_enabledType))]
		unsafe static void BelsadexForUnity_BelsadexCameraManager_Property_set_enabled(System.IntPtr thiz, System.Byte value, System.IntPtr* reinteropException)
		{
			try
			{
				((UnityEngine.Behaviour)(BelsadexForUnity.BelsadexCameraManager)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled = value != 0;
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
			}
			

		}

		/// <summary>
		/// The enum value is assigned without checks, so combined flag bits pass through as given.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCameraManager_Property_set_hideFlagsType))]
		unsafe static void BelsadexForUnity_BelsadexCameraManager_Property_set_hideFlags(System.IntPtr thiz, UnityEngine.HideFlags value, System.IntPtr* reinteropException)
		{
			try
			{
				((UnityEngine.Object)(BelsadexForUnity.BelsadexCameraManager)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
			}
			

		}

		/// <summary>
		/// The value handle must wrap a string, or the cast throws and the name is left unchanged.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCameraManager_Property_set_nameType))]
		unsafe static void BelsadexForUnity_BelsadexCameraManager_Property_set_name(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
		{
			try
			{
				((UnityEngine.Object)(BelsadexForUnity.BelsadexCameraManager)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (string)ObjectHandleUtility.GetObjectFromHandle(value);
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
			}
			

		}

		/// <summary>
		/// Any nonzero byte turns useMainCamera on.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCameraManager_Property_set_useMainCameraType))]
		unsafe static void BelsadexForUnity_BelsadexCameraManager_Property_set_useMainCamera(System.IntPtr thiz, System.Byte value, System.IntPtr* reinteropException)
		{
			try
			{
				((BelsadexForUnity.BelsadexCameraManager)ObjectHandleUtility.GetObjectFromHandle(thiz)).useMainCamera = value != 0;
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
			}
			

		}

		/// <summary>
		/// This uses the same byte-to-bool rule: only 0 means false.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCameraManager_Property_set_useSceneViewCameraInEditorType))]
		unsafe static void BelsadexForUnity_BelsadexCameraManager_Property_set_useSceneViewCameraInEditor(System.IntPtr thiz, System.Byte value, System.IntPtr* reinteropException)
		{
			try
			{
				((BelsadexForUnity.BelsadexCameraManager)ObjectHandleUtility.GetObjectFromHandle(thiz)).useSceneViewCameraInEditor = value != 0;
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
			}
			

		}

		/// <summary>
		/// The matrix arrives as a pointer, which must point to a valid Matrix4x4 for the duration
		/// of the call.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCartographicPolygon_CallGetCartographicPoints_3PzhCLUvxkK__aqlAOgTXoAType))]
		unsafe static System.IntPtr BelsadexForUnity_BelsadexCartographicPolygon_CallGetCartographicPoints_3PzhCLUvxkK__aqlAOgTXoA(System.IntPtr thiz, UnityEngine.Matrix4x4* worldToTileset, System.IntPtr* reinteropException)
		{
			try
			{
				// Dereferencing *worldToTileset copies the struct, so GetCartographicPoints
				// receives its own value and cannot write back through the pointer. The returned
				// points are wrapped in a handle.
				return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexCartographicPolygon)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetCartographicPoints((*worldToTileset)));
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				return default(System.IntPtr);
			}
			

		}

		/// <summary>
		/// This looks up BelsadexPrimitiveFeatures on the polygon's GameObject, just as the
		/// camera-manager version does.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCartographicPolygon_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
		unsafe static System.IntPtr BelsadexForUnity_BelsadexCartographicPolygon_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)(BelsadexForUnity.BelsadexCartographicPolygon)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetComponent<global::BelsadexForUnity.BelsadexPrimitiveFeatures>());
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				// IntPtr.Zero on failure. The exception slot tells this apart from a real result.
				return default(System.IntPtr);
			}
			

		}

		/// <summary>
		/// The polygon's instance ID is returned directly as an Int32.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCartographicPolygon_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
		unsafe static System.Int32 BelsadexForUnity_BelsadexCartographicPolygon_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				var __returnValue = ((UnityEngine.Object)(BelsadexForUnity.BelsadexCartographicPolygon)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();

				return __returnValue;
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				// A failure returns 0, and only the exception slot marks it as a failure.
				return default(System.Int32);
			}
			

		}

		/// <summary>
		/// Both sides are compared as UnityEngine.Object so that Unity's == is used.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCartographicPolygon_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
		unsafe static System.Byte BelsadexForUnity_BelsadexCartographicPolygon_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException)
		{
			try
			{
				var __returnValue = (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y);

				// Encodes true as 1 and false as 0.
				return __returnValue ? (byte)1 : (byte)0;
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				// A failure returns 0, which reads as "not equal" unless the exception slot is
				// checked.
				return default(System.Byte);
			}
			

		}

		/// <summary>
		/// This uses Unity's != for UnityEngine.Object, the inverse of the callback above.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCartographicPolygon_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
		unsafe static System.Byte BelsadexForUnity_BelsadexCartographicPolygon_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException)
		{
			try
			{
				var __returnValue = (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) != (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y);

				return __returnValue ? (byte)1 : (byte)0;
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				// A failure returns 0, which reads as "equal" unless the exception slot is
				// checked.
				return default(System.Byte);
			}
			

		}

		/// <summary>
		/// The routine must resolve to an IEnumerator. The Coroutine that is started comes back as
		/// a handle.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCartographicPolygon_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType))]
		unsafe static System.IntPtr BelsadexForUnity_BelsadexCartographicPolygon_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTw(System.IntPtr thiz, System.IntPtr routine, System.IntPtr* reinteropException)
		{
			try
			{
				return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexCartographicPolygon)ObjectHandleUtility.GetObjectFromHandle(thiz)).StartCoroutine((System.Collections.IEnumerator)ObjectHandleUtility.GetObjectFromHandle(routine)));
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				return default(System.IntPtr);
			}
			

		}

		/// <summary>
		/// The polygon is upcast to Behaviour to read enabled.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCartographicPolygon_Property_get_enabledType))]
		unsafe static System.Byte BelsadexForUnity_BelsadexCartographicPolygon_Property_get_enabled(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				var __returnValue = ((UnityEngine.Behaviour)(BelsadexForUnity.BelsadexCartographicPolygon)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled;

				return __returnValue ? (byte)1 : (byte)0;
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				return default(System.Byte);
			}
			

		}

		/// <summary>
		/// The polygon's GameObject is returned as a handle.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCartographicPolygon_Property_get_gameObjectType))]
		unsafe static System.IntPtr BelsadexForUnity_BelsadexCartographicPolygon_Property_get_gameObject(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)(BelsadexForUnity.BelsadexCartographicPolygon)ObjectHandleUtility.GetObjectFromHandle(thiz)).gameObject);
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				return default(System.IntPtr);
			}
			

		}

		/// <summary>
		/// The enum is returned by value, and its zero value is returned on failure.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCartographicPolygon_Property_get_hideFlagsType))]
		unsafe static UnityEngine.HideFlags BelsadexForUnity_BelsadexCartographicPolygon_Property_get_hideFlags(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ((UnityEngine.Object)(BelsadexForUnity.BelsadexCartographicPolygon)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				return default(UnityEngine.HideFlags);
			}
			

		}

		/// <summary>
		/// The name is returned as a string handle.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCartographicPolygon_Property_get_nameType))]
		unsafe static System.IntPtr BelsadexForUnity_BelsadexCartographicPolygon_Property_get_name(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ObjectHandleUtility.CreateHandle(((UnityEngine.Object)(BelsadexForUnity.BelsadexCartographicPolygon)ObjectHandleUtility.GetObjectFromHandle(thiz)).name);
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				return default(System.IntPtr);
			}
			

		}

		/// <summary>
		/// The Transform is returned as a handle.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCartographicPolygon_Property_get_transformType))]
		unsafe static System.IntPtr BelsadexForUnity_BelsadexCartographicPolygon_Property_get_transform(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)(BelsadexForUnity.BelsadexCartographicPolygon)ObjectHandleUtility.GetObjectFromHandle(thiz)).transform);
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				return default(System.IntPtr);
			}
			

		}

		/// <summary>
		/// A nonzero byte enables the polygon and 0 disables it.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCartographicPolygon_Property_set_enabledType))]
		unsafe static void BelsadexForUnity_BelsadexCartographicPolygon_Property_set_enabled(System.IntPtr thiz, System.Byte value, System.IntPtr* reinteropException)
		{
			try
			{
				((UnityEngine.Behaviour)(BelsadexForUnity.BelsadexCartographicPolygon)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled = value != 0;
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
			}
			

		}

		/// <summary>
		/// The flags are assigned as given, including combined bits.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCartographicPolygon_Property_set_hideFlagsType))]
		unsafe static void BelsadexForUnity_BelsadexCartographicPolygon_Property_set_hideFlags(System.IntPtr thiz, UnityEngine.HideFlags value, System.IntPtr* reinteropException)
		{
			try
			{
				((UnityEngine.Object)(BelsadexForUnity.BelsadexCartographicPolygon)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
			}
			

		}

		/// <summary>
		/// The value handle must wrap a string, or nothing is assigned.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCartographicPolygon_Property_set_nameType))]
		unsafe static void BelsadexForUnity_BelsadexCartographicPolygon_Property_set_name(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
		{
			try
			{
				((UnityEngine.Object)(BelsadexForUnity.BelsadexCartographicPolygon)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (string)ObjectHandleUtility.GetObjectFromHandle(value);
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
			}
			

		}

		/// <summary>
		/// The parameterless constructor takes only the exception pointer. The new credit is
		/// returned as a handle.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCredit_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
		unsafe static System.IntPtr BelsadexForUnity_BelsadexCredit_Construct_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr* reinteropException)
		{
			try
			{
				return ObjectHandleUtility.CreateHandle(new global::BelsadexForUnity.BelsadexCredit());
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				// If construction throws, IntPtr.Zero comes back and the exception is in the slot.
				return default(System.IntPtr);
			}
			

		}

		/// <summary>
		/// This overload builds a credit from an existing list of components.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCredit_Construct_qXRB_eg5WNz__5KHXUesADwType))]
		unsafe static System.IntPtr BelsadexForUnity_BelsadexCredit_Construct_qXRB_eg5WNz__5KHXUesADw(System.IntPtr components, System.IntPtr* reinteropException)
		{
			try
			{
				// The components handle must wrap a List<BelsadexCreditComponent>. Any other type
				// makes the cast throw, and no credit is created.
				return ObjectHandleUtility.CreateHandle(new global::BelsadexForUnity.BelsadexCredit((System.Collections.Generic.List<BelsadexForUnity.BelsadexCreditComponent>)ObjectHandleUtility.GetObjectFromHandle(components)));
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				return default(System.IntPtr);
			}
			

		}

		/// <summary>
		/// The components member is wrapped in a handle. This callback does not copy the list.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCredit_Property_get_componentsType))]
		unsafe static System.IntPtr BelsadexForUnity_BelsadexCredit_Property_get_components(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			try
			{
				return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexCredit)ObjectHandleUtility.GetObjectFromHandle(thiz)).components);
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				return default(System.IntPtr);
			}
			

		}

		/// <summary>
		/// text and link arrive as string handles, while imageId arrives as a plain Int32.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCreditComponent_Construct_hnJK39H7_p9CsaJF5ySJ5QType))]
		unsafe static System.IntPtr BelsadexForUnity_BelsadexCreditComponent_Construct_hnJK39H7_p9CsaJF5ySJ5Q(System.IntPtr text, System.IntPtr link, System.Int32 imageId, System.IntPtr* reinteropException)
		{
			try
			{
				// Arguments are evaluated left to right, so a bad text handle throws before link
				// is resolved.
				return ObjectHandleUtility.CreateHandle(new global::BelsadexForUnity.BelsadexCreditComponent((string)ObjectHandleUtility.GetObjectFromHandle(text), (string)ObjectHandleUtility.GetObjectFromHandle(link), imageId));
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
				return default(System.IntPtr);
			}
			

		}

		/// <summary>
		/// This callback returns nothing, so a failure shows up only as an exception handle in the
		/// slot.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCreditSystem_CallBroadcastCreditsUpdate_1B2M2Y8AsgTpgAmY7PhCfgType))]
		unsafe static void BelsadexForUnity_BelsadexCreditSystem_CallBroadcastCreditsUpdate_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, System.IntPtr* reinteropException)
		{
			// BroadcastCreditsUpdate runs on the credit system that thiz resolves to, and any
			// exception it raises is caught here.
			try
			{
				((BelsadexForUnity.BelsadexCreditSystem)ObjectHandleUtility.GetObjectFromHandle(thiz)).BroadcastCreditsUpdate();
			}
			catch (System.Exception __ex)
			{
				*reinteropException = ObjectHandleUtility.CreateHandle(__ex);
			}
			

		}
	}
}
