/*
 * Exposes members of three Unity components, BelsadexIonRasterOverlay, BelsadexIonServer and
 * BelsadexMetadata, to native code as static callbacks that receive objects as IntPtr handles.
 * Each callback turns its handle back into a managed object with
 * ObjectHandleUtility.GetObjectFromHandle, casts it to the expected type, then reads, writes or
 * calls one member. Results go back in one of three ways: booleans cross as bytes (nonzero in
 * means true, true out is 1), strings and other reference results are wrapped by
 * ObjectHandleUtility.CreateHandle, and numbers and enums pass by value. All callbacks but one
 * also take an IntPtr* slot: when the body throws, the exception is wrapped in a handle and stored
 * there, and a value-returning callback returns its type's zero value, so the native caller must
 * check the slot before trusting a result. The NativeImplementation getter has neither the slot
 * nor a try block, and it reports a null or destroyed metadata component as IntPtr.Zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AOT;

namespace Reinterop
{
    internal partial class ReinteropInitializer
    {
        /// <summary>
        /// MonoPInvokeCallback names the delegate type native code uses for this function pointer;
        /// under AOT compilation such as IL2CPP, static methods must carry it to be called back
        /// from native code. A nonzero byte becomes true, so 1, 2 and 255 all set enabled and only
        /// 0 clears it.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_enabledType))]
        unsafe private static void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_enabled(IntPtr thiz, byte value, IntPtr* reinteropException)
        {
            // The handle lookup, the cast and the assignment all run inside the try. An
            // InvalidCastException from a handle that names some other object, or anything the
            // enabled setter throws, is stored in *reinteropException instead of propagating out
            // of a method that native code called. Setters return nothing, so that slot is their
            // only failure signal.
            try
            {
                ((BelsadexForUnity.BelsadexIonRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled = value != 0;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// HideFlags arrives by value as the enum itself. C# does not check enum values, so any bit
        /// pattern the native side sends is assigned unchanged, including combinations that match
        /// no named member.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_hideFlagsType))]
        unsafe private static void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_hideFlags(IntPtr thiz, UnityEngine.HideFlags value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexIonRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// The token does not arrive as characters: value is a second handle, resolved and cast to
        /// System.String. If it resolves to null, the cast succeeds and null is assigned. If it
        /// names a non-string object, InvalidCastException is reported and the setter is never
        /// reached, so the token keeps its old value.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_ionAccessTokenType))]
        unsafe private static void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_ionAccessToken(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexIonRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).ionAccessToken = (System.String)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// The 64-bit ID crosses the boundary as System.Int64 with no conversion. The full range,
        /// including zero and negative values, reaches the overlay with no check in this callback.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_ionAssetIDType))]
        unsafe private static void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_ionAssetID(IntPtr thiz, System.Int64 value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexIonRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).ionAssetID = value;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// The server is passed as a handle and cast to BelsadexIonServer. The overlay handle is
        /// resolved first, then the value handle. If the second cast fails, the setter is never
        /// called and the overlay keeps its previous server.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_ionServerType))]
        unsafe private static void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_ionServer(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexIonRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).ionServer = (BelsadexForUnity.BelsadexIonServer)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Same string-by-handle pattern as the access token setter: only a handle that resolves to
        /// a string or to null gets past the cast.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_materialKeyType))]
        unsafe private static void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_materialKey(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexIonRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).materialKey = (System.String)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// System.Single passes the float bit for bit. NaN, infinities and negative numbers are not
        /// filtered here; they go straight to the overlay's setter.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_maximumScreenSpaceErrorType))]
        unsafe private static void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_maximumScreenSpaceError(IntPtr thiz, System.Single value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexIonRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumScreenSpaceError = value;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// The Int32 count is assigned as sent, and no range check on zero or negative counts
        /// happens in this callback.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_maximumSimultaneousTileLoadsType))]
        unsafe private static void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_maximumSimultaneousTileLoads(IntPtr thiz, System.Int32 value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexIonRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumSimultaneousTileLoads = value;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// As with the tile-load count, the texture size is an Int32 taken as sent, with no range
        /// check here.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_maximumTextureSizeType))]
        unsafe private static void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_maximumTextureSize(IntPtr thiz, System.Int32 value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexIonRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumTextureSize = value;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Sets the name inherited from UnityEngine.Object through the overlay type. The new name
        /// is a string handle, so a failed string cast leaves the old name in place.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_nameType))]
        unsafe private static void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_name(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexIonRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (System.String)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Same byte-to-bool rule as enabled: 0 sets showCreditsOnScreen false, and any other byte
        /// sets it true.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_showCreditsOnScreenType))]
        unsafe private static void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_showCreditsOnScreen(IntPtr thiz, byte value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexIonRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).showCreditsOnScreen = value != 0;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// A 64-bit byte count, passed through without conversion; its sign is not checked in this
        /// callback.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_subTileCacheBytesType))]
        unsafe private static void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_subTileCacheBytes(IntPtr thiz, System.Int64 value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexIonRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).subTileCacheBytes = value;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Returns the Unity instance ID as a plain Int32. On failure the method also returns 0, so
        /// the native side must read the exception slot rather than treat the returned number as
        /// proof of success.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonServer_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        unsafe private static System.Int32 BelsadexForUnity_BelsadexIonServer_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                // The handle is first cast to BelsadexIonServer, so a handle to any other type
                // fails here even though GetInstanceID is defined on UnityEngine.Object.
                return ((UnityEngine.Object)(BelsadexForUnity.BelsadexIonServer)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Unlike the server getters, both operands are cast only to UnityEngine.Object, so this
        /// accepts handles to any Unity object, not only servers. The comparison uses Unity's
        /// overloaded operator, which treats a destroyed object as equal to null.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonServer_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        unsafe private static byte BelsadexForUnity_BelsadexIonServer_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException)
        {
            try
            {
                // Example: x names a server that has been destroyed and y resolves to null;
                // Unity's == reports them equal, so 1 is returned. Two handles to the same live
                // server also give 1, and two distinct live servers give 0.
                return ((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x)) == ((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // A failure returns 0, the same byte as "not equal", so the exception slot must be
                // read before the answer is used.
                return default;
            }
        }

        /// <summary>
        /// Mirror of the equality callback using Unity's != operator. For the same pair of handles
        /// it returns 1 where equality returns 0, unless an exception is reported.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonServer_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        unsafe private static byte BelsadexForUnity_BelsadexIonServer_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException)
        {
            try
            {
                return ((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x)) != ((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Reads apiUrl and returns it wrapped by CreateHandle, so native code receives a handle to
        /// the string rather than its characters. A null value is passed to CreateHandle unchanged.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonServer_Field_get_apiUrlType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexIonServer_Field_get_apiUrl(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexIonServer)ObjectHandleUtility.GetObjectFromHandle(thiz)).apiUrl);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // IntPtr.Zero on failure. Only the exception slot tells a failure apart from
                // whatever CreateHandle returned for a null value.
                return default;
            }
        }

        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonServer_Field_get_defaultIonAccessTokenType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexIonServer_Field_get_defaultIonAccessToken(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexIonServer)ObjectHandleUtility.GetObjectFromHandle(thiz)).defaultIonAccessToken);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// The token ID is a string here, not a number, so it also comes back as a handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonServer_Field_get_defaultIonAccessTokenIdType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexIonServer_Field_get_defaultIonAccessTokenId(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexIonServer)ObjectHandleUtility.GetObjectFromHandle(thiz)).defaultIonAccessTokenId);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Unlike the string members, the application ID is an Int64 returned by value, so no
        /// handle is created. A failure returns 0, which looks the same as a stored 0 unless the
        /// exception slot is checked.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonServer_Field_get_oauth2ApplicationIDType))]
        unsafe private static System.Int64 BelsadexForUnity_BelsadexIonServer_Field_get_oauth2ApplicationID(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexIonServer)ObjectHandleUtility.GetObjectFromHandle(thiz)).oauth2ApplicationID;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonServer_Field_get_serverUrlType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexIonServer_Field_get_serverUrl(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexIonServer)ObjectHandleUtility.GetObjectFromHandle(thiz)).serverUrl);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Returns serverUrlThatIsLoadingApiUrl as a handle, the same way serverUrl is returned
        /// above. The two are read by separate callbacks, and reading one does not read the other
        /// here.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonServer_Field_get_serverUrlThatIsLoadingApiUrlType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexIonServer_Field_get_serverUrlThatIsLoadingApiUrl(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexIonServer)ObjectHandleUtility.GetObjectFromHandle(thiz)).serverUrlThatIsLoadingApiUrl);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// The new URL is a handle resolved and cast to System.String. The server handle is
        /// resolved first, so a bad server handle is reported before the value handle is looked up.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonServer_Field_set_apiUrlType))]
        unsafe private static void BelsadexForUnity_BelsadexIonServer_Field_set_apiUrl(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexIonServer)ObjectHandleUtility.GetObjectFromHandle(thiz)).apiUrl = (System.String)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Changes only defaultIonAccessToken; defaultIonAccessTokenId is written by its own
        /// callback below.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonServer_Field_set_defaultIonAccessTokenType))]
        unsafe private static void BelsadexForUnity_BelsadexIonServer_Field_set_defaultIonAccessToken(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexIonServer)ObjectHandleUtility.GetObjectFromHandle(thiz)).defaultIonAccessToken = (System.String)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonServer_Field_set_defaultIonAccessTokenIdType))]
        unsafe private static void BelsadexForUnity_BelsadexIonServer_Field_set_defaultIonAccessTokenId(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexIonServer)ObjectHandleUtility.GetObjectFromHandle(thiz)).defaultIonAccessTokenId = (System.String)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// The application ID arrives and is stored as Int64, with no conversion or range check.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonServer_Field_set_oauth2ApplicationIDType))]
        unsafe private static void BelsadexForUnity_BelsadexIonServer_Field_set_oauth2ApplicationID(IntPtr thiz, System.Int64 value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexIonServer)ObjectHandleUtility.GetObjectFromHandle(thiz)).oauth2ApplicationID = value;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonServer_Field_set_serverUrlType))]
        unsafe private static void BelsadexForUnity_BelsadexIonServer_Field_set_serverUrl(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexIonServer)ObjectHandleUtility.GetObjectFromHandle(thiz)).serverUrl = (System.String)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonServer_Field_set_serverUrlThatIsLoadingApiUrlType))]
        unsafe private static void BelsadexForUnity_BelsadexIonServer_Field_set_serverUrlThatIsLoadingApiUrl(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexIonServer)ObjectHandleUtility.GetObjectFromHandle(thiz)).serverUrlThatIsLoadingApiUrl = (System.String)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Reads a static property, so there is no thiz parameter and only the exception slot
        /// follows. Whatever the property returns, including null, is passed to CreateHandle.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonServer_Property_get_defaultServerType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexIonServer_Property_get_defaultServer(IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(BelsadexForUnity.BelsadexIonServer.defaultServer);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonServer_Property_get_hideFlagsType))]
        unsafe private static UnityEngine.HideFlags BelsadexForUnity_BelsadexIonServer_Property_get_hideFlags(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                // The object is resolved as BelsadexIonServer and then read through
                // UnityEngine.Object. The type check still applies before the inherited property
                // is read.
                return ((UnityEngine.Object)(BelsadexForUnity.BelsadexIonServer)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // Here default is the HideFlags value whose number is 0, which is HideFlags.None.
                // A caller that ignores the exception slot cannot tell a failure from an object
                // with no flags set.
                return default;
            }
        }

        /// <summary>
        /// The name is read through UnityEngine.Object after the BelsadexIonServer cast and
        /// returned as a string handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonServer_Property_get_nameType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexIonServer_Property_get_name(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Object)(BelsadexForUnity.BelsadexIonServer)ObjectHandleUtility.GetObjectFromHandle(thiz)).name);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Writes the flags through UnityEngine.Object after the same type check the getter
        /// applies. The enum value is stored without validation.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonServer_Property_set_hideFlagsType))]
        unsafe private static void BelsadexForUnity_BelsadexIonServer_Property_set_hideFlags(IntPtr thiz, UnityEngine.HideFlags value, IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Object)(BelsadexForUnity.BelsadexIonServer)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// The name value is a string handle. The server handle is resolved and type-checked before
        /// it.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonServer_Property_set_nameType))]
        unsafe private static void BelsadexForUnity_BelsadexIonServer_Property_set_name(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Object)(BelsadexForUnity.BelsadexIonServer)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (System.String)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadata_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexMetadata_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                // GetComponent looks only on the same GameObject as this metadata component. When
                // no BelsadexPrimitiveFeatures is attached, the value passed to CreateHandle is
                // null.
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetComponent<BelsadexForUnity.BelsadexPrimitiveFeatures>());
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // IntPtr.Zero on failure. A lookup that succeeds but finds no component still goes
                // through CreateHandle with null, so only the exception slot separates the two
                // cases.
                return default;
            }
        }

        /// <summary>
        /// Takes three inputs: the metadata handle, a handle that must resolve to a
        /// UnityEngine.Transform, and a triangle index passed as a plain Int32. The metadata handle
        /// is resolved and cast first, then the transform handle. If either cast fails, the failure
        /// is reported through the slot and GetFeatures is not called.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadata_CallGetFeatures_5FygR9Vikuo7JxfnCBErUQType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexMetadata_CallGetFeatures_5FygR9Vikuo7JxfnCBErUQ(IntPtr thiz, IntPtr transform, System.Int32 triangleIndex, IntPtr* reinteropException)
        {
            try
            {
                // The index is handed over unchanged, with no bounds check in this callback.
                // Whatever GetFeatures returns, null included, is wrapped by CreateHandle.
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetFeatures((UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(transform), triangleIndex));
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Same as the server version, but the type check before GetInstanceID is against
        /// BelsadexMetadata.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadata_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        unsafe private static System.Int32 BelsadexForUnity_BelsadexMetadata_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ((UnityEngine.Object)(BelsadexForUnity.BelsadexMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Operands are again cast only to UnityEngine.Object. This comparison therefore behaves
        /// like the BelsadexIonServer equality callback and accepts handles to any Unity object.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadata_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        unsafe private static byte BelsadexForUnity_BelsadexMetadata_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException)
        {
            try
            {
                return ((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x)) == ((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadata_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        unsafe private static byte BelsadexForUnity_BelsadexMetadata_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException)
        {
            try
            {
                return ((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x)) != ((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// The routine handle must resolve to a System.Collections.IEnumerator. Unity's
        /// StartCoroutine runs it on this metadata component, and the returned Coroutine is wrapped
        /// by CreateHandle. The coroutine is tied to this component, so Unity stops it when the
        /// component is destroyed or its GameObject is deactivated.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadata_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexMetadata_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTw(IntPtr thiz, IntPtr routine, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz)).StartCoroutine((System.Collections.IEnumerator)ObjectHandleUtility.GetObjectFromHandle(routine)));
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Reads Behaviour.enabled and encodes it as 1 or 0.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadata_Property_get_enabledType))]
        unsafe private static byte BelsadexForUnity_BelsadexMetadata_Property_get_enabled(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ((UnityEngine.Behaviour)(BelsadexForUnity.BelsadexMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled ? (byte)1 : (byte)0;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // Returns 0 on failure, the same byte as a disabled component.
                return default;
            }
        }

        /// <summary>
        /// Returns the host GameObject as a handle. The Component cast only widens the
        /// BelsadexMetadata reference that has already been checked.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadata_Property_get_gameObjectType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexMetadata_Property_get_gameObject(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)(BelsadexForUnity.BelsadexMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz)).gameObject);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadata_Property_get_hideFlagsType))]
        unsafe private static UnityEngine.HideFlags BelsadexForUnity_BelsadexMetadata_Property_get_hideFlags(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ((UnityEngine.Object)(BelsadexForUnity.BelsadexMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadata_Property_get_nameType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexMetadata_Property_get_name(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Object)(BelsadexForUnity.BelsadexMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz)).name);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Unlike the other callbacks, this one is not unsafe and has neither an exception slot nor
        /// a try block. An exception from the lookup, the cast or NativeImplementation is not
        /// caught here.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadata_Property_get_NativeImplementationType))]
        private static IntPtr BelsadexForUnity_BelsadexMetadata_Property_get_NativeImplementation(IntPtr thiz)
        {
            // The cast happens outside any try block, so a handle naming another type throws
            // InvalidCastException at this point.
            BelsadexForUnity.BelsadexMetadata obj = (BelsadexForUnity.BelsadexMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz);
            // BelsadexMetadata is cast to UnityEngine.Behaviour elsewhere, so this comparison uses
            // Unity's overloaded equality. A destroyed component counts as null here, and the
            // native side gets IntPtr.Zero instead of a pointer into a released implementation.
            if (obj == null)
            {
                return System.IntPtr.Zero;
            }
            else
            {
                // Unlike the other getters, the result is not wrapped by CreateHandle: the IntPtr
                // from DangerousGetHandle goes to the caller directly.
                return obj.NativeImplementation.DangerousGetHandle();
            }
        }

        /// <summary>
        /// transform comes from UnityEngine.Component and is returned as a handle after the
        /// BelsadexMetadata type check.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadata_Property_get_transformType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexMetadata_Property_get_transform(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)(BelsadexForUnity.BelsadexMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz)).transform);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Through Behaviour.enabled, any nonzero byte enables the component and 0 disables it.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadata_Property_set_enabledType))]
        unsafe private static void BelsadexForUnity_BelsadexMetadata_Property_set_enabled(IntPtr thiz, byte value, IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Behaviour)(BelsadexForUnity.BelsadexMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled = value != 0;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// The flags go through UnityEngine.Object, and the enum value is stored without
        /// validation.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadata_Property_set_hideFlagsType))]
        unsafe private static void BelsadexForUnity_BelsadexMetadata_Property_set_hideFlags(IntPtr thiz, UnityEngine.HideFlags value, IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Object)(BelsadexForUnity.BelsadexMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// The new name is a string handle. A failed cast of either handle leaves the name
        /// unchanged.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadata_Property_set_nameType))]
        unsafe private static void BelsadexForUnity_BelsadexMetadata_Property_set_name(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Object)(BelsadexForUnity.BelsadexMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (System.String)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

    }
}
