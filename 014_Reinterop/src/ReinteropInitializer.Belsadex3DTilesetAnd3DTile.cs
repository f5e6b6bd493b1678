/*
 * Lets native code reach Belsadex3DTileset and Belsadex3DTile through static callbacks that take
 * opaque IntPtr handles instead of managed references. Each callback turns its thiz handle back
 * into an object with ObjectHandleUtility.GetObjectFromHandle, casts it to the expected type, and
 * reads or writes one member or calls one method. Results cross in a few ways: references and
 * strings become new handles from CreateHandle, booleans become a byte of 1 or 0, numbers and
 * enums are returned by value, and the double4x4 transform goes through a pointer the caller
 * supplies. Every callback except the NativeImplementation getter catches any exception, stores a
 * handle to it in *reinteropException and returns the default of its return type. The slot is
 * written only on failure, so a caller must clear it before the call and test it afterwards to
 * detect an error.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using AOT;
using BelsadexForUnity;

#pragma warning disable 109
#pragma warning disable 162
#pragma warning disable 219
#pragma warning disable 414
#pragma warning disable 618

namespace Reinterop {
    internal partial class ReinteropInitializer {
        /// <summary>
        /// MonoPInvokeCallback names the delegate type native code uses to call this static method,
        /// so that delegate's signature and this method's parameters must stay in step when either
        /// is changed.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe IntPtr BelsadexForUnity_Belsadex3DTileset_Construct_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr* reinteropException) {
            // This try covers both the constructor and CreateHandle, so a throw from either
            // reaches the same catch.
            try {
                // The component is made with new, not AddComponent, so this call does not attach
                // it to any GameObject. Later callbacks receive the returned handle as thiz and
                // resolve it with GetObjectFromHandle.
                return ObjectHandleUtility.CreateHandle(new BelsadexForUnity.Belsadex3DTileset());
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // IntPtr.Zero is the failure value here. Native code tells it apart from a real
                // handle by the exception slot, not by comparing the return.
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// This getter returns the enum by value, so on failure native code receives
        /// default(BelsadexDataSource), which is the enum member numbered 0.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_tilesetSourceType))]
        private static unsafe BelsadexForUnity.BelsadexDataSource BelsadexForUnity_Belsadex3DTileset_Property_get_tilesetSource(IntPtr thiz, IntPtr* reinteropException) {
            // If the handle resolves to another type, the cast throws InvalidCastException. If it
            // resolves to null, the member access throws NullReferenceException. Both go to the
            // catch below.
            try {
                return ((Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).tilesetSource;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(BelsadexForUnity.BelsadexDataSource);
            }
        }

        /// <summary>
        /// The routine handle must resolve to an IEnumerator, because that is what this cast
        /// requires before StartCoroutine is reached. The thiz cast and the routine cast both sit
        /// inside the try, so a wrong type in either argument is reported the same way.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType))]
        private static unsafe System.IntPtr BelsadexForUnity_Belsadex3DTileset_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTw(System.IntPtr thiz, System.IntPtr routine, IntPtr* reinteropException) {
            try {
                // The Coroutine that StartCoroutine returns is wrapped in a handle. Native code
                // keeps a reference to the running coroutine object, not a value it can inspect
                // directly.
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).StartCoroutine((System.Collections.IEnumerator)ObjectHandleUtility.GetObjectFromHandle(routine)));
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// The double cast first checks that the target is a Belsadex3DTileset, then reads
        /// hideFlags as declared on UnityEngine.Object. Any same-named member on the tileset class
        /// is bypassed.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_hideFlagsType))]
        private static unsafe UnityEngine.HideFlags BelsadexForUnity_Belsadex3DTileset_Property_get_hideFlags(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((global::UnityEngine.Object)(BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // default(HideFlags) is HideFlags.None, value 0, which is also a real flag state.
                // Only the exception slot shows whether this was a failure.
                return default(UnityEngine.HideFlags);
            }
        }

        /// <summary>
        /// Returns a handle to the GameObject the component belongs to. The result is an object
        /// handle, so native code calls back through further handle-taking callbacks to use it.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_gameObjectType))]
        private static unsafe System.IntPtr BelsadexForUnity_Belsadex3DTileset_Property_get_gameObject(IntPtr thiz, IntPtr* reinteropException) {
            try {
                // The cast to Component selects the engine's gameObject property, even if
                // Belsadex3DTileset declares a member with the same name.
                return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Component)(BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).gameObject);
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Same pattern as gameObject: the Component cast selects the engine's transform. Native
        /// code gets a handle to the Transform object itself, not its position, rotation or scale
        /// values.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_transformType))]
        private static unsafe System.IntPtr BelsadexForUnity_Belsadex3DTileset_Property_get_transform(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Component)(BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).transform);
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// name is a string, so it crosses as a handle to a managed string and not as a pointer to
        /// characters. The UnityEngine.Object cast again selects the engine's property.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_nameType))]
        private static unsafe System.IntPtr BelsadexForUnity_Belsadex3DTileset_Property_get_name(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Object)(BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).name);
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// The instance ID is returned as a plain Int32. On failure the catch returns 0, and only
        /// the exception slot separates that 0 from a real ID.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe System.Int32 BelsadexForUnity_Belsadex3DTileset_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((global::UnityEngine.Object)(BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.Int32);
            }
        }

        /// <summary>
        /// Both handles are cast to UnityEngine.Object, not to Belsadex3DTileset, so any two Unity
        /// objects can be compared. The cast picks Unity's overloaded ==, under which a destroyed
        /// object equals null. For example, if x holds a destroyed tileset and y resolves to null,
        /// the result is 1. A target that is not a UnityEngine.Object throws in the cast.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static unsafe System.Byte BelsadexForUnity_Belsadex3DTileset_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(System.IntPtr x, System.IntPtr y, IntPtr* reinteropException) {
            try {
                // The bool result is narrowed to one byte: 1 for equal, 0 for not equal.
                return ((global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.Byte);
            }
        }

        /// <summary>
        /// This mirrors the equality callback with !=. For handles that resolve without an
        /// exception, the two callbacks always return opposite bytes. On failure both return 0, so
        /// a 0 here does not by itself mean the objects are equal.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static unsafe System.Byte BelsadexForUnity_Belsadex3DTileset_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(System.IntPtr x, System.IntPtr y, IntPtr* reinteropException) {
            try {
                return ((global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) != (global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.Byte);
            }
        }

        /// <summary>
        /// This has no thiz parameter because BroadcastBelsadex3DTilesetLoadFailure is called as a
        /// static member of Belsadex3DTileset. It returns void, so the exception slot is the only
        /// way a failure shows.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_CallBroadcastBelsadex3DTilesetLoadFailure_EA9gid9gf99C0Ye5ZgnZYwType))]
        private static unsafe void BelsadexForUnity_Belsadex3DTileset_CallBroadcastBelsadex3DTilesetLoadFailure_EA9gid9gf99C0Ye5ZgnZYw(System.IntPtr details, IntPtr* reinteropException) {
            try {
                // The details handle must refer to a Belsadex3DTilesetLoadFailureDetails object. Any
                // other type throws InvalidCastException, which is reported through
                // reinteropException.
                BelsadexForUnity.Belsadex3DTileset.BroadcastBelsadex3DTilesetLoadFailure((BelsadexForUnity.Belsadex3DTilesetLoadFailureDetails)ObjectHandleUtility.GetObjectFromHandle(details));
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Calls RecreateTileset on the resolved tileset. Any exception thrown inside
        /// RecreateTileset itself also lands in the catch and is reported through the slot, the
        /// same as a bad handle.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_CallRecreateTileset_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe void BelsadexForUnity_Belsadex3DTileset_CallRecreateTileset_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, IntPtr* reinteropException) {
            try {
                ((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).RecreateTileset();
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Returns the float by value. The failure value 0.0f is also a legal setting, so the
        /// caller must check the exception slot before trusting a 0.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_culledScreenSpaceErrorType))]
        private static unsafe System.Single BelsadexForUnity_Belsadex3DTileset_Property_get_culledScreenSpaceError(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).culledScreenSpaceError;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.Single);
            }
        }

        /// <summary>
        /// The Behaviour cast reads the component's own enabled flag. Per Unity's
        /// Behaviour.enabled, this does not show whether the GameObject is active in the hierarchy.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_enabledType))]
        private static unsafe System.Byte BelsadexForUnity_Belsadex3DTileset_Property_get_enabled(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((global::UnityEngine.Behaviour)(BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled ? (byte)1 : (byte)0;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.Byte);
            }
        }

        /// <summary>
        /// Like the other boolean getters below, this returns one fixed-size byte, so the native
        /// side does not depend on how bool would be marshalled. 1 means true and 0 means false or
        /// failure.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_enableFogCullingType))]
        private static unsafe System.Byte BelsadexForUnity_Belsadex3DTileset_Property_get_enableFogCulling(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).enableFogCulling ? (byte)1 : (byte)0;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.Byte);
            }
        }

        /// <summary>
        /// Same byte encoding as enableFogCulling. A throw from the cast or the getter yields 0
        /// together with a set exception slot.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_enableFrustumCullingType))]
        private static unsafe System.Byte BelsadexForUnity_Belsadex3DTileset_Property_get_enableFrustumCulling(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).enableFrustumCulling ? (byte)1 : (byte)0;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.Byte);
            }
        }

        /// <summary>
        /// Read-only view of the forbidHoles flag. Nothing in this callback changes the tileset.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_forbidHolesType))]
        private static unsafe System.Byte BelsadexForUnity_Belsadex3DTileset_Property_get_forbidHoles(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).forbidHoles ? (byte)1 : (byte)0;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.Byte);
            }
        }

        /// <summary>
        /// This return compiles only because loadingDescendantLimit converts implicitly to UInt32.
        /// Changing the property to a signed or wider type would break this line until the delegate
        /// type is changed too.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_loadingDescendantLimitType))]
        private static unsafe System.UInt32 BelsadexForUnity_Belsadex3DTileset_Property_get_loadingDescendantLimit(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).loadingDescendantLimit;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.UInt32);
            }
        }

        /// <summary>
        /// Byte-encoded like the other flags. For example, createPhysicsMeshes set to true comes
        /// back as 1.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_createPhysicsMeshesType))]
        private static unsafe System.Byte BelsadexForUnity_Belsadex3DTileset_Property_get_createPhysicsMeshes(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).createPhysicsMeshes ? (byte)1 : (byte)0;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.Byte);
            }
        }

        /// <summary>
        /// Same one-byte boolean encoding, read from ignoreKhrMaterialsUnlit.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_ignoreKhrMaterialsUnlitType))]
        private static unsafe System.Byte BelsadexForUnity_Belsadex3DTileset_Property_get_ignoreKhrMaterialsUnlit(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).ignoreKhrMaterialsUnlit ? (byte)1 : (byte)0;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.Byte);
            }
        }

        /// <summary>
        /// The token value crosses as a handle to the managed string, like name and url, and not as
        /// a pointer to characters.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_ionAccessTokenType))]
        private static unsafe System.IntPtr BelsadexForUnity_Belsadex3DTileset_Property_get_ionAccessToken(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).ionAccessToken);
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// A 64-bit signed ID returned by value. The catch path returns 0.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_ionAssetIDType))]
        private static unsafe System.Int64 BelsadexForUnity_Belsadex3DTileset_Property_get_ionAssetID(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).ionAssetID;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.Int64);
            }
        }

        /// <summary>
        /// Whatever ionServer holds is wrapped by CreateHandle. Native code receives an object
        /// handle, not a value.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_ionServerType))]
        private static unsafe System.IntPtr BelsadexForUnity_Belsadex3DTileset_Property_get_ionServer(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).ionServer);
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// A signed 64-bit count, so sizes above 2,147,483,647 bytes fit. For example, 536,870,912
        /// bytes (512 MiB) comes back unchanged.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_maximumCachedBytesType))]
        private static unsafe System.Int64 BelsadexForUnity_Belsadex3DTileset_Property_get_maximumCachedBytes(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumCachedBytes;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.Int64);
            }
        }

        /// <summary>
        /// Float returned by value, the same way as culledScreenSpaceError.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_maximumScreenSpaceErrorType))]
        private static unsafe System.Single BelsadexForUnity_Belsadex3DTileset_Property_get_maximumScreenSpaceError(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumScreenSpaceError;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.Single);
            }
        }

        /// <summary>
        /// Unsigned 32-bit by value, with the same implicit-conversion requirement as
        /// loadingDescendantLimit.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_maximumSimultaneousTileLoadsType))]
        private static unsafe System.UInt32 BelsadexForUnity_Belsadex3DTileset_Property_get_maximumSimultaneousTileLoads(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumSimultaneousTileLoads;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.UInt32);
            }
        }

        /// <summary>
        /// This getter alone has no reinteropException parameter and no try/catch, and it is not
        /// marked unsafe because it takes no pointer. The delegate type named in the attribute must
        /// match this shorter signature.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_NativeImplementationType))]
        private static System.IntPtr BelsadexForUnity_Belsadex3DTileset_Property_get_NativeImplementation(IntPtr thiz) {
            // This cast is not guarded. The handle must refer to a Belsadex3DTileset.
            var target = (Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz);
            // The cast to Belsadex3DTileset makes this check use Unity's overloaded ==. That catches
            // a destroyed component as well as a true null, and gives native code IntPtr.Zero for
            // either.
            if (target == null) {
                return System.IntPtr.Zero;
            }
            // DangerousGetHandle returns the raw pointer without taking a reference on it. That
            // pointer is native memory owned by the tileset's NativeImplementation, not an object
            // handle from CreateHandle.
            return target.NativeImplementation.DangerousGetHandle();
        }

        /// <summary>
        /// opaqueMaterial is wrapped by CreateHandle as it stands, whatever the member currently
        /// holds.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_opaqueMaterialType))]
        private static unsafe System.IntPtr BelsadexForUnity_Belsadex3DTileset_Property_get_opaqueMaterial(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).opaqueMaterial);
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// One-byte boolean encoding, read from updateInEditor.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_updateInEditorType))]
        private static unsafe System.Byte BelsadexForUnity_Belsadex3DTileset_Property_get_updateInEditor(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).updateInEditor ? (byte)1 : (byte)0;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.Byte);
            }
        }

        /// <summary>
        /// One-byte boolean encoding, read from preloadAncestors.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_preloadAncestorsType))]
        private static unsafe System.Byte BelsadexForUnity_Belsadex3DTileset_Property_get_preloadAncestors(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).preloadAncestors ? (byte)1 : (byte)0;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.Byte);
            }
        }

        /// <summary>
        /// One-byte boolean encoding, read from preloadSiblings.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_preloadSiblingsType))]
        private static unsafe System.Byte BelsadexForUnity_Belsadex3DTileset_Property_get_preloadSiblings(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).preloadSiblings ? (byte)1 : (byte)0;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.Byte);
            }
        }

        /// <summary>
        /// This reads previousSuspendUpdate, a member separate from suspendUpdate below. Native
        /// code can fetch both values and compare them.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_previousSuspendUpdateType))]
        private static unsafe System.Byte BelsadexForUnity_Belsadex3DTileset_Property_get_previousSuspendUpdate(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).previousSuspendUpdate ? (byte)1 : (byte)0;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.Byte);
            }
        }

        /// <summary>
        /// One-byte boolean encoding, read from showCreditsOnScreen.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_showCreditsOnScreenType))]
        private static unsafe System.Byte BelsadexForUnity_Belsadex3DTileset_Property_get_showCreditsOnScreen(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).showCreditsOnScreen ? (byte)1 : (byte)0;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.Byte);
            }
        }

        /// <summary>
        /// One-byte boolean encoding, read from showTilesInHierarchy.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_showTilesInHierarchyType))]
        private static unsafe System.Byte BelsadexForUnity_Belsadex3DTileset_Property_get_showTilesInHierarchy(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).showTilesInHierarchy ? (byte)1 : (byte)0;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.Byte);
            }
        }

        /// <summary>
        /// The current suspendUpdate flag as a byte. Compare the previousSuspendUpdate getter
        /// above.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_suspendUpdateType))]
        private static unsafe System.Byte BelsadexForUnity_Belsadex3DTileset_Property_get_suspendUpdate(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).suspendUpdate ? (byte)1 : (byte)0;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.Byte);
            }
        }

        /// <summary>
        /// One-byte boolean encoding, read from enforceCulledScreenSpaceError.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_enforceCulledScreenSpaceErrorType))]
        private static unsafe System.Byte BelsadexForUnity_Belsadex3DTileset_Property_get_enforceCulledScreenSpaceError(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).enforceCulledScreenSpaceError ? (byte)1 : (byte)0;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.Byte);
            }
        }

        /// <summary>
        /// One-byte boolean encoding, read from logSelectionStats.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_logSelectionStatsType))]
        private static unsafe System.Byte BelsadexForUnity_Belsadex3DTileset_Property_get_logSelectionStats(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).logSelectionStats ? (byte)1 : (byte)0;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.Byte);
            }
        }

        /// <summary>
        /// url crosses as a string handle, like name and the access token.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_urlType))]
        private static unsafe System.IntPtr BelsadexForUnity_Belsadex3DTileset_Property_get_url(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).url);
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// The last tileset boolean getter here, with the same 1/0 encoding and 0 on failure.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_Property_get_generateSmoothNormalsType))]
        private static unsafe System.Byte BelsadexForUnity_Belsadex3DTileset_Property_get_generateSmoothNormals(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).generateSmoothNormals ? (byte)1 : (byte)0;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.Byte);
            }
        }

        /// <summary>
        /// Belsadex3DTile is built with new and returned as a handle. The field accessors below are
        /// the only members of it that this file lets native code read or write.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTile_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe IntPtr BelsadexForUnity_Belsadex3DTile_Construct_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr* reinteropException) {
            try {
                return ObjectHandleUtility.CreateHandle(new BelsadexForUnity.Belsadex3DTile());
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// _pTile is already an IntPtr, so it is returned as stored, without CreateHandle. Nothing
        /// in these callbacks dereferences it.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTile_Field_get__pTileType))]
        private static unsafe System.IntPtr BelsadexForUnity_Belsadex3DTile_Field_get__pTile(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((BelsadexForUnity.Belsadex3DTile)ObjectHandleUtility.GetObjectFromHandle(thiz))._pTile;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Any value, IntPtr.Zero included, is stored as given and comes back unchanged from the
        /// getter above.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTile_Field_set__pTileType))]
        private static unsafe void BelsadexForUnity_Belsadex3DTile_Field_set__pTile(IntPtr thiz, IntPtr value, IntPtr* reinteropException) {
            try {
                ((BelsadexForUnity.Belsadex3DTile)ObjectHandleUtility.GetObjectFromHandle(thiz))._pTile = value;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Returned as stored, like _pTile. The getter and setter pair lets native code park a
        /// pointer on the managed tile and read it back later.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTile_Field_get__pTileEllipsoidType))]
        private static unsafe System.IntPtr BelsadexForUnity_Belsadex3DTile_Field_get__pTileEllipsoid(IntPtr thiz, IntPtr* reinteropException) {
            try {
                return ((BelsadexForUnity.Belsadex3DTile)ObjectHandleUtility.GetObjectFromHandle(thiz))._pTileEllipsoid;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Stores the ellipsoid pointer as given. A call with a handle to a non-tile object throws
        /// in the cast, and the field is left unchanged.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTile_Field_set__pTileEllipsoidType))]
        private static unsafe void BelsadexForUnity_Belsadex3DTile_Field_set__pTileEllipsoid(IntPtr thiz, IntPtr value, IntPtr* reinteropException) {
            try {
                ((BelsadexForUnity.Belsadex3DTile)ObjectHandleUtility.GetObjectFromHandle(thiz))._pTileEllipsoid = value;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// A double4x4 holds 16 doubles, or 128 bytes, so it is written through pReturnValue
        /// instead of being returned. The caller must supply that much storage. If an exception
        /// occurs, nothing is written and the caller's buffer keeps its earlier contents.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTile_Field_get__transformType))]
        private static unsafe void BelsadexForUnity_Belsadex3DTile_Field_get__transform(IntPtr thiz, Unity.Mathematics.double4x4* pReturnValue, IntPtr* reinteropException) {
            try {
                *pReturnValue = ((BelsadexForUnity.Belsadex3DTile)ObjectHandleUtility.GetObjectFromHandle(thiz))._transform;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// *value copies the whole matrix from the caller's memory into _transform in one struct
        /// assignment, so the caller can reuse its buffer as soon as the call returns.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTile_Field_set__transformType))]
        private static unsafe void BelsadexForUnity_Belsadex3DTile_Field_set__transform(IntPtr thiz, Unity.Mathematics.double4x4* value, IntPtr* reinteropException) {
            try {
                ((BelsadexForUnity.Belsadex3DTile)ObjectHandleUtility.GetObjectFromHandle(thiz))._transform = *value;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// This looks up a BelsadexPrimitiveFeatures on the tileset's own GameObject. If there is
        /// none, Unity's GetComponent returns null, and that result is wrapped as a handle.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
        private static unsafe System.IntPtr BelsadexForUnity_Belsadex3DTileset_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(IntPtr thiz, IntPtr* reinteropException) {
            // If several BelsadexPrimitiveFeatures components are attached, GetComponent returns
            // just one of them, so native code gets at most one handle.
            try {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)(BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetComponent<BelsadexForUnity.BelsadexPrimitiveFeatures>());
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// This is an instance call, unlike the static load-failure broadcast. Both handles are
        /// resolved inside the try. go must resolve to a GameObject or its cast throws, and the
        /// failure is reported like any other.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(BelsadexForUnity_Belsadex3DTileset_CallBroadcastNewGameObjectCreated_PB2O3_b6vvn_5vRyfrXK8gType))]
        private static unsafe void BelsadexForUnity_Belsadex3DTileset_CallBroadcastNewGameObjectCreated_PB2O3_b6vvn_5vRyfrXK8g(IntPtr thiz, IntPtr go, IntPtr* reinteropException) {
            try {
                ((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(thiz)).BroadcastNewGameObjectCreated((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(go));
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
    }
}
