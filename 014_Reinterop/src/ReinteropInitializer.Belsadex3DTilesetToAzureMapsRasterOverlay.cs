    /*
     * Native code reads and writes properties of managed tileset and raster-overlay components
     * through these static callbacks. It also calls their methods and builds load-failure records.
     * Each callback gets object handles rather than references: it resolves the receiver with
     * ObjectHandleUtility.GetObjectFromHandle, casts it to its concrete type, and then sets a
     * property, reads one or invokes a method. Managed objects go back as handles from
     * CreateHandle, booleans cross as a Byte, and numbers and enums cross by value. The methods
     * keep no fields of their own, so they can be called in any order once the handles are valid.
     */
    using System;
    using System.Runtime.CompilerServices;
    using AOT;
    using Unity.Mathematics;
    using UnityEngine;
    using Object = System.Object;
    
    namespace Reinterop
    {
        internal partial class ReinteropInitializer
        {
            /// <summary>
            /// The attribute ties this static method to its delegate type so an ahead-of-time
            /// compiled runtime can hand it to native code as a function pointer. The flag arrives
            /// as a Byte, and any nonzero byte counts as true, so both 1 and 2 set the property to
            /// true.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_createPhysicsMeshesType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_createPhysicsMeshes(IntPtr thiz, Byte value, IntPtr* reinteropException)
            {
                // Every callback follows the same contract. A managed exception must not unwind
                // into native frames. So the exception is caught, turned into a handle and written
                // through reinteropException. The native caller must check that slot after each
                // call. If the handle does not resolve to a Belsadex3DTileset, the cast throws
                // InvalidCastException, and that is reported the same way.
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).createPhysicsMeshes = value != 0;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// The float is assigned exactly as received. No range check happens at this layer, so
            /// NaN or a negative error reaches the property unchanged.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_culledScreenSpaceErrorType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_culledScreenSpaceError(IntPtr thiz, Single value, IntPtr* reinteropException)
            {
                // The receiver handle must resolve to a tileset. Otherwise the cast fails and the
                // value is never stored.
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).culledScreenSpaceError = value;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// Enabled is inherited, so the tileset is viewed as a Unity Behaviour to reach it.
            /// Changing it through Unity runs the component's OnEnable or OnDisable, so this native
            /// call can trigger managed lifecycle code.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_enabledType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_enabled(IntPtr thiz, Byte value, IntPtr* reinteropException)
            {
                try
                {
                    ((global::UnityEngine.Behaviour)((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz))).enabled = value != 0;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// The byte is converted with value != 0, so native code can pass a plain C-style
            /// boolean without normalising it to exactly 1.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_enableFogCullingType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_enableFogCulling(IntPtr thiz, Byte value, IntPtr* reinteropException)
            {
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).enableFogCulling = value != 0;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// Same byte-to-bool rule as the other flag setters: 0 gives false, and every other
            /// value gives true.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_enableFrustumCullingType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_enableFrustumCulling(IntPtr thiz, Byte value, IntPtr* reinteropException)
            {
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).enableFrustumCulling = value != 0;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// The flag is stored independently of the culled error value. Setting one callback
            /// does not touch the other property.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_enforceCulledScreenSpaceErrorType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_enforceCulledScreenSpaceError(IntPtr thiz, Byte value, IntPtr* reinteropException)
            {
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).enforceCulledScreenSpaceError = value != 0;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// A nonzero byte sets the flag. A zero byte clears it.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_forbidHolesType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_forbidHoles(IntPtr thiz, Byte value, IntPtr* reinteropException)
            {
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).forbidHoles = value != 0;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// The byte-to-bool conversion happens before the receiver's setter runs, so the setter
            /// only ever sees true or false.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_generateSmoothNormalsType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_generateSmoothNormals(IntPtr thiz, Byte value, IntPtr* reinteropException)
            {
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).generateSmoothNormals = value != 0;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// HideFlags is passed by value with its enum layout. A C# enum accepts any value of
            /// its underlying type, so a combination of bits that names no defined flag is stored
            /// without complaint here.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_hideFlagsType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_hideFlags(IntPtr thiz, global::UnityEngine.HideFlags value, IntPtr* reinteropException)
            {
                // hideFlags lives on UnityEngine.Object. The explicit cast spells that out because
                // the using alias makes a bare Object mean System.Object in this file.
                try
                {
                    ((global::UnityEngine.Object)((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz))).hideFlags = value;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// A nonzero byte turns the flag on. Zero turns it off.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_ignoreKhrMaterialsUnlitType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_ignoreKhrMaterialsUnlit(IntPtr thiz, Byte value, IntPtr* reinteropException)
            {
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).ignoreKhrMaterialsUnlit = value != 0;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// The string arrives as a handle, not as characters. The receiver is resolved and cast
            /// first, so a bad receiver handle stops the call before the string handle is even
            /// looked up.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_ionAccessTokenType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_ionAccessToken(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
            {
                // If the value handle resolves to something other than a string, the cast throws
                // and the token is left as it was.
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).ionAccessToken = (System.String)(ObjectHandleUtility.GetObjectFromHandle(value));
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// The full 64-bit range passes straight through with no conversion, so large asset
            /// identifiers are not truncated.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_ionAssetIDType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_ionAssetID(IntPtr thiz, Int64 value, IntPtr* reinteropException)
            {
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).ionAssetID = value;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// The server is passed as a handle to another managed object, which must resolve to
            /// the server type for the cast to succeed.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_ionServerType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_ionServer(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
            {
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).ionServer = (global::BelsadexForUnity.BelsadexIonServer)(ObjectHandleUtility.GetObjectFromHandle(value));
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// The UInt32 is assigned without a cast. The code compiles that way, so the property's
            /// type accepts an unsigned 32-bit value without narrowing.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_loadingDescendantLimitType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_loadingDescendantLimit(IntPtr thiz, UInt32 value, IntPtr* reinteropException)
            {
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).loadingDescendantLimit = value;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// Byte to bool as in the other setters. Only the exact value 0 yields false.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_logSelectionStatsType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_logSelectionStats(IntPtr thiz, Byte value, IntPtr* reinteropException)
            {
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).logSelectionStats = value != 0;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// The 64-bit byte count is stored as received. This callback does not reject zero or
            /// negative values.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_maximumCachedBytesType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_maximumCachedBytes(IntPtr thiz, Int64 value, IntPtr* reinteropException)
            {
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumCachedBytes = value;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// The float is stored unchanged. Bounds are not enforced in this callback.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_maximumScreenSpaceErrorType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_maximumScreenSpaceError(IntPtr thiz, Single value, IntPtr* reinteropException)
            {
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumScreenSpaceError = value;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// Like the descendant limit, the unsigned value is assigned directly, so no sign
            /// conversion happens here.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_maximumSimultaneousTileLoadsType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_maximumSimultaneousTileLoads(IntPtr thiz, UInt32 value, IntPtr* reinteropException)
            {
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumSimultaneousTileLoads = value;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// The name comes from UnityEngine.Object, reached by viewing the tileset through that
            /// base type. The new text is resolved from its own handle, so a handle to a non-string
            /// fails the cast and the name stays unchanged.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_nameType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_name(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
            {
                try
                {
                    ((global::UnityEngine.Object)((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz))).name = (System.String)(ObjectHandleUtility.GetObjectFromHandle(value));
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// The material is resolved from its handle and cast to UnityEngine.Material before
            /// assignment. A handle to some other object type fails here instead of inside the
            /// tileset.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_opaqueMaterialType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_opaqueMaterial(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
            {
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).opaqueMaterial = (global::UnityEngine.Material)(ObjectHandleUtility.GetObjectFromHandle(value));
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// A nonzero byte enables the option. Zero disables it.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_preloadAncestorsType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_preloadAncestors(IntPtr thiz, Byte value, IntPtr* reinteropException)
            {
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).preloadAncestors = value != 0;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// Same flag conversion as the neighbouring preload setter, but it writes a separate
            /// property.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_preloadSiblingsType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_preloadSiblings(IntPtr thiz, Byte value, IntPtr* reinteropException)
            {
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).preloadSiblings = value != 0;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// This writes the stored previous value directly. Nothing here compares it with the
            /// current suspendUpdate flag.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_previousSuspendUpdateType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_previousSuspendUpdate(IntPtr thiz, Byte value, IntPtr* reinteropException)
            {
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).previousSuspendUpdate = value != 0;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// A nonzero byte sets the on-screen credit option to true.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_showCreditsOnScreenType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_showCreditsOnScreen(IntPtr thiz, Byte value, IntPtr* reinteropException)
            {
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).showCreditsOnScreen = value != 0;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// The byte is turned into a bool before assignment, and 0 is the only false value.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_showTilesInHierarchyType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_showTilesInHierarchy(IntPtr thiz, Byte value, IntPtr* reinteropException)
            {
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).showTilesInHierarchy = value != 0;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// The flag is written on its own. The separate previousSuspendUpdate setter is not
            /// called from here, so native code must set both if it needs them in step.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_suspendUpdateType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_suspendUpdate(IntPtr thiz, Byte value, IntPtr* reinteropException)
            {
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).suspendUpdate = value != 0;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// The data-source enum is passed by value. As with any C# enum, an undefined numeric
            /// value is accepted and stored.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_tilesetSourceType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_tilesetSource(IntPtr thiz, global::BelsadexForUnity.BelsadexDataSource value, IntPtr* reinteropException)
            {
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).tilesetSource = value;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// Nonzero means true, as in every byte-flag setter here.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_updateInEditorType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_updateInEditor(IntPtr thiz, Byte value, IntPtr* reinteropException)
            {
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).updateInEditor = value != 0;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// The URL string is resolved from its handle after the tileset handle. If either cast
            /// fails, the URL is left unchanged.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_set_urlType))]
            private static unsafe void BelsadexForUnity_Belsadex3DTileset_Property_set_url(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
            {
                try
                {
                    ((global::BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).url = (System.String)(ObjectHandleUtility.GetObjectFromHandle(value));
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// Builds a new load-failure record from native data and returns it as a handle. The
            /// tileset and message come in as handles, while the load type and the 64-bit status
            /// code come by value.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTilesetLoadFailureDetails_Construct_lQ2_FlEU3TadAE4hjbl4MwType))]
            private static unsafe IntPtr BelsadexForUnity_Belsadex3DTilesetLoadFailureDetails_Construct_lQ2_FlEU3TadAE4hjbl4Mw(IntPtr tileset, global::BelsadexForUnity.Belsadex3DTilesetLoadType type, System.Int64 httpStatusCode, IntPtr message, IntPtr* reinteropException)
            {
                try
                {
                    // Both handles are resolved and cast before the constructor runs, so a failed
                    // cast means no record is built and no handle is created.
                    return ObjectHandleUtility.CreateHandle(new global::BelsadexForUnity.Belsadex3DTilesetLoadFailureDetails((global::BelsadexForUnity.Belsadex3DTileset)(ObjectHandleUtility.GetObjectFromHandle(tileset)), type, httpStatusCode, (System.String)(ObjectHandleUtility.GetObjectFromHandle(message))));
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                    // A zero handle is returned only with an exception written to the slot. Native
                    // code should test the slot before using the result.
                    return IntPtr.Zero;
                }
            }
            /// <summary>
            /// Invokes the overlay's own AddToTileset on the managed side. Any exception it throws
            /// is caught below.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexAzureMapsRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfgType))]
            private static unsafe void BelsadexForUnity_BelsadexAzureMapsRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
            {
                // Nothing is returned on success, so an empty exception slot after the call is the
                // only sign that AddToTileset finished.
                try
                {
                    ((global::BelsadexForUnity.BelsadexAzureMapsRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).AddToTileset();
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// Returns a handle to the feature component found on the same GameObject as the
            /// overlay.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexAzureMapsRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
            private static unsafe IntPtr BelsadexForUnity_BelsadexAzureMapsRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(IntPtr thiz, IntPtr* reinteropException)
            {
                // The lookup runs only once the overlay handle resolves and casts.
                try
                {
                    // GetComponent looks up BelsadexPrimitiveFeatures on the overlay's own
                    // GameObject. When there is none, Unity returns null, which is then wrapped as
                    // the result.
                    return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Component)((global::BelsadexForUnity.BelsadexAzureMapsRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz))).GetComponent<global::BelsadexForUnity.BelsadexPrimitiveFeatures>());
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                    // On failure the zero handle goes with a stored exception, which is how it
                    // differs from a successful lookup that found nothing.
                    return IntPtr.Zero;
                }
            }
            /// <summary>
            /// Returns Unity's instance ID for the overlay, taken through UnityEngine.Object.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexAzureMapsRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
            private static unsafe System.Int32 BelsadexForUnity_BelsadexAzureMapsRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
            {
                try
                {
                    // The ID comes from Unity itself, so two handles to the same overlay give the
                    // same number.
                    return ((global::UnityEngine.Object)((global::BelsadexForUnity.BelsadexAzureMapsRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz))).GetInstanceID();
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                    // Zero is returned on failure, and native code cannot tell it apart from a
                    // real result without checking the exception slot.
                    return 0;
                }
            }
            /// <summary>
            /// Compares two objects with Unity's equality rather than reference equality. The
            /// answer is 1 for equal and 0 otherwise.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
            private static unsafe Byte BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException)
            {
                try
                {
                    // Casting both sides to UnityEngine.Object selects Unity's overloaded ==,
                    // which treats a destroyed object as equal to null. For example, a handle to a
                    // destroyed overlay compared with a handle that resolves to null yields 1.
                    return (global::UnityEngine.Object)(ObjectHandleUtility.GetObjectFromHandle(x)) == (global::UnityEngine.Object)(ObjectHandleUtility.GetObjectFromHandle(y)) ? (Byte)1 : (Byte)0;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                    return 0;
                }
            }
            /// <summary>
            /// The inverse of the equality callback, also using Unity's overloaded operator, so
            /// destroyed objects compare unequal to live ones but not to null.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
            private static unsafe Byte BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException)
            {
                try
                {
                    // Either handle resolving to a non-Unity object makes its cast throw, and then
                    // no comparison takes place.
                    return (global::UnityEngine.Object)(ObjectHandleUtility.GetObjectFromHandle(x)) != (global::UnityEngine.Object)(ObjectHandleUtility.GetObjectFromHandle(y)) ? (Byte)1 : (Byte)0;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                    // On failure this returns 0, which reads as "not unequal", so the exception
                    // slot must be checked before trusting the answer.
                    return 0;
                }
            }
            /// <summary>
            /// Invokes RemoveFromTileset on the overlay. Like AddToTileset, it reports success only
            /// through an empty exception slot.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexAzureMapsRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfgType))]
            private static unsafe void BelsadexForUnity_BelsadexAzureMapsRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
            {
                // The overlay handle must resolve to the raster overlay type. Otherwise the method
                // is never called.
                try
                {
                    ((global::BelsadexForUnity.BelsadexAzureMapsRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).RemoveFromTileset();
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                }
            }
            /// <summary>
            /// Starts a Unity coroutine on the overlay and returns a handle to the Coroutine object
            /// Unity gives back.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexAzureMapsRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType))]
            private static unsafe IntPtr BelsadexForUnity_BelsadexAzureMapsRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTw(IntPtr thiz, IntPtr routine, IntPtr* reinteropException)
            {
                try
                {
                    // The routine handle must resolve to an IEnumerator. Unity runs the routine up
                    // to its first yield inside this call, so managed work happens before the
                    // handle is returned.
                    return ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexAzureMapsRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).StartCoroutine((System.Collections.IEnumerator)(ObjectHandleUtility.GetObjectFromHandle(routine))));
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                    // Zero means no coroutine was started, and the exception slot says why.
                    return IntPtr.Zero;
                }
            }
            /// <summary>
            /// The property value is a managed object, so it is returned as a handle rather than as
            /// characters.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_apiVersionType))]
            private static unsafe IntPtr BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_apiVersion(IntPtr thiz, IntPtr* reinteropException)
            {
                try
                {
                    // The overlay is resolved and cast before the property is read. The string
                    // itself is wrapped with CreateHandle for native code.
                    return ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexAzureMapsRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).apiVersion);
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                    return IntPtr.Zero;
                }
            }
            /// <summary>
            /// Reads enabled through the Behaviour base type and converts it to exactly 1 or 0 for
            /// native code.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_enabledType))]
            private static unsafe Byte BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_enabled(IntPtr thiz, IntPtr* reinteropException)
            {
                try
                {
                    // True becomes 1 and false becomes 0, so native code never sees another byte
                    // value on success.
                    return ((global::UnityEngine.Behaviour)((global::BelsadexForUnity.BelsadexAzureMapsRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz))).enabled ? (Byte)1 : (Byte)0;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                    // The 0 here is indistinguishable from "disabled" unless the exception slot is
                    // examined.
                    return 0;
                }
            }
            /// <summary>
            /// Returns a handle to the GameObject that owns the overlay, reached through the
            /// Component base type.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_gameObjectType))]
            private static unsafe IntPtr BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_gameObject(IntPtr thiz, IntPtr* reinteropException)
            {
                try
                {
                    // The GameObject is wrapped with CreateHandle so native code can pass it back
                    // into other callbacks.
                    return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Component)((global::BelsadexForUnity.BelsadexAzureMapsRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz))).gameObject);
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                    return IntPtr.Zero;
                }
            }
            /// <summary>
            /// Returns the overlay's hide flags by value, read through UnityEngine.Object.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_hideFlagsType))]
            private static unsafe global::UnityEngine.HideFlags BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_hideFlags(IntPtr thiz, IntPtr* reinteropException)
            {
                try
                {
                    // The enum goes back with its underlying numeric value, so no bit conversion
                    // happens on the way out.
                    return ((global::UnityEngine.Object)((global::BelsadexForUnity.BelsadexAzureMapsRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz))).hideFlags;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                    // On failure the default enum value is returned, which is HideFlags.None, the
                    // same as a real overlay with no flags set.
                    return default;
                }
            }
            /// <summary>
            /// The key value is a managed object wrapped as a handle, so native code must resolve
            /// it rather than read raw text.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_keyType))]
            private static unsafe IntPtr BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_key(IntPtr thiz, IntPtr* reinteropException)
            {
                try
                {
                    // Property access happens only after the overlay cast succeeds, and the result
                    // is wrapped even if the property returns null.
                    return ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexAzureMapsRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).key);
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                    return IntPtr.Zero;
                }
            }
            /// <summary>
            /// The language setting is returned as a handle, in the same way as the key and the API
            /// version.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_languageType))]
            private static unsafe IntPtr BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_language(IntPtr thiz, IntPtr* reinteropException)
            {
                try
                {
                    // The value is read straight from the property, and this callback adds no
                    // defaulting.
                    return ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexAzureMapsRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).language);
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                    return IntPtr.Zero;
                }
            }
            /// <summary>
            /// The material key is returned as a handle to its managed value.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_materialKeyType))]
            private static unsafe IntPtr BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_materialKey(IntPtr thiz, IntPtr* reinteropException)
            {
                try
                {
                    // Reading the key has no side effect in this callback. Only the wrapping into
                    // a handle is added.
                    return ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexAzureMapsRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).materialKey);
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                    return IntPtr.Zero;
                }
            }
            /// <summary>
            /// Returns the overlay's screen-space error as a plain float, with no handle involved.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_maximumScreenSpaceErrorType))]
            private static unsafe Single BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_maximumScreenSpaceError(IntPtr thiz, IntPtr* reinteropException)
            {
                try
                {
                    // The float is read and returned unchanged.
                    return ((global::BelsadexForUnity.BelsadexAzureMapsRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumScreenSpaceError;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                    // A failure returns 0.0, which is also a valid property value, so the
                    // exception slot decides which case occurred.
                    return 0;
                }
            }
            /// <summary>
            /// Returns the overlay's load limit as a signed 32-bit value, while the tileset setter
            /// above takes an unsigned one. The two properties are separate and use different
            /// native types.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_maximumSimultaneousTileLoadsType))]
            private static unsafe System.Int32 BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_maximumSimultaneousTileLoads(IntPtr thiz, IntPtr* reinteropException)
            {
                try
                {
                    // The int crosses by value. No conversion or clamping happens here.
                    return ((global::BelsadexForUnity.BelsadexAzureMapsRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumSimultaneousTileLoads;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                    return 0;
                }
            }
            /// <summary>
            /// Returns the overlay's maximum texture size as a signed 32-bit integer.
            /// </summary>
            [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_maximumTextureSizeType))]
            private static unsafe System.Int32 BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_maximumTextureSize(IntPtr thiz, IntPtr* reinteropException)
            {
                try
                {
                    // The value is read straight from the overlay after the cast succeeds.
                    return ((global::BelsadexForUnity.BelsadexAzureMapsRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumTextureSize;
                }
                catch(Exception e)
                {
                    *reinteropException = ObjectHandleUtility.CreateHandle(e);
                    // Zero is returned when resolving or reading fails, so callers must check the
                    // exception slot before using this size.
                    return 0;
                }
            }
        }
    }
