/*
 * Exposes members of BelsadexFeatureIdTexture and BelsadexGeoreference to native code as static
 * callbacks that take object handles instead of managed references. Each callback resolves its
 * handles with ObjectHandleUtility.GetObjectFromHandle, casts the result, touches one member, and
 * converts the answer back. Primitives and enums pass by value, bools become a byte 1 or 0,
 * reference results become new handles, and the matrix is written through a caller-supplied
 * pointer. Exceptions thrown inside a try are turned into a handle and stored in the caller's
 * reinteropException slot, and a zero or default value is returned, so the native caller must
 * check that slot after each call. The two NativeImplementation getters take no slot and have no
 * try block.
 */
#nullable enable

using System;

namespace Reinterop {
    internal partial class ReinteropInitializer {

        /// <summary>
        /// The attribute marks this static method as one that native code may call through a
        /// function pointer under AOT compilation; its type argument names the delegate type whose
        /// signature this method must match exactly.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdTexture_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexFeatureIdTexture_Construct_1B2M2Y8AsgTpgAmY7PhCfg(nint* reinteropException) {
            // The new BelsadexFeatureIdTexture is reachable from native code only through the handle
            // created here. If the constructor throws, the caller gets IntPtr.Zero and must read
            // the exception slot.
            try {
                return ObjectHandleUtility.CreateHandle(new BelsadexForUnity.BelsadexFeatureIdTexture());
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// Returns the long directly rather than through a handle, since a primitive crosses the
        /// boundary as is.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdTexture_Property_get_featureCountType))]
        unsafe private static long BelsadexForUnity_BelsadexFeatureIdTexture_Property_get_featureCount(nint thiz, nint* reinteropException) {
            try {
                // If thiz resolves to an object of another type, the cast throws
                // InvalidCastException. If it resolves to null, reading featureCount throws
                // NullReferenceException. Both exceptions land in the catch below.
                var toReturn = ((BelsadexForUnity.BelsadexFeatureIdTexture)ObjectHandleUtility.GetObjectFromHandle(thiz)).featureCount;
                return toReturn;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // The default here is 0, which is also a legal feature count, so the return value
                // alone cannot tell success from failure; only the exception slot can.
                return default;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdTexture_Property_get_labelType))]
        unsafe private static nint BelsadexForUnity_BelsadexFeatureIdTexture_Property_get_label(nint thiz, nint* reinteropException) {
            // The label is a reference type, so the string is handed out as a new handle instead
            // of a pointer to its characters.
            try {
                var toReturn = ((BelsadexForUnity.BelsadexFeatureIdTexture)ObjectHandleUtility.GetObjectFromHandle(thiz)).label;
                // Native code gets a handle here, not the text itself, and must resolve that
                // handle to read the string.
                return ObjectHandleUtility.CreateHandle(toReturn);
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// Unlike the other callbacks, this getter has no exception slot and no try block.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdTexture_Property_get_NativeImplementationType))]
        unsafe private static nint BelsadexForUnity_BelsadexFeatureIdTexture_Property_get_NativeImplementation(nint thiz) {
            var calledMember = ((BelsadexForUnity.BelsadexFeatureIdTexture)ObjectHandleUtility.GetObjectFromHandle(thiz));
            // `is null` tests only for a null reference and ignores any overloaded == operator,
            // unlike the == test in the matching BelsadexGeoreference getter. When the object
            // exists, the raw handle value of NativeImplementation is returned as an nint.
            if (calledMember is null) { return IntPtr.Zero; } else { return calledMember.NativeImplementation.DangerousGetHandle(); }
        }
        /// <summary>
        /// Same shape as the featureCount getter: the long is returned by value, and 0 comes back
        /// on failure.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdTexture_Property_get_nullFeatureIdType))]
        unsafe private static long BelsadexForUnity_BelsadexFeatureIdTexture_Property_get_nullFeatureId(nint thiz, nint* reinteropException) {
            try {
                var toReturn = ((BelsadexForUnity.BelsadexFeatureIdTexture)ObjectHandleUtility.GetObjectFromHandle(thiz)).nullFeatureId;
                return toReturn;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // A failed read returns 0, which cannot be told apart from a stored nullFeatureId
                // of 0 without checking the exception slot.
                return default;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdTexture_Property_get_propertyTableIndexType))]
        unsafe private static long BelsadexForUnity_BelsadexFeatureIdTexture_Property_get_propertyTableIndex(nint thiz, nint* reinteropException) {
            // A failed cast or a null object is reported through the slot, and 0 is returned.
            try {
                var toReturn = ((BelsadexForUnity.BelsadexFeatureIdTexture)ObjectHandleUtility.GetObjectFromHandle(thiz)).propertyTableIndex;
                return toReturn;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        /// <summary>
        /// The status enum crosses by value, using its underlying integer representation.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdTexture_Property_get_statusType))]
        unsafe private static BelsadexForUnity.BelsadexFeatureIdTextureStatus BelsadexForUnity_BelsadexFeatureIdTexture_Property_get_status(nint thiz, nint* reinteropException) {
            try {
                var toReturn = ((BelsadexForUnity.BelsadexFeatureIdTexture)ObjectHandleUtility.GetObjectFromHandle(thiz)).status;
                return toReturn;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // On failure this is the enum value 0, whether or not a named member of
                // BelsadexFeatureIdTextureStatus has that value.
                return default;
            }
        }
        /// <summary>
        /// Setters return nothing, so the exception slot is the only way the caller learns that the
        /// assignment failed.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdTexture_Property_set_featureCountType))]
        unsafe private static void BelsadexForUnity_BelsadexFeatureIdTexture_Property_set_featureCount(nint thiz, long value, nint* reinteropException) {
            // If the cast of thiz fails, the exception is thrown before the property setter runs,
            // so featureCount keeps its old value.
            try {
                ((BelsadexForUnity.BelsadexFeatureIdTexture)ObjectHandleUtility.GetObjectFromHandle(thiz)).featureCount = value;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// The new label arrives as a handle. C# evaluates thiz first, then casts value to string,
        /// and only then calls the setter.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdTexture_Property_set_labelType))]
        unsafe private static void BelsadexForUnity_BelsadexFeatureIdTexture_Property_set_label(nint thiz, nint value, nint* reinteropException) {
            // If value resolves to something other than a string, the cast throws before the
            // setter runs, so the label is left unchanged and the exception goes to the slot.
            try {
                ((BelsadexForUnity.BelsadexFeatureIdTexture)ObjectHandleUtility.GetObjectFromHandle(thiz)).label = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// Copies the long straight into nullFeatureId. This layer does no range or sentinel check.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdTexture_Property_set_nullFeatureIdType))]
        unsafe private static void BelsadexForUnity_BelsadexFeatureIdTexture_Property_set_nullFeatureId(nint thiz, long value, nint* reinteropException) {
            try {
                ((BelsadexForUnity.BelsadexFeatureIdTexture)ObjectHandleUtility.GetObjectFromHandle(thiz)).nullFeatureId = value;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// The long is assigned without any bounds check here, so any validation is left to the
        /// propertyTableIndex setter itself.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdTexture_Property_set_propertyTableIndexType))]
        unsafe private static void BelsadexForUnity_BelsadexFeatureIdTexture_Property_set_propertyTableIndex(nint thiz, long value, nint* reinteropException) {
            try {
                ((BelsadexForUnity.BelsadexFeatureIdTexture)ObjectHandleUtility.GetObjectFromHandle(thiz)).propertyTableIndex = value;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// The enum value is assigned as received, and C# does not check that it matches a defined
        /// member.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdTexture_Property_set_statusType))]
        unsafe private static void BelsadexForUnity_BelsadexFeatureIdTexture_Property_set_status(nint thiz, BelsadexForUnity.BelsadexFeatureIdTextureStatus value, nint* reinteropException) {
            try {
                ((BelsadexForUnity.BelsadexFeatureIdTexture)ObjectHandleUtility.GetObjectFromHandle(thiz)).status = value;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// Subscribes a managed System.Action, passed in as a handle, to the changed event of the
        /// georeference.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Calladd_changed_lHaT5LN6vSYwmLLE2__7bOwType))]
        unsafe private static void BelsadexForUnity_BelsadexGeoreference_Calladd_changed_lHaT5LN6vSYwmLLE2__7bOw(nint thiz, nint value, nint* reinteropException) {
            // The value handle must resolve to System.Action, otherwise the cast throws and
            // nothing is subscribed. To unsubscribe later, native code must pass a delegate equal
            // to this one to the remove callback below.
            try {
                ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).changed += (System.Action)ObjectHandleUtility.GetObjectFromHandle(value);
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// GetComponent looks only on the georeference's own GameObject. It returns null when no
        /// BelsadexPrimitiveFeatures component is attached there.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
        unsafe private static nint BelsadexForUnity_BelsadexGeoreference_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(nint thiz, nint* reinteropException) {
            try {
                var toReturn = ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetComponent<BelsadexForUnity.BelsadexPrimitiveFeatures>();
                return ObjectHandleUtility.CreateHandle(toReturn);
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// GetInstanceID is Unity's integer identity for the object, and it is returned by value.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        unsafe private static int BelsadexForUnity_BelsadexGeoreference_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(nint thiz, nint* reinteropException) {
            try {
                var toReturn = ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
                return toReturn;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // A failure returns 0 here, so the slot has to be checked before the id is used.
                return default;
            }
        }
        /// <summary>
        /// MoveOrigin takes no arguments and returns nothing, so a failure inside it shows up only
        /// in the exception slot.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_CallMoveOrigin_1B2M2Y8AsgTpgAmY7PhCfgType))]
        unsafe private static void BelsadexForUnity_BelsadexGeoreference_CallMoveOrigin_1B2M2Y8AsgTpgAmY7PhCfg(nint thiz, nint* reinteropException) {
            try {
                ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).MoveOrigin();
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// Compares two handles as Unity objects rather than as georeferences, so any
        /// UnityEngine.Object subtype is accepted for either operand.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        unsafe private static byte BelsadexForUnity_BelsadexGeoreference_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(nint x, nint y, nint* reinteropException) {
            try {
                // Casting both sides to UnityEngine.Object makes the compiler bind Unity's
                // overloaded ==, which treats a destroyed object as equal to null. For example, if
                // x resolves to a destroyed georeference and y resolves to null, the result is
                // true and 1 is returned. If either handle resolves to a non-Unity object, the
                // cast throws.
                var toReturn = (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y);
                // The bool is sent as a byte, 1 or 0, so the native side sees a fixed one-byte
                // value.
                return toReturn ? (byte)1 : (byte)0;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // On failure this returns 0, which reads as "not equal", so a false answer still
                // needs the exception slot checked.
                return default;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        unsafe private static byte BelsadexForUnity_BelsadexGeoreference_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(nint x, nint y, nint* reinteropException) {
            try {
                // This is the exact negation of the equality callback above, also using Unity's
                // overloaded operator through the casts.
                var toReturn = (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) != (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y);
                return toReturn ? (byte)1 : (byte)0;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        /// <summary>
        /// Unsubscribes a delegate from changed. It pairs with the add callback above.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Callremove_changed_lHaT5LN6vSYwmLLE2__7bOwType))]
        unsafe private static void BelsadexForUnity_BelsadexGeoreference_Callremove_changed_lHaT5LN6vSYwmLLE2__7bOw(nint thiz, nint value, nint* reinteropException) {
            // Removal only matches a delegate equal to one that was added, so the native side
            // should pass back the same Action it subscribed.
            try {
                ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).changed -= (System.Action)ObjectHandleUtility.GetObjectFromHandle(value);
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// Starts a Unity coroutine on the georeference from an enumerator supplied as a handle.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType))]
        unsafe private static nint BelsadexForUnity_BelsadexGeoreference_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTw(nint thiz, nint routine, nint* reinteropException) {
            try {
                // routine must resolve to System.Collections.IEnumerator, otherwise the cast
                // throws. Unity's StartCoroutine runs the enumerator up to its first yield during
                // this call, so managed code can run before the handle is returned.
                var toReturn = ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).StartCoroutine((System.Collections.IEnumerator)ObjectHandleUtility.GetObjectFromHandle(routine));
                // The Coroutine object that Unity returns is wrapped in a handle, which lets
                // native code hold on to the running coroutine.
                return ObjectHandleUtility.CreateHandle(toReturn);
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// The double4x4 is written through pReturnValue instead of being returned. pReturnValue
        /// must point to writable space for the whole matrix of sixteen doubles.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_get_ecefToLocalMatrixType))]
        unsafe private static void BelsadexForUnity_BelsadexGeoreference_Property_get_ecefToLocalMatrix(nint thiz, Unity.Mathematics.double4x4* pReturnValue, nint* reinteropException) {
            try {
                // If reading the property throws, the write below never happens, so the caller's
                // buffer keeps whatever it held before.
                var toReturn = ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).ecefToLocalMatrix;
                *pReturnValue = toReturn;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// The three ecef getters return doubles. A failure returns 0.0, which is also a valid
        /// coordinate, so the slot decides whether the value is real.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_get_ecefXType))]
        unsafe private static double BelsadexForUnity_BelsadexGeoreference_Property_get_ecefX(nint thiz, nint* reinteropException) {
            try {
                var toReturn = ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).ecefX;
                return toReturn;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        /// <summary>
        /// Same pattern as ecefX, applied to the Y component.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_get_ecefYType))]
        unsafe private static double BelsadexForUnity_BelsadexGeoreference_Property_get_ecefY(nint thiz, nint* reinteropException) {
            try {
                var toReturn = ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).ecefY;
                return toReturn;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        /// <summary>
        /// Same pattern as ecefX, applied to the Z component.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_get_ecefZType))]
        unsafe private static double BelsadexForUnity_BelsadexGeoreference_Property_get_ecefZ(nint thiz, nint* reinteropException) {
            try {
                var toReturn = ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).ecefZ;
                return toReturn;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        /// <summary>
        /// The ellipsoid is a reference, so native code receives a handle to it and not a copy of
        /// its data.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_get_ellipsoidType))]
        unsafe private static nint BelsadexForUnity_BelsadexGeoreference_Property_get_ellipsoid(nint thiz, nint* reinteropException) {
            try {
                var toReturn = ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).ellipsoid;
                return ObjectHandleUtility.CreateHandle(toReturn);
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_get_enabledType))]
        unsafe private static byte BelsadexForUnity_BelsadexGeoreference_Property_get_enabled(nint thiz, nint* reinteropException) {
            try {
                // The inner cast checks the runtime type. The outer cast to UnityEngine.Behaviour
                // only picks that base class's enabled property.
                var toReturn = ((UnityEngine.Behaviour)(BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled;
                // Converts the bool to a byte, 1 or 0, in the same way as the equality callbacks.
                return toReturn ? (byte)1 : (byte)0;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_get_gameObjectType))]
        unsafe private static nint BelsadexForUnity_BelsadexGeoreference_Property_get_gameObject(nint thiz, nint* reinteropException) {
            try {
                // Reaches gameObject through UnityEngine.Component and returns it as a handle.
                var toReturn = ((UnityEngine.Component)(BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).gameObject;
                return ObjectHandleUtility.CreateHandle(toReturn);
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// height is returned as a double by value, and 0.0 on failure.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_get_heightType))]
        unsafe private static double BelsadexForUnity_BelsadexGeoreference_Property_get_height(nint thiz, nint* reinteropException) {
            try {
                var toReturn = ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).height;
                return toReturn;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_get_hideFlagsType))]
        unsafe private static UnityEngine.HideFlags BelsadexForUnity_BelsadexGeoreference_Property_get_hideFlags(nint thiz, nint* reinteropException) {
            try {
                // Reads hideFlags through UnityEngine.Object and returns the flag enum by value.
                var toReturn = ((UnityEngine.Object)(BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
                return toReturn;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        /// <summary>
        /// Latitude and longitude are returned unchanged as doubles. This code applies no unit
        /// conversion or range check.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_get_latitudeType))]
        unsafe private static double BelsadexForUnity_BelsadexGeoreference_Property_get_latitude(nint thiz, nint* reinteropException) {
            try {
                var toReturn = ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).latitude;
                return toReturn;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_get_longitudeType))]
        unsafe private static double BelsadexForUnity_BelsadexGeoreference_Property_get_longitude(nint thiz, nint* reinteropException) {
            try {
                var toReturn = ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).longitude;
                return toReturn;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        /// <summary>
        /// The name string is read through UnityEngine.Object and handed out as a new handle.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_get_nameType))]
        unsafe private static nint BelsadexForUnity_BelsadexGeoreference_Property_get_name(nint thiz, nint* reinteropException) {
            try {
                var toReturn = ((UnityEngine.Object)(BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).name;
                return ObjectHandleUtility.CreateHandle(toReturn);
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_get_NativeImplementationType))]
        unsafe private static nint BelsadexForUnity_BelsadexGeoreference_Property_get_NativeImplementation(nint thiz) {
            var calledMember = ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz));
            // Here the test is `==` on BelsadexGeoreference. That uses Unity's overloaded operator,
            // so a destroyed component is treated as null and yields IntPtr.Zero.
            if (calledMember == null) { return IntPtr.Zero; } else { return calledMember.NativeImplementation.DangerousGetHandle(); }
        }
        /// <summary>
        /// The originAuthority enum crosses by value. On failure the value is the enum's 0.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_get_originAuthorityType))]
        unsafe private static BelsadexForUnity.BelsadexGeoreferenceOriginAuthority BelsadexForUnity_BelsadexGeoreference_Property_get_originAuthority(nint thiz, nint* reinteropException) {
            try {
                var toReturn = ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).originAuthority;
                return toReturn;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        /// <summary>
        /// originPlacement crosses by value in the same way. On failure the result is the enum
        /// value 0.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_get_originPlacementType))]
        unsafe private static BelsadexForUnity.BelsadexGeoreferenceOriginPlacement BelsadexForUnity_BelsadexGeoreference_Property_get_originPlacement(nint thiz, nint* reinteropException) {
            try {
                var toReturn = ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).originPlacement;
                return toReturn;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        /// <summary>
        /// scale is returned as a double. A failure yields 0.0, so the slot has to be checked
        /// before that value is trusted.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_get_scaleType))]
        unsafe private static double BelsadexForUnity_BelsadexGeoreference_Property_get_scale(nint thiz, nint* reinteropException) {
            try {
                var toReturn = ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).scale;
                return toReturn;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        /// <summary>
        /// The transform is reached through UnityEngine.Component and returned as a handle to the
        /// Transform object.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_get_transformType))]
        unsafe private static nint BelsadexForUnity_BelsadexGeoreference_Property_get_transform(nint thiz, nint* reinteropException) {
            try {
                var toReturn = ((UnityEngine.Component)(BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).transform;
                return ObjectHandleUtility.CreateHandle(toReturn);
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// The ecef setters copy one double each into the georeference. A cast failure leaves the
        /// component unchanged.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_set_ecefXType))]
        unsafe private static void BelsadexForUnity_BelsadexGeoreference_Property_set_ecefX(nint thiz, double value, nint* reinteropException) {
            try {
                ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).ecefX = value;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// Same as set_ecefX, for the Y component.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_set_ecefYType))]
        unsafe private static void BelsadexForUnity_BelsadexGeoreference_Property_set_ecefY(nint thiz, double value, nint* reinteropException) {
            try {
                ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).ecefY = value;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// Same as set_ecefX, for the Z component.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_set_ecefZType))]
        unsafe private static void BelsadexForUnity_BelsadexGeoreference_Property_set_ecefZ(nint thiz, double value, nint* reinteropException) {
            try {
                ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).ecefZ = value;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// The value handle must resolve to BelsadexForUnity.BelsadexEllipsoid. Any other type throws,
        /// and the ellipsoid stays as it was.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_set_ellipsoidType))]
        unsafe private static void BelsadexForUnity_BelsadexGeoreference_Property_set_ellipsoid(nint thiz, nint value, nint* reinteropException) {
            try {
                ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).ellipsoid = (BelsadexForUnity.BelsadexEllipsoid)ObjectHandleUtility.GetObjectFromHandle(value);
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// The flag arrives as a byte and is assigned through UnityEngine.Behaviour.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_set_enabledType))]
        unsafe private static void BelsadexForUnity_BelsadexGeoreference_Property_set_enabled(nint thiz, byte value, nint* reinteropException) {
            // Any nonzero byte counts as true. For example, 1 and 2 both enable the component, and
            // only 0 disables it.
            try {
                ((UnityEngine.Behaviour)(BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled = value != 0;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// Assigns height as given. This wrapper does no validation.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_set_heightType))]
        unsafe private static void BelsadexForUnity_BelsadexGeoreference_Property_set_height(nint thiz, double value, nint* reinteropException) {
            try {
                ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).height = value;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// HideFlags is a flag enum, so any combination of bits passes through unchanged.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_set_hideFlagsType))]
        unsafe private static void BelsadexForUnity_BelsadexGeoreference_Property_set_hideFlags(nint thiz, UnityEngine.HideFlags value, nint* reinteropException) {
            try {
                ((UnityEngine.Object)(BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// Any double is passed on to the latitude setter; this layer performs no range check.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_set_latitudeType))]
        unsafe private static void BelsadexForUnity_BelsadexGeoreference_Property_set_latitude(nint thiz, double value, nint* reinteropException) {
            try {
                ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).latitude = value;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// Like the latitude setter, the longitude value is forwarded without any checks.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_set_longitudeType))]
        unsafe private static void BelsadexForUnity_BelsadexGeoreference_Property_set_longitude(nint thiz, double value, nint* reinteropException) {
            try {
                ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).longitude = value;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// The new name arrives as a string handle and is assigned through UnityEngine.Object.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_set_nameType))]
        unsafe private static void BelsadexForUnity_BelsadexGeoreference_Property_set_name(nint thiz, nint value, nint* reinteropException) {
            // A value that does not resolve to a string throws at the cast, so the name keeps its
            // old value.
            try {
                ((UnityEngine.Object)(BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// The enum value is assigned as received. C# does not check that it is a defined
        /// BelsadexGeoreferenceOriginAuthority member.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_set_originAuthorityType))]
        unsafe private static void BelsadexForUnity_BelsadexGeoreference_Property_set_originAuthority(nint thiz, BelsadexForUnity.BelsadexGeoreferenceOriginAuthority value, nint* reinteropException) {
            try {
                ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).originAuthority = value;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// Same pattern as originAuthority: the value is stored as received and any failure goes to
        /// the slot.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_set_originPlacementType))]
        unsafe private static void BelsadexForUnity_BelsadexGeoreference_Property_set_originPlacement(nint thiz, BelsadexForUnity.BelsadexGeoreferenceOriginPlacement value, nint* reinteropException) {
            try {
                ((BelsadexForUnity.BelsadexGeoreference)ObjectHandleUtility.GetObjectFromHandle(thiz)).originPlacement = value;
            } catch (System.Exception e) {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
    }
}
