#pragma warning disable 1591

namespace Reinterop
{
    internal partial class ReinteropInitializer
    {
        /// <summary>
        /// The MonoPInvokeCallback attribute lets the AOT runtime turn this static method into a
        /// native-callable function pointer of the named delegate type. Both the filter and the
        /// mesh arrive as handles and are cast before the assignment, so a handle to an object of
        /// the wrong type throws InvalidCastException and leaves sharedMesh unchanged.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MeshFilter_Property_set_sharedMeshType))]
        static private unsafe void UnityEngine_MeshFilter_Property_set_sharedMesh(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            // The method returns nothing, so on failure the exception slot is the caller's only
            // signal. The slot is written only when something throws, and a successful call leaves
            // whatever value the caller stored there beforehand.
            try
            {
                ((UnityEngine.MeshFilter)ObjectHandleUtility.GetObjectFromHandle(thiz)).sharedMesh = (UnityEngine.Mesh)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }
        /// <summary>
        /// The component type is fixed to BelsadexPrimitiveFeatures by this bridge. A missing
        /// component yields Unity's null, which is then wrapped in a handle.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MeshRenderer_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
        static private unsafe System.IntPtr UnityEngine_MeshRenderer_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                // The renderer handle is resolved and cast first. If it does not refer to a
                // MeshRenderer, the cast throws before GetComponent runs, and no component handle
                // is created.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.MeshRenderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetComponent<BelsadexForUnity.BelsadexPrimitiveFeatures>());
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // The zero IntPtr returned here does not by itself show whether an error occurred,
                // so callers decide that by reading the exception slot.
                return default(System.IntPtr);
            }
        }
        /// <summary>
        /// The instance ID is a plain int and crosses the boundary by value. Only the renderer
        /// itself travels as a handle.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MeshRenderer_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        static private unsafe int UnityEngine_MeshRenderer_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                // If the resolved object is null, calling GetInstanceID throws
                // NullReferenceException. That exception is caught and reported like any other.
                return ((UnityEngine.MeshRenderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // A failed call returns 0, which looks like an ordinary integer result. Only the
                // exception slot tells a failure apart from a real ID.
                return default(int);
            }
        }
        /// <summary>
        /// Compares two Unity objects and reports the outcome as a byte, 1 for equal and 0 for not
        /// equal, because the native side receives no managed bool.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MeshRenderer_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        static private unsafe byte UnityEngine_MeshRenderer_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException)
        {
            try
            {
                // Both sides are cast to UnityEngine.Object rather than MeshRenderer, so any Unity
                // object handle is accepted, and Unity's overloaded == is used instead of plain
                // reference comparison. That operator also treats a destroyed object as equal to
                // null. For example, two handles to the same live renderer give 1.
                return ((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // On error this returns 0, the same value as a genuine "not equal", so the
                // exception slot must be checked before the result is trusted.
                return default(byte);
            }
        }
        /// <summary>
        /// Mirrors the equality callback but uses Unity's overloaded != operator, returning 1 when
        /// the two objects differ.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MeshRenderer_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        static private unsafe byte UnityEngine_MeshRenderer_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException)
        {
            try
            {
                // The casts to UnityEngine.Object work as in the equality callback. A handle to a
                // non-Unity object throws InvalidCastException here.
                return ((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) != (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // On error this returns 0, which reads as "not different", the opposite sense of
                // the equality callback's failure value. Callers must rely on the exception slot
                // rather than the byte.
                return default(byte);
            }
        }
        /// <summary>
        /// Takes no object arguments. The only input is the exception slot, and the new renderer
        /// goes back as a handle.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MeshRenderer_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        static private unsafe System.IntPtr UnityEngine_MeshRenderer_Construct_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr* reinteropException)
        {
            try
            {
                // The newly created renderer is wrapped immediately, so the native side's only way
                // to reach it is through the returned handle.
                return ObjectHandleUtility.CreateHandle(new UnityEngine.MeshRenderer());
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(System.IntPtr);
            }
        }
        /// <summary>
        /// Returns a handle to the GameObject that owns this renderer, so native code can navigate
        /// from the component to its object.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MeshRenderer_Property_get_gameObjectType))]
        static private unsafe System.IntPtr UnityEngine_MeshRenderer_Property_get_gameObject(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.MeshRenderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).gameObject);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(System.IntPtr);
            }
        }
        /// <summary>
        /// HideFlags is an enum and is passed by value, so no handle is created for the result.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MeshRenderer_Property_get_hideFlagsType))]
        static private unsafe UnityEngine.HideFlags UnityEngine_MeshRenderer_Property_get_hideFlags(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ((UnityEngine.MeshRenderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // On failure this returns the enum's zero value, HideFlags.None, which is also a
                // legitimate flag state.
                return default(UnityEngine.HideFlags);
            }
        }
        /// <summary>
        /// Reading material through Unity gives this renderer its own material instance, creating
        /// one if needed. The sharedMaterial getter below returns the material shared with other
        /// renderers.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MeshRenderer_Property_get_materialType))]
        static private unsafe System.IntPtr UnityEngine_MeshRenderer_Property_get_material(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                // The material returned here is a Unity object like any other, so it is wrapped in
                // a handle rather than copied across the boundary.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.MeshRenderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).material);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(System.IntPtr);
            }
        }
        /// <summary>
        /// The renderer's name is a managed string and goes back as a handle rather than as
        /// characters. Native code reads it through whatever string support sits on its side of
        /// ObjectHandleUtility.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MeshRenderer_Property_get_nameType))]
        static private unsafe System.IntPtr UnityEngine_MeshRenderer_Property_get_name(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.MeshRenderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).name);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(System.IntPtr);
            }
        }
        /// <summary>
        /// Unlike the material getter, this returns the shared material without instancing it, so
        /// changes made through the handle affect every renderer using that material.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MeshRenderer_Property_get_sharedMaterialType))]
        static private unsafe System.IntPtr UnityEngine_MeshRenderer_Property_get_sharedMaterial(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.MeshRenderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).sharedMaterial);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(System.IntPtr);
            }
        }
        /// <summary>
        /// Returns a handle to the renderer's Transform, the entry point for position and hierarchy
        /// access from native code.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MeshRenderer_Property_get_transformType))]
        static private unsafe System.IntPtr UnityEngine_MeshRenderer_Property_get_transform(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.MeshRenderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).transform);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(System.IntPtr);
            }
        }
        /// <summary>
        /// The enum value arrives by value, so only the renderer handle needs to be resolved.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MeshRenderer_Property_set_hideFlagsType))]
        static private unsafe void UnityEngine_MeshRenderer_Property_set_hideFlags(System.IntPtr thiz, UnityEngine.HideFlags value, System.IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.MeshRenderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }
        /// <summary>
        /// The value handle must resolve to a Material. Any other type fails the cast, and the
        /// exception is reported through the slot.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MeshRenderer_Property_set_materialType))]
        static private unsafe void UnityEngine_MeshRenderer_Property_set_material(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.MeshRenderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).material = (UnityEngine.Material)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }
        /// <summary>
        /// The new name arrives as a handle to a managed string and is cast to string before
        /// assignment. A non-string object throws InvalidCastException.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MeshRenderer_Property_set_nameType))]
        static private unsafe void UnityEngine_MeshRenderer_Property_set_name(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.MeshRenderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }
        /// <summary>
        /// Sets the shared material. The Material handle is resolved exactly as in the material
        /// setter, and only the target property differs.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MeshRenderer_Property_set_sharedMaterialType))]
        static private unsafe void UnityEngine_MeshRenderer_Property_set_sharedMaterial(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.MeshRenderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).sharedMaterial = (UnityEngine.Material)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }
        /// <summary>
        /// Same fixed component lookup as the MeshRenderer variant. Because GetComponent searches
        /// the GameObject the behaviour is attached to, it finds the component on that object, not
        /// on the behaviour itself.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MonoBehaviour_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
        static private unsafe System.IntPtr UnityEngine_MonoBehaviour_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                // A missing component produces Unity's null, which is then passed to CreateHandle,
                // just as in the renderer variant.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.MonoBehaviour)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetComponent<BelsadexForUnity.BelsadexPrimitiveFeatures>());
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(System.IntPtr);
            }
        }
        /// <summary>
        /// Returns the behaviour's instance ID by value. On failure it returns 0, and the exception
        /// slot carries the error.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MonoBehaviour_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        static private unsafe int UnityEngine_MonoBehaviour_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ((UnityEngine.MonoBehaviour)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(int);
            }
        }
        /// <summary>
        /// Equality for MonoBehaviour handles follows the same rules as the renderer version. Both
        /// sides are cast to UnityEngine.Object, so a handle to any Unity object may be compared.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MonoBehaviour_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        static private unsafe byte UnityEngine_MonoBehaviour_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException)
        {
            try
            {
                // Unity's overloaded == decides the result, so a destroyed behaviour compares
                // equal to null even while its handle is still alive.
                return ((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(byte);
            }
        }
        /// <summary>
        /// Inequality returns 1 when the objects differ. On failure it returns 0, which looks like
        /// "equal", so the caller must check the exception slot.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MonoBehaviour_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        static private unsafe byte UnityEngine_MonoBehaviour_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException)
        {
            try
            {
                return ((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) != (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(byte);
            }
        }
        /// <summary>
        /// Starts a coroutine on this behaviour. The routine handle must resolve to an IEnumerator,
        /// and Unity then steps it on the behaviour's schedule.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MonoBehaviour_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType))]
        static private unsafe System.IntPtr UnityEngine_MonoBehaviour_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTw(System.IntPtr thiz, System.IntPtr routine, System.IntPtr* reinteropException)
        {
            try
            {
                // The Coroutine object Unity returns is wrapped in a handle, so native code can
                // keep a reference to the running coroutine.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.MonoBehaviour)ObjectHandleUtility.GetObjectFromHandle(thiz)).StartCoroutine((System.Collections.IEnumerator)ObjectHandleUtility.GetObjectFromHandle(routine)));
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(System.IntPtr);
            }
        }
        /// <summary>
        /// Reports whether the behaviour is enabled as a byte instead of a managed bool.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MonoBehaviour_Property_get_enabledType))]
        static private unsafe byte UnityEngine_MonoBehaviour_Property_get_enabled(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                // Maps true to 1 and false to 0. For example, an enabled behaviour yields 1.
                return ((UnityEngine.MonoBehaviour)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled ? (byte)1 : (byte)0;
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // A failure also yields 0, which cannot be told apart from "disabled" without the
                // exception slot.
                return default(byte);
            }
        }
        /// <summary>
        /// Returns a handle to the GameObject that carries this behaviour.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MonoBehaviour_Property_get_gameObjectType))]
        static private unsafe System.IntPtr UnityEngine_MonoBehaviour_Property_get_gameObject(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.MonoBehaviour)ObjectHandleUtility.GetObjectFromHandle(thiz)).gameObject);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(System.IntPtr);
            }
        }
        /// <summary>
        /// The hide flags travel by value as an enum, and a failure returns HideFlags.None.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MonoBehaviour_Property_get_hideFlagsType))]
        static private unsafe UnityEngine.HideFlags UnityEngine_MonoBehaviour_Property_get_hideFlags(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ((UnityEngine.MonoBehaviour)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(UnityEngine.HideFlags);
            }
        }
        /// <summary>
        /// The name is returned as a handle to a managed string, the same way the renderer's name
        /// is returned.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MonoBehaviour_Property_get_nameType))]
        static private unsafe System.IntPtr UnityEngine_MonoBehaviour_Property_get_name(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.MonoBehaviour)ObjectHandleUtility.GetObjectFromHandle(thiz)).name);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(System.IntPtr);
            }
        }
        /// <summary>
        /// Returns a handle to the behaviour's Transform.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MonoBehaviour_Property_get_transformType))]
        static private unsafe System.IntPtr UnityEngine_MonoBehaviour_Property_get_transform(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.MonoBehaviour)ObjectHandleUtility.GetObjectFromHandle(thiz)).transform);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(System.IntPtr);
            }
        }
        /// <summary>
        /// The flag arrives as a byte because bool is not passed across this boundary.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MonoBehaviour_Property_set_enabledType))]
        static private unsafe void UnityEngine_MonoBehaviour_Property_set_enabled(System.IntPtr thiz, byte value, System.IntPtr* reinteropException)
        {
            // Any nonzero byte counts as true, so 1 and 255 both enable the behaviour, and only 0
            // disables it.
            try
            {
                ((UnityEngine.MonoBehaviour)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled = value != 0;
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }
        /// <summary>
        /// Writes the enum by value. Only the behaviour handle is resolved.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MonoBehaviour_Property_set_hideFlagsType))]
        static private unsafe void UnityEngine_MonoBehaviour_Property_set_hideFlags(System.IntPtr thiz, UnityEngine.HideFlags value, System.IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.MonoBehaviour)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }
        /// <summary>
        /// The name handle must resolve to a string. A wrong type throws InvalidCastException
        /// before the assignment, so the old name is kept.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_MonoBehaviour_Property_set_nameType))]
        static private unsafe void UnityEngine_MonoBehaviour_Property_set_name(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.MonoBehaviour)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }
        /// <summary>
        /// Disposes a DownloadHandler reached through its handle. The method returns nothing, so
        /// the exception slot is the only signal of failure.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Networking_DownloadHandler_CallDispose_1B2M2Y8AsgTpgAmY7PhCfgType))]
        static private unsafe void UnityEngine_Networking_DownloadHandler_CallDispose_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Networking.DownloadHandler)ObjectHandleUtility.GetObjectFromHandle(thiz)).Dispose();
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }
        /// <summary>
        /// Aborts a request that is in flight. Abort is a void call, so any exception is reported
        /// only through the slot.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Networking_UnityWebRequest_CallAbort_1B2M2Y8AsgTpgAmY7PhCfgType))]
        static private unsafe void UnityEngine_Networking_UnityWebRequest_CallAbort_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Networking.UnityWebRequest)ObjectHandleUtility.GetObjectFromHandle(thiz)).Abort();
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }
        /// <summary>
        /// Disposes the request itself. Later callbacks that resolve the same handle still receive
        /// the disposed object.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Networking_UnityWebRequest_CallDispose_1B2M2Y8AsgTpgAmY7PhCfgType))]
        static private unsafe void UnityEngine_Networking_UnityWebRequest_CallDispose_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Networking.UnityWebRequest)ObjectHandleUtility.GetObjectFromHandle(thiz)).Dispose();
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }
        /// <summary>
        /// Static factory with no target object. The only input is the URI string handle, and the
        /// result is a GET request whose handle is returned.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Networking_UnityWebRequest_CallGet_Y2__l4HVQ8CbSg4jpXDip9AType))]
        static private unsafe System.IntPtr UnityEngine_Networking_UnityWebRequest_CallGet_Y2__l4HVQ8CbSg4jpXDip9A(System.IntPtr uri, System.IntPtr* reinteropException)
        {
            try
            {
                // The URI must resolve to a string. Unity's Get builds the request with a
                // buffering download handler, and the new request is wrapped before it is
                // returned.
                return ObjectHandleUtility.CreateHandle(UnityEngine.Networking.UnityWebRequest.Get((string)ObjectHandleUtility.GetObjectFromHandle(uri)));
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(System.IntPtr);
            }
        }
        /// <summary>
        /// Looks up a single response header by name. Both the header name and the header value
        /// cross the boundary as string handles.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Networking_UnityWebRequest_CallGetResponseHeader_wfPSjxsETIcebv8un8PGZwType))]
        static private unsafe System.IntPtr UnityEngine_Networking_UnityWebRequest_CallGetResponseHeader_wfPSjxsETIcebv8un8PGZw(System.IntPtr thiz, System.IntPtr name, System.IntPtr* reinteropException)
        {
            try
            {
                // The request handle is resolved before the name, so a bad request handle fails
                // with the name never examined.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Networking.UnityWebRequest)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetResponseHeader((string)ObjectHandleUtility.GetObjectFromHandle(name)));
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(System.IntPtr);
            }
        }
        /// <summary>
        /// Returns all response headers as one managed dictionary handle. Reading its entries needs
        /// further bridging on the native side.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Networking_UnityWebRequest_CallGetResponseHeaders_1B2M2Y8AsgTpgAmY7PhCfgType))]
        static private unsafe System.IntPtr UnityEngine_Networking_UnityWebRequest_CallGetResponseHeaders_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                // The dictionary comes from Unity and is wrapped as is. Native code receives a
                // handle to that dictionary, not its individual entries.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Networking.UnityWebRequest)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetResponseHeaders());
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(System.IntPtr);
            }
        }
        /// <summary>
        /// Starts the request and returns a handle to the asynchronous operation. Completion is
        /// then observed through the isDone and result callbacks further below.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Networking_UnityWebRequest_CallSendWebRequest_1B2M2Y8AsgTpgAmY7PhCfgType))]
        static private unsafe System.IntPtr UnityEngine_Networking_UnityWebRequest_CallSendWebRequest_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                // The operation object Unity returns is wrapped in a new handle. Whether the
                // request succeeded is not known at this point.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Networking.UnityWebRequest)ObjectHandleUtility.GetObjectFromHandle(thiz)).SendWebRequest());
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(System.IntPtr);
            }
        }
        /// <summary>
        /// Sets one request header. Unity rejects header changes once the request has been sent,
        /// and that exception lands in the slot like any other.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Networking_UnityWebRequest_CallSetRequestHeader_tEfBle3aSdR47_HxLakNjwType))]
        static private unsafe void UnityEngine_Networking_UnityWebRequest_CallSetRequestHeader_tEfBle3aSdR47_HxLakNjw(System.IntPtr thiz, System.IntPtr name, System.IntPtr value, System.IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Networking.UnityWebRequest)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetRequestHeader((string)ObjectHandleUtility.GetObjectFromHandle(name), (string)ObjectHandleUtility.GetObjectFromHandle(value));
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }
        /// <summary>
        /// Constructs a request from four handles. The native side must pass them in this order:
        /// url, method, download handler, upload handler.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Networking_UnityWebRequest_Construct_N5nF6s7__PflIcgtgQgj6DAType))]
        static private unsafe System.IntPtr UnityEngine_Networking_UnityWebRequest_Construct_N5nF6s7__PflIcgtgQgj6DA(System.IntPtr url, System.IntPtr method, System.IntPtr downloadHandler, System.IntPtr uploadHandler, System.IntPtr* reinteropException)
        {
            try
            {
                // Each argument is resolved and cast individually. A handle of the wrong type for
                // any position throws InvalidCastException, and no request is created.
                return ObjectHandleUtility.CreateHandle(new UnityEngine.Networking.UnityWebRequest(
                    (string)ObjectHandleUtility.GetObjectFromHandle(url), (string)ObjectHandleUtility.GetObjectFromHandle(method), (UnityEngine.Networking.DownloadHandler)ObjectHandleUtility.GetObjectFromHandle(downloadHandler), (UnityEngine.Networking.UploadHandler)ObjectHandleUtility.GetObjectFromHandle(uploadHandler)));
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(System.IntPtr);
            }
        }
        /// <summary>
        /// Returns a handle to the download handler attached to the request.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Networking_UnityWebRequest_Property_get_downloadHandlerType))]
        static private unsafe System.IntPtr UnityEngine_Networking_UnityWebRequest_Property_get_downloadHandler(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Networking.UnityWebRequest)ObjectHandleUtility.GetObjectFromHandle(thiz)).downloadHandler);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(System.IntPtr);
            }
        }
        /// <summary>
        /// Returns the error text as a string handle. Unity reports null here when the request has
        /// no error, and that null is wrapped in a handle.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Networking_UnityWebRequest_Property_get_errorType))]
        static private unsafe System.IntPtr UnityEngine_Networking_UnityWebRequest_Property_get_error(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Networking.UnityWebRequest)ObjectHandleUtility.GetObjectFromHandle(thiz)).error);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(System.IntPtr);
            }
        }
        /// <summary>
        /// Completion is reported as a byte, 1 when done and 0 otherwise. The native side can poll
        /// it after SendWebRequest.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Networking_UnityWebRequest_Property_get_isDoneType))]
        static private unsafe byte UnityEngine_Networking_UnityWebRequest_Property_get_isDone(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ((UnityEngine.Networking.UnityWebRequest)ObjectHandleUtility.GetObjectFromHandle(thiz)).isDone ? (byte)1 : (byte)0;
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // A failure returns 0, the same value as "still running", so a polling loop must
                // also check the exception slot or it may wait forever.
                return default(byte);
            }
        }
        /// <summary>
        /// The HTTP method is returned as a string handle, for example a handle to "GET" for a
        /// request made by the Get factory.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Networking_UnityWebRequest_Property_get_methodType))]
        static private unsafe System.IntPtr UnityEngine_Networking_UnityWebRequest_Property_get_method(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Networking.UnityWebRequest)ObjectHandleUtility.GetObjectFromHandle(thiz)).method);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(System.IntPtr);
            }
        }
        /// <summary>
        /// The status code is a long and is returned by value.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Networking_UnityWebRequest_Property_get_responseCodeType))]
        static private unsafe long UnityEngine_Networking_UnityWebRequest_Property_get_responseCode(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ((UnityEngine.Networking.UnityWebRequest)ObjectHandleUtility.GetObjectFromHandle(thiz)).responseCode;
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // A failure returns 0 instead of a status code, so the exception slot decides
                // whether the value is meaningful.
                return default(long);
            }
        }
        /// <summary>
        /// The outcome enum is returned by value, letting native code tell the different failure
        /// kinds apart without further handles.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Networking_UnityWebRequest_Property_get_resultType))]
        static private unsafe UnityEngine.Networking.UnityWebRequest.Result UnityEngine_Networking_UnityWebRequest_Property_get_result(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ((UnityEngine.Networking.UnityWebRequest)ObjectHandleUtility.GetObjectFromHandle(thiz)).result;
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // A failure returns the enum's zero member, which is also a value Unity itself can
                // report.
                return default(UnityEngine.Networking.UnityWebRequest.Result);
            }
        }
        /// <summary>
        /// Returns the request's URL as a string handle.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Networking_UnityWebRequest_Property_get_urlType))]
        static private unsafe System.IntPtr UnityEngine_Networking_UnityWebRequest_Property_get_url(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Networking.UnityWebRequest)ObjectHandleUtility.GetObjectFromHandle(thiz)).url);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(System.IntPtr);
            }
        }
        /// <summary>
        /// Replaces the request's download handler. The value handle must resolve to a
        /// DownloadHandler, or the cast throws.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Networking_UnityWebRequest_Property_set_downloadHandlerType))]
        static private unsafe void UnityEngine_Networking_UnityWebRequest_Property_set_downloadHandler(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Networking.UnityWebRequest)ObjectHandleUtility.GetObjectFromHandle(thiz)).downloadHandler = (UnityEngine.Networking.DownloadHandler)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }
        /// <summary>
        /// Sets the HTTP method from a string handle. Unity refuses the change once the request has
        /// been sent by throwing, and that exception goes to the slot.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Networking_UnityWebRequest_Property_set_methodType))]
        static private unsafe void UnityEngine_Networking_UnityWebRequest_Property_set_method(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Networking.UnityWebRequest)ObjectHandleUtility.GetObjectFromHandle(thiz)).method = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }
    }
}
