/*
 * Exposes Unity engine members to native code as static callbacks that can be called through
 * function pointers: Application statics, the AsyncOperation.completed event, and Behaviour,
 * Camera and Component properties and methods. Each callback is paired with a private delegate
 * type that spells out its native signature for the MonoPInvokeCallback attribute. Managed objects
 * cross the boundary as IntPtr handles. Incoming handles are turned back into objects with
 * ObjectHandleUtility.GetObjectFromHandle and cast to the expected type, and managed results are
 * wrapped with ObjectHandleUtility.CreateHandle. Booleans travel as bytes and structs travel
 * through pointers. Any exception is stored as a handle in *reinteropException while the callback
 * returns its type's default; the callbacks hold no state of their own.
 */
using System;
using Reinterop;
using SharedInteropPrimitives;

#pragma warning disable 0109 // new keyword not required, but we always do that in case it is required.
#nullable enable
namespace Reinterop
{
    partial class ReinteropInitializer
    {
        /// <summary>
        /// Native-facing signature for the isEditor getter. The attribute on the next method names
        /// this type so the AOT compiler can emit a native entry point of exactly this shape. The
        /// property is static, so the only parameter is the slot that receives an exception handle.
        /// </summary>
        private unsafe delegate System.Byte UnityEngine_Application_Property_get_isEditorType(IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Application_Property_get_isEditorType))]
        private static unsafe System.Byte UnityEngine_Application_Property_get_isEditor(IntPtr* reinteropException)
        {
            // The try/catch keeps any managed exception from unwinding into the native caller. The
            // exception becomes a handle written to *reinteropException. On success that slot is
            // not written at all, so the caller must clear it before the call if it uses it to
            // detect failure.
            try
            {
                // A bool is sent as a single byte, 1 for true and 0 for false, so the native side
                // reads a fixed-size value.
                return UnityEngine.Application.isEditor ? (byte)1 : (byte)0;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // On failure the caller gets 0, which reads as false. Only the exception slot can
                // tell an error apart from a real false.
                return default;
            }
        }

        /// <summary>
        /// RuntimePlatform is an enum, so it is returned by value as its underlying integer and
        /// needs no handle.
        /// </summary>
        private unsafe delegate UnityEngine.RuntimePlatform UnityEngine_Application_Property_get_platformType(IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Application_Property_get_platformType))]
        private static unsafe UnityEngine.RuntimePlatform UnityEngine_Application_Property_get_platform(IntPtr* reinteropException)
        {
            try
            {
                return UnityEngine.Application.platform;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // default is the enum member whose underlying value is 0, which looks the same as
                // a genuine result of that value. The exception slot is the only failure signal.
                return default;
            }
        }

        /// <summary>
        /// A string is a reference type, so the getter returns a handle to the managed string
        /// instead of copying characters into native memory.
        /// </summary>
        private unsafe delegate IntPtr /* (managed string) */ UnityEngine_Application_Property_get_productNameType(IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Application_Property_get_productNameType))]
        private static unsafe IntPtr /* (managed string) */ UnityEngine_Application_Property_get_productName(IntPtr* reinteropException)
        {
            try
            {
                // The string is wrapped in a handle before it is returned, the same way any other
                // managed object result is.
                return ObjectHandleUtility.CreateHandle(UnityEngine.Application.productName);
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // default for IntPtr is IntPtr.Zero, returned in place of a handle when reading
                // the property throws.
                return default;
            }
        }

        /// <summary>
        /// Same handle-returning pattern as the product name getter, applied to
        /// Application.temporaryCachePath.
        /// </summary>
        private unsafe delegate IntPtr /* (managed string) */ UnityEngine_Application_Property_get_temporaryCachePathType(IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Application_Property_get_temporaryCachePathType))]
        private static unsafe IntPtr /* (managed string) */ UnityEngine_Application_Property_get_temporaryCachePath(IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(UnityEngine.Application.temporaryCachePath);
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return default;
            }
        }

        /// <summary>
        /// Same handle-returning pattern, applied to Application.unityVersion.
        /// </summary>
        private unsafe delegate IntPtr /* (managed string) */ UnityEngine_Application_Property_get_unityVersionType(IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Application_Property_get_unityVersionType))]
        private static unsafe IntPtr /* (managed string) */ UnityEngine_Application_Property_get_unityVersion(IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(UnityEngine.Application.unityVersion);
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return default;
            }
        }

        /// <summary>
        /// Same handle-returning pattern, applied to Application.version.
        /// </summary>
        private unsafe delegate IntPtr /* (managed string) */ UnityEngine_Application_Property_get_versionType(IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Application_Property_get_versionType))]
        private static unsafe IntPtr /* (managed string) */ UnityEngine_Application_Property_get_version(IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(UnityEngine.Application.version);
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return default;
            }
        }

        /// <summary>
        /// Add accessor for the AsyncOperation.completed event. thiz is a handle to the operation
        /// and value is a handle to a managed Action&lt;AsyncOperation&gt;. Both handles are
        /// resolved and cast before += subscribes the delegate.
        /// </summary>
        private unsafe delegate void UnityEngine_AsyncOperation_Calladd_completed_89b__Riirtgd1Q5mmRzPojAType(IntPtr /* (managed UnityEngine.AsyncOperation) */ thiz, IntPtr /* (reverse pinvoke delegate wrapper) */ value, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_AsyncOperation_Calladd_completed_89b__Riirtgd1Q5mmRzPojAType))]
        private static unsafe void UnityEngine_AsyncOperation_Calladd_completed_89b__Riirtgd1Q5mmRzPojA(IntPtr /* (managed UnityEngine.AsyncOperation) */ thiz, IntPtr /* (reverse pinvoke delegate wrapper) */ value, IntPtr* reinteropException)
        {
            // If either handle does not hold an object of the expected type, the cast throws
            // InvalidCastException. That exception is captured like any other failure, and nothing
            // is subscribed.
            try
            {
                ((UnityEngine.AsyncOperation)ObjectHandleUtility.GetObjectFromHandle(thiz)).completed += (System.Action<UnityEngine.AsyncOperation>)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }

        /// <summary>
        /// Counterpart of the add callback. The -= uses delegate equality, so it only detaches a
        /// delegate that equals the one held by the value handle, for example the same Action that
        /// was earlier passed to the add callback.
        /// </summary>
        private unsafe delegate void UnityEngine_AsyncOperation_Callremove_completed_89b__Riirtgd1Q5mmRzPojAType(IntPtr /* (managed UnityEngine.AsyncOperation) */ thiz, IntPtr /* (reverse pinvoke delegate wrapper) */ value, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_AsyncOperation_Callremove_completed_89b__Riirtgd1Q5mmRzPojAType))]
        private static unsafe void UnityEngine_AsyncOperation_Callremove_completed_89b__Riirtgd1Q5mmRzPojA(IntPtr /* (managed UnityEngine.AsyncOperation) */ thiz, IntPtr /* (reverse pinvoke delegate wrapper) */ value, IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.AsyncOperation)ObjectHandleUtility.GetObjectFromHandle(thiz)).completed -= (System.Action<UnityEngine.AsyncOperation>)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }

        /// <summary>
        /// The component type is fixed in the code to BelsadexForUnity.BelsadexPrimitiveFeatures,
        /// so native code passes only the Behaviour handle. It gets back a handle wrapping whatever
        /// GetComponent returns for that type.
        /// </summary>
        private unsafe delegate IntPtr /* (managed BelsadexForUnity.BelsadexPrimitiveFeatures) */ UnityEngine_Behaviour_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(IntPtr /* (managed UnityEngine.Behaviour) */ thiz, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Behaviour_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
        private static unsafe IntPtr /* (managed BelsadexForUnity.BelsadexPrimitiveFeatures) */ UnityEngine_Behaviour_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(IntPtr /* (managed UnityEngine.Behaviour) */ thiz, IntPtr* reinteropException)
        {
            try
            {
                // The inner cast checks that the handle really holds a Behaviour. The outer cast
                // to Component selects the inherited GetComponent being called.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)(UnityEngine.Behaviour)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetComponent<BelsadexForUnity.BelsadexPrimitiveFeatures>());
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // IntPtr.Zero comes back when the lookup or a cast throws, with the exception
                // recorded in the slot.
                return default;
            }
        }

        /// <summary>
        /// GetInstanceID's Int32 result is a plain value, so it is returned directly without a
        /// handle.
        /// </summary>
        private unsafe delegate System.Int32 UnityEngine_Behaviour_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr /* (managed UnityEngine.Behaviour) */ thiz, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Behaviour_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe System.Int32 UnityEngine_Behaviour_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr /* (managed UnityEngine.Behaviour) */ thiz, IntPtr* reinteropException)
        {
            try
            {
                // The handle must hold a Behaviour, or the inner cast throws. The upcast to
                // UnityEngine.Object reaches the inherited GetInstanceID.
                return ((UnityEngine.Object)(UnityEngine.Behaviour)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // Returns 0 on failure, so check the exception slot before trusting a zero ID.
                return default;
            }
        }

        /// <summary>
        /// Equality callback for two Behaviour handles, x and y, returning 1 when equal and 0
        /// otherwise.
        /// </summary>
        private unsafe delegate System.Byte UnityEngine_Behaviour_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr /* (managed UnityEngine.Behaviour) */ x, IntPtr /* (managed UnityEngine.Behaviour) */ y, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Behaviour_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static unsafe System.Byte UnityEngine_Behaviour_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr /* (managed UnityEngine.Behaviour) */ x, IntPtr /* (managed UnityEngine.Behaviour) */ y, IntPtr* reinteropException)
        {
            try
            {
                // Both operands are cast only to UnityEngine.Object, so handles to any
                // UnityEngine.Object pass despite the Behaviour types named in the signature. The
                // comparison uses UnityEngine.Object's overloaded == rather than plain reference
                // equality, and that operator treats a destroyed object as equal to null.
                return (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // A failed cast returns 0, which is the same as "not equal", so the exception slot
                // must be checked.
                return default;
            }
        }

        /// <summary>
        /// Inequality callback for two Behaviour handles. It computes the exact negation of the
        /// equality callback above through UnityEngine.Object's != operator.
        /// </summary>
        private unsafe delegate System.Byte UnityEngine_Behaviour_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr /* (managed UnityEngine.Behaviour) */ x, IntPtr /* (managed UnityEngine.Behaviour) */ y, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Behaviour_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static unsafe System.Byte UnityEngine_Behaviour_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr /* (managed UnityEngine.Behaviour) */ x, IntPtr /* (managed UnityEngine.Behaviour) */ y, IntPtr* reinteropException)
        {
            try
            {
                // If x and y resolve to the same live object, this yields 0; if they are different
                // objects, it yields 1.
                return (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) != (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // On failure this returns 0, which reads as "equal", the opposite of the equality
                // callback's failure value.
                return default;
            }
        }

        /// <summary>
        /// Getter for Behaviour.enabled, using the one-byte bool encoding.
        /// </summary>
        private unsafe delegate System.Byte UnityEngine_Behaviour_Property_get_enabledType(IntPtr /* (managed UnityEngine.Behaviour) */ thiz, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Behaviour_Property_get_enabledType))]
        private static unsafe System.Byte UnityEngine_Behaviour_Property_get_enabled(IntPtr /* (managed UnityEngine.Behaviour) */ thiz, IntPtr* reinteropException)
        {
            try
            {
                // The handle is cast straight to Behaviour, the type that declares enabled, so no
                // upcast is needed.
                return ((UnityEngine.Behaviour)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled ? (byte)1 : (byte)0;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // Returns 0 (false) on failure.
                return default;
            }
        }

        /// <summary>
        /// Getter for the GameObject that owns the Behaviour, returned as a new handle.
        /// </summary>
        private unsafe delegate IntPtr /* (managed UnityEngine.GameObject) */ UnityEngine_Behaviour_Property_get_gameObjectType(IntPtr /* (managed UnityEngine.Behaviour) */ thiz, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Behaviour_Property_get_gameObjectType))]
        private static unsafe IntPtr /* (managed UnityEngine.GameObject) */ UnityEngine_Behaviour_Property_get_gameObject(IntPtr /* (managed UnityEngine.Behaviour) */ thiz, IntPtr* reinteropException)
        {
            try
            {
                // gameObject is declared on Component, hence the upcast after checking that the
                // handle holds a Behaviour.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)(UnityEngine.Behaviour)ObjectHandleUtility.GetObjectFromHandle(thiz)).gameObject);
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // IntPtr.Zero is returned instead of a handle when the cast or the property read
                // throws.
                return default;
            }
        }

        /// <summary>
        /// HideFlags is a flags enum passed by value, so combined flags arrive as their bitwise OR.
        /// </summary>
        private unsafe delegate UnityEngine.HideFlags UnityEngine_Behaviour_Property_get_hideFlagsType(IntPtr /* (managed UnityEngine.Behaviour) */ thiz, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Behaviour_Property_get_hideFlagsType))]
        private static unsafe UnityEngine.HideFlags UnityEngine_Behaviour_Property_get_hideFlags(IntPtr /* (managed UnityEngine.Behaviour) */ thiz, IntPtr* reinteropException)
        {
            try
            {
                // hideFlags belongs to UnityEngine.Object, reached through an upcast after the
                // Behaviour check.
                return ((UnityEngine.Object)(UnityEngine.Behaviour)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // Returns the enum value 0 on failure, which cannot be told apart from "no flags
                // set" without the exception slot.
                return default;
            }
        }

        /// <summary>
        /// Getter for the object name; the string crosses as a handle, like the Application strings
        /// above.
        /// </summary>
        private unsafe delegate IntPtr /* (managed string) */ UnityEngine_Behaviour_Property_get_nameType(IntPtr /* (managed UnityEngine.Behaviour) */ thiz, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Behaviour_Property_get_nameType))]
        private static unsafe IntPtr /* (managed string) */ UnityEngine_Behaviour_Property_get_name(IntPtr /* (managed UnityEngine.Behaviour) */ thiz, IntPtr* reinteropException)
        {
            try
            {
                // name is declared on UnityEngine.Object, hence the upcast after the Behaviour
                // check.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Object)(UnityEngine.Behaviour)ObjectHandleUtility.GetObjectFromHandle(thiz)).name);
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return default;
            }
        }

        /// <summary>
        /// Getter for the Behaviour's Transform, returned as a handle.
        /// </summary>
        private unsafe delegate IntPtr /* (managed UnityEngine.Transform) */ UnityEngine_Behaviour_Property_get_transformType(IntPtr /* (managed UnityEngine.Behaviour) */ thiz, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Behaviour_Property_get_transformType))]
        private static unsafe IntPtr /* (managed UnityEngine.Transform) */ UnityEngine_Behaviour_Property_get_transform(IntPtr /* (managed UnityEngine.Behaviour) */ thiz, IntPtr* reinteropException)
        {
            try
            {
                // transform is declared on Component, reached through an upcast.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)(UnityEngine.Behaviour)ObjectHandleUtility.GetObjectFromHandle(thiz)).transform);
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return default;
            }
        }

        /// <summary>
        /// Setter for Behaviour.enabled. The native side passes a byte rather than a bool.
        /// </summary>
        private unsafe delegate void UnityEngine_Behaviour_Property_set_enabledType(IntPtr /* (managed UnityEngine.Behaviour) */ thiz, System.Byte value, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Behaviour_Property_set_enabledType))]
        private static unsafe void UnityEngine_Behaviour_Property_set_enabled(IntPtr /* (managed UnityEngine.Behaviour) */ thiz, System.Byte value, IntPtr* reinteropException)
        {
            // Any nonzero byte counts as true, so 1 and 2 both enable, and only 0 disables.
            try
            {
                ((UnityEngine.Behaviour)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled = value != 0;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }

        /// <summary>
        /// Setter for hideFlags; the enum value is passed through unchanged.
        /// </summary>
        private unsafe delegate void UnityEngine_Behaviour_Property_set_hideFlagsType(IntPtr /* (managed UnityEngine.Behaviour) */ thiz, UnityEngine.HideFlags value, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Behaviour_Property_set_hideFlagsType))]
        private static unsafe void UnityEngine_Behaviour_Property_set_hideFlags(IntPtr /* (managed UnityEngine.Behaviour) */ thiz, UnityEngine.HideFlags value, IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Object)(UnityEngine.Behaviour)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }

        /// <summary>
        /// Setter for the name. Both the target and the new string arrive as handles.
        /// </summary>
        private unsafe delegate void UnityEngine_Behaviour_Property_set_nameType(IntPtr /* (managed UnityEngine.Behaviour) */ thiz, IntPtr /* (managed string) */ value, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Behaviour_Property_set_nameType))]
        private static unsafe void UnityEngine_Behaviour_Property_set_name(IntPtr /* (managed UnityEngine.Behaviour) */ thiz, IntPtr /* (managed string) */ value, IntPtr* reinteropException)
        {
            // The value handle is cast to System.String; a handle to any other type throws
            // InvalidCastException, and the name stays as it was.
            try
            {
                ((UnityEngine.Object)(UnityEngine.Behaviour)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (System.String)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }

        /// <summary>
        /// Constructor callback for Bounds. The Vector3 inputs and the Bounds result are all passed
        /// as pointers to raw struct memory, because the native side exchanges these structs by
        /// address.
        /// </summary>
        private unsafe delegate void UnityEngine_Bounds_Construct_Qy9aU2ShAPtxkIq6r1DXbAType(UnityEngine.Vector3* center, UnityEngine.Vector3* size, UnityEngine.Bounds* pReturnValue, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Bounds_Construct_Qy9aU2ShAPtxkIq6r1DXbAType))]
        private static unsafe void UnityEngine_Bounds_Construct_Qy9aU2ShAPtxkIq6r1DXbA(UnityEngine.Vector3* center, UnityEngine.Vector3* size, UnityEngine.Bounds* pReturnValue, IntPtr* reinteropException)
        {
            try
            {
                // The result is built in a local first and copied to *pReturnValue only after the
                // constructor returns. If it throws, the caller's buffer keeps whatever it held
                // before.
                UnityEngine.Bounds returnValue;
                // *center and *size copy the caller's vectors, so both pointers must point to
                // readable Vector3 values for the whole call.
                returnValue = new UnityEngine.Bounds(*center, *size);
                *pReturnValue = returnValue;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }

        /// <summary>
        /// Camera variant of the fixed-type GetComponent callback. Native code passes only the
        /// Camera handle.
        /// </summary>
        private unsafe delegate IntPtr /* (managed BelsadexForUnity.BelsadexPrimitiveFeatures) */ UnityEngine_Camera_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Camera_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
        private static unsafe IntPtr /* (managed BelsadexForUnity.BelsadexPrimitiveFeatures) */ UnityEngine_Camera_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException)
        {
            try
            {
                // The handle must hold a Camera for the inner cast to succeed. The upcast to
                // Component selects the inherited GetComponent.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)(UnityEngine.Camera)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetComponent<BelsadexForUnity.BelsadexPrimitiveFeatures>());
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // Returns IntPtr.Zero on failure.
                return default;
            }
        }

        /// <summary>
        /// Camera variant of GetInstanceID, returning the Int32 directly.
        /// </summary>
        private unsafe delegate System.Int32 UnityEngine_Camera_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Camera_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe System.Int32 UnityEngine_Camera_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException)
        {
            try
            {
                // The cast checks that the handle holds a Camera, then upcasts to
                // UnityEngine.Object to reach GetInstanceID.
                return ((UnityEngine.Object)(UnityEngine.Camera)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // Returns 0 on failure.
                return default;
            }
        }

        /// <summary>
        /// Calls GetStereoViewMatrix for the given eye. The eye enum arrives by value, and the
        /// Matrix4x4 result is written through pReturnValue because the struct is returned by
        /// address.
        /// </summary>
        private unsafe delegate void UnityEngine_Camera_CallGetStereoViewMatrix_tC0__sPPwO7__M2RD5oQtqigType(IntPtr /* (managed UnityEngine.Camera) */ thiz, UnityEngine.Camera.StereoscopicEye eye, UnityEngine.Matrix4x4* pReturnValue, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Camera_CallGetStereoViewMatrix_tC0__sPPwO7__M2RD5oQtqigType))]
        private static unsafe void UnityEngine_Camera_CallGetStereoViewMatrix_tC0__sPPwO7__M2RD5oQtqig(IntPtr /* (managed UnityEngine.Camera) */ thiz, UnityEngine.Camera.StereoscopicEye eye, UnityEngine.Matrix4x4* pReturnValue, IntPtr* reinteropException)
        {
            try
            {
                // The matrix is held in a local and copied out only after the call succeeds, so a
                // throw leaves *pReturnValue unwritten.
                UnityEngine.Matrix4x4 returnValue = ((UnityEngine.Camera)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetStereoViewMatrix(eye);
                *pReturnValue = returnValue;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }

        /// <summary>
        /// Equality callback for two Camera handles, using the same UnityEngine.Object comparison
        /// as the Behaviour version.
        /// </summary>
        private unsafe delegate System.Byte UnityEngine_Camera_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr /* (managed UnityEngine.Camera) */ x, IntPtr /* (managed UnityEngine.Camera) */ y, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Camera_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static unsafe System.Byte UnityEngine_Camera_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr /* (managed UnityEngine.Camera) */ x, IntPtr /* (managed UnityEngine.Camera) */ y, IntPtr* reinteropException)
        {
            try
            {
                // Only the UnityEngine.Object cast is applied, so the Camera type in the signature
                // is not checked here.
                return (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // A failure returns 0, the same value as "not equal".
                return default;
            }
        }

        /// <summary>
        /// Inequality for two Camera handles, the negation of the equality callback.
        /// </summary>
        private unsafe delegate System.Byte UnityEngine_Camera_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr /* (managed UnityEngine.Camera) */ x, IntPtr /* (managed UnityEngine.Camera) */ y, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Camera_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static unsafe System.Byte UnityEngine_Camera_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr /* (managed UnityEngine.Camera) */ x, IntPtr /* (managed UnityEngine.Camera) */ y, IntPtr* reinteropException)
        {
            try
            {
                // UnityEngine.Object's != operator treats a destroyed Camera as equal to null,
                // like the == used above.
                return (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) != (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // A failure returns 0, the same value as "equal".
                return default;
            }
        }

        /// <summary>
        /// Getter for Camera.aspect as a Single.
        /// </summary>
        private unsafe delegate System.Single UnityEngine_Camera_Property_get_aspectType(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Camera_Property_get_aspectType))]
        private static unsafe System.Single UnityEngine_Camera_Property_get_aspect(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException)
        {
            try
            {
                // The float is returned by value, so no handle or pointer is involved.
                return ((UnityEngine.Camera)ObjectHandleUtility.GetObjectFromHandle(thiz)).aspect;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // 0.0 comes back on failure, so the exception slot is the only way to tell it from
                // a real zero aspect.
                return default;
            }
        }

        /// <summary>
        /// Getter for enabled on a Camera, with the one-byte bool encoding.
        /// </summary>
        private unsafe delegate System.Byte UnityEngine_Camera_Property_get_enabledType(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Camera_Property_get_enabledType))]
        private static unsafe System.Byte UnityEngine_Camera_Property_get_enabled(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException)
        {
            try
            {
                // The Camera cast checks the type, and the upcast to Behaviour reaches the
                // inherited enabled property.
                return ((UnityEngine.Behaviour)(UnityEngine.Camera)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled ? (byte)1 : (byte)0;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // Returns 0 (false) on failure.
                return default;
            }
        }

        /// <summary>
        /// Getter for Camera.fieldOfView as a Single.
        /// </summary>
        private unsafe delegate System.Single UnityEngine_Camera_Property_get_fieldOfViewType(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Camera_Property_get_fieldOfViewType))]
        private static unsafe System.Single UnityEngine_Camera_Property_get_fieldOfView(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException)
        {
            try
            {
                // Read directly from the Camera, since fieldOfView is declared there.
                return ((UnityEngine.Camera)ObjectHandleUtility.GetObjectFromHandle(thiz)).fieldOfView;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // Returns 0.0 on failure.
                return default;
            }
        }

        /// <summary>
        /// Getter for the Camera's owning GameObject, returned as a handle.
        /// </summary>
        private unsafe delegate IntPtr /* (managed UnityEngine.GameObject) */ UnityEngine_Camera_Property_get_gameObjectType(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Camera_Property_get_gameObjectType))]
        private static unsafe IntPtr /* (managed UnityEngine.GameObject) */ UnityEngine_Camera_Property_get_gameObject(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException)
        {
            try
            {
                // gameObject is reached through Component after the Camera cast.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)(UnityEngine.Camera)ObjectHandleUtility.GetObjectFromHandle(thiz)).gameObject);
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // Returns IntPtr.Zero on failure.
                return default;
            }
        }

        /// <summary>
        /// Getter for hideFlags on a Camera, returned by value as the enum.
        /// </summary>
        private unsafe delegate UnityEngine.HideFlags UnityEngine_Camera_Property_get_hideFlagsType(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Camera_Property_get_hideFlagsType))]
        private static unsafe UnityEngine.HideFlags UnityEngine_Camera_Property_get_hideFlags(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException)
        {
            try
            {
                // Upcast to UnityEngine.Object after the Camera check.
                return ((UnityEngine.Object)(UnityEngine.Camera)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // Returns the enum value 0 on failure.
                return default;
            }
        }

        /// <summary>
        /// Getter for the static Camera.main. The property is static, so no thiz handle is passed.
        /// </summary>
        private unsafe delegate IntPtr /* (managed UnityEngine.Camera) */ UnityEngine_Camera_Property_get_mainType(IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Camera_Property_get_mainType))]
        private static unsafe IntPtr /* (managed UnityEngine.Camera) */ UnityEngine_Camera_Property_get_main(IntPtr* reinteropException)
        {
            try
            {
                // The result is whatever Camera.main returns, wrapped in a handle; callers should
                // not assume it always refers to a live camera.
                return ObjectHandleUtility.CreateHandle(UnityEngine.Camera.main);
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // Returns IntPtr.Zero if reading Camera.main throws.
                return default;
            }
        }

        /// <summary>
        /// Getter for a Camera's name as a string handle.
        /// </summary>
        private unsafe delegate IntPtr /* (managed string) */ UnityEngine_Camera_Property_get_nameType(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Camera_Property_get_nameType))]
        private static unsafe IntPtr /* (managed string) */ UnityEngine_Camera_Property_get_name(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException)
        {
            try
            {
                // name is reached through UnityEngine.Object after the Camera cast.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Object)(UnityEngine.Camera)ObjectHandleUtility.GetObjectFromHandle(thiz)).name);
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // Returns IntPtr.Zero on failure.
                return default;
            }
        }

        /// <summary>
        /// Getter for Camera.orthographic, sent as 1 or 0.
        /// </summary>
        private unsafe delegate System.Byte UnityEngine_Camera_Property_get_orthographicType(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Camera_Property_get_orthographicType))]
        private static unsafe System.Byte UnityEngine_Camera_Property_get_orthographic(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException)
        {
            try
            {
                // The bool is mapped to the one-byte encoding: true becomes 1 and false becomes 0.
                return ((UnityEngine.Camera)ObjectHandleUtility.GetObjectFromHandle(thiz)).orthographic ? (byte)1 : (byte)0;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // Returns 0 (false) on failure.
                return default;
            }
        }

        /// <summary>
        /// Getter for Camera.orthographicSize as a Single.
        /// </summary>
        private unsafe delegate System.Single UnityEngine_Camera_Property_get_orthographicSizeType(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Camera_Property_get_orthographicSizeType))]
        private static unsafe System.Single UnityEngine_Camera_Property_get_orthographicSize(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException)
        {
            try
            {
                // Read directly from the Camera.
                return ((UnityEngine.Camera)ObjectHandleUtility.GetObjectFromHandle(thiz)).orthographicSize;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // Returns 0.0 on failure.
                return default;
            }
        }

        /// <summary>
        /// Getter for Camera.pixelHeight as an Int32.
        /// </summary>
        private unsafe delegate System.Int32 UnityEngine_Camera_Property_get_pixelHeightType(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Camera_Property_get_pixelHeightType))]
        private static unsafe System.Int32 UnityEngine_Camera_Property_get_pixelHeight(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException)
        {
            try
            {
                // Read directly from the Camera and returned by value.
                return ((UnityEngine.Camera)ObjectHandleUtility.GetObjectFromHandle(thiz)).pixelHeight;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // Returns 0 on failure, which looks the same as a zero-height result.
                return default;
            }
        }

        /// <summary>
        /// Getter for Camera.pixelWidth as an Int32.
        /// </summary>
        private unsafe delegate System.Int32 UnityEngine_Camera_Property_get_pixelWidthType(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Camera_Property_get_pixelWidthType))]
        private static unsafe System.Int32 UnityEngine_Camera_Property_get_pixelWidth(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException)
        {
            try
            {
                // Read directly from the Camera and returned by value.
                return ((UnityEngine.Camera)ObjectHandleUtility.GetObjectFromHandle(thiz)).pixelWidth;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // Returns 0 on failure.
                return default;
            }
        }

        /// <summary>
        /// Getter for the Camera's Transform, returned as a handle.
        /// </summary>
        private unsafe delegate IntPtr /* (managed UnityEngine.Transform) */ UnityEngine_Camera_Property_get_transformType(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Camera_Property_get_transformType))]
        private static unsafe IntPtr /* (managed UnityEngine.Transform) */ UnityEngine_Camera_Property_get_transform(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr* reinteropException)
        {
            try
            {
                // transform is reached through Component after the Camera cast.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)(UnityEngine.Camera)ObjectHandleUtility.GetObjectFromHandle(thiz)).transform);
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // Returns IntPtr.Zero on failure.
                return default;
            }
        }

        /// <summary>
        /// Setter for Camera.aspect. The float is assigned unchanged.
        /// </summary>
        private unsafe delegate void UnityEngine_Camera_Property_set_aspectType(IntPtr /* (managed UnityEngine.Camera) */ thiz, System.Single value, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Camera_Property_set_aspectType))]
        private static unsafe void UnityEngine_Camera_Property_set_aspect(IntPtr /* (managed UnityEngine.Camera) */ thiz, System.Single value, IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Camera)ObjectHandleUtility.GetObjectFromHandle(thiz)).aspect = value;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }

        /// <summary>
        /// Setter for enabled on a Camera. Any nonzero byte enables it, for example 1 or 255.
        /// </summary>
        private unsafe delegate void UnityEngine_Camera_Property_set_enabledType(IntPtr /* (managed UnityEngine.Camera) */ thiz, System.Byte value, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Camera_Property_set_enabledType))]
        private static unsafe void UnityEngine_Camera_Property_set_enabled(IntPtr /* (managed UnityEngine.Camera) */ thiz, System.Byte value, IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Behaviour)(UnityEngine.Camera)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled = value != 0;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }

        /// <summary>
        /// Setter for Camera.fieldOfView. The float is assigned unchanged.
        /// </summary>
        private unsafe delegate void UnityEngine_Camera_Property_set_fieldOfViewType(IntPtr /* (managed UnityEngine.Camera) */ thiz, System.Single value, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Camera_Property_set_fieldOfViewType))]
        private static unsafe void UnityEngine_Camera_Property_set_fieldOfView(IntPtr /* (managed UnityEngine.Camera) */ thiz, System.Single value, IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Camera)ObjectHandleUtility.GetObjectFromHandle(thiz)).fieldOfView = value;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }

        /// <summary>
        /// Setter for hideFlags on a Camera, reached through the UnityEngine.Object upcast.
        /// </summary>
        private unsafe delegate void UnityEngine_Camera_Property_set_hideFlagsType(IntPtr /* (managed UnityEngine.Camera) */ thiz, UnityEngine.HideFlags value, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Camera_Property_set_hideFlagsType))]
        private static unsafe void UnityEngine_Camera_Property_set_hideFlags(IntPtr /* (managed UnityEngine.Camera) */ thiz, UnityEngine.HideFlags value, IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Object)(UnityEngine.Camera)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }

        /// <summary>
        /// Setter for a Camera's name. The value handle must hold a System.String, or the cast
        /// throws and the name is unchanged.
        /// </summary>
        private unsafe delegate void UnityEngine_Camera_Property_set_nameType(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr /* (managed string) */ value, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Camera_Property_set_nameType))]
        private static unsafe void UnityEngine_Camera_Property_set_name(IntPtr /* (managed UnityEngine.Camera) */ thiz, IntPtr /* (managed string) */ value, IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Object)(UnityEngine.Camera)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (System.String)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }

        /// <summary>
        /// Setter for Camera.orthographic. The byte becomes true when nonzero and false only when
        /// 0.
        /// </summary>
        private unsafe delegate void UnityEngine_Camera_Property_set_orthographicType(IntPtr /* (managed UnityEngine.Camera) */ thiz, System.Byte value, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Camera_Property_set_orthographicType))]
        private static unsafe void UnityEngine_Camera_Property_set_orthographic(IntPtr /* (managed UnityEngine.Camera) */ thiz, System.Byte value, IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Camera)ObjectHandleUtility.GetObjectFromHandle(thiz)).orthographic = value != 0;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }

        /// <summary>
        /// Setter for Camera.orthographicSize. The float is assigned unchanged.
        /// </summary>
        private unsafe delegate void UnityEngine_Camera_Property_set_orthographicSizeType(IntPtr /* (managed UnityEngine.Camera) */ thiz, System.Single value, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Camera_Property_set_orthographicSizeType))]
        private static unsafe void UnityEngine_Camera_Property_set_orthographicSize(IntPtr /* (managed UnityEngine.Camera) */ thiz, System.Single value, IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Camera)ObjectHandleUtility.GetObjectFromHandle(thiz)).orthographicSize = value;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }

        /// <summary>
        /// Component variant of the fixed-type GetComponent callback, for targets known only as
        /// Component.
        /// </summary>
        private unsafe delegate IntPtr /* (managed BelsadexForUnity.BelsadexPrimitiveFeatures) */ UnityEngine_Component_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(IntPtr /* (managed UnityEngine.Component) */ thiz, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Component_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
        private static unsafe IntPtr /* (managed BelsadexForUnity.BelsadexPrimitiveFeatures) */ UnityEngine_Component_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(IntPtr /* (managed UnityEngine.Component) */ thiz, IntPtr* reinteropException)
        {
            try
            {
                // Only one cast is needed here, because the handle is expected to hold a
                // Component, which declares GetComponent.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetComponent<BelsadexForUnity.BelsadexPrimitiveFeatures>());
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // Returns IntPtr.Zero on failure.
                return default;
            }
        }

        /// <summary>
        /// Component variant of GetInstanceID.
        /// </summary>
        private unsafe delegate System.Int32 UnityEngine_Component_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr /* (managed UnityEngine.Component) */ thiz, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Component_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe System.Int32 UnityEngine_Component_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr /* (managed UnityEngine.Component) */ thiz, IntPtr* reinteropException)
        {
            try
            {
                // The Component cast checks the type, then the upcast to UnityEngine.Object
                // reaches GetInstanceID.
                return ((UnityEngine.Object)(UnityEngine.Component)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // Returns 0 on failure.
                return default;
            }
        }

        /// <summary>
        /// Equality callback for two Component handles, using the same UnityEngine.Object
        /// comparison as the other equality callbacks.
        /// </summary>
        private unsafe delegate System.Byte UnityEngine_Component_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr /* (managed UnityEngine.Component) */ x, IntPtr /* (managed UnityEngine.Component) */ y, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Component_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static unsafe System.Byte UnityEngine_Component_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr /* (managed UnityEngine.Component) */ x, IntPtr /* (managed UnityEngine.Component) */ y, IntPtr* reinteropException)
        {
            try
            {
                // Any UnityEngine.Object handle passes this cast. Two handles to the same live
                // component compare equal and give 1.
                return (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // Returns 0 on failure, the same value as "not equal".
                return default;
            }
        }

    }
}
