/*
 * Exposes Unity engine operations as static callbacks that native code can invoke: web requests,
 * upload handlers, object lifetime and naming, mesh baking, quaternions, raycast hits, renderers,
 * sub-mesh descriptors, resource loading, scenes and shaders. Reference-type arguments and results
 * cross as IntPtr handles, which ObjectHandleUtility turns into managed objects and back. Value
 * types such as Vector3, Quaternion and Scene travel by pointer, and their results go into a
 * caller-supplied pReturnValue slot. Booleans travel as bytes: nonzero means true on input, and
 * results come back as 1 or 0. Every callback catches any exception, stores a handle to it in
 * *reinteropException and returns a default, so the native caller must read that slot before
 * trusting a result.
 */
using System;
using System.Runtime.CompilerServices;

namespace Reinterop
{
    internal partial class ReinteropInitializer
    {
        #region UnityEngine.Networking.UnityWebRequest

        /// <summary>
        /// The attribute ties the method to its delegate type so an ahead-of-time compiled build
        /// can hand native code a callable function pointer for it. If either handle resolves to an
        /// object of the wrong type, the cast throws InvalidCastException, which is caught and
        /// reported, and the URL is left unchanged.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Networking_UnityWebRequest_Property_set_urlType))]
        private static unsafe void UnityEngine_Networking_UnityWebRequest_Property_set_url(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            // Nothing is written to *reinteropException on success, so the caller has to clear
            // that slot before the call to tell success from failure.
            try
            {
                ((UnityEngine.Networking.UnityWebRequest)ObjectHandleUtility.GetObjectFromHandle(thiz)).url = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        #endregion

        #region UnityEngine.Networking.UnityWebRequestAsyncOperation

        /// <summary>
        /// Subscribes the delegate behind value to the completed event. The handle is first cast to
        /// UnityWebRequestAsyncOperation, so a handle to any other AsyncOperation subtype fails
        /// here even though the event is declared on the base class. The value handle must resolve
        /// to exactly an Action&lt;AsyncOperation&gt;.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Networking_UnityWebRequestAsyncOperation_Calladd_completed_89b__Riirtgd1Q5mmRzPojAType))]
        private static unsafe void UnityEngine_Networking_UnityWebRequestAsyncOperation_Calladd_completed_89b__Riirtgd1Q5mmRzPojA(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.AsyncOperation)((UnityEngine.Networking.UnityWebRequestAsyncOperation)ObjectHandleUtility.GetObjectFromHandle(thiz))).completed += (System.Action<UnityEngine.AsyncOperation> )ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Mirrors the add callback. Value should resolve to the delegate that was added, since
        /// handlers are matched by delegate equality when removed.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Networking_UnityWebRequestAsyncOperation_Callremove_completed_89b__Riirtgd1Q5mmRzPojAType))]
        private static unsafe void UnityEngine_Networking_UnityWebRequestAsyncOperation_Callremove_completed_89b__Riirtgd1Q5mmRzPojA(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.AsyncOperation)((UnityEngine.Networking.UnityWebRequestAsyncOperation)ObjectHandleUtility.GetObjectFromHandle(thiz))).completed -= (System.Action<UnityEngine.AsyncOperation> )ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        #endregion

        #region UnityEngine.Networking.UnityWebRequestTexture

        /// <summary>
        /// Builds a request set up to download a texture from uri and returns a handle to it. The
        /// request is created but not sent, so the caller still has to start it before any
        /// completed handler can fire.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Networking_UnityWebRequestTexture_CallGetTexture_Y2__l4HVQ8CbSg4jpXDip9AType))]
        private static unsafe System.IntPtr UnityEngine_Networking_UnityWebRequestTexture_CallGetTexture_Y2__l4HVQ8CbSg4jpXDip9A(System.IntPtr uri, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(UnityEngine.Networking.UnityWebRequestTexture.GetTexture((string)ObjectHandleUtility.GetObjectFromHandle(uri)));
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // On failure the zero IntPtr is returned, so the exception slot, not the return
                // value, is what signals the error.
                return default(System.IntPtr);
            }
        }

        #endregion

        #region UnityEngine.Networking.UploadHandlerRaw

        /// <summary>
        /// The data handle must box a NativeArray&lt;byte&gt;; the cast unboxes a copy of the
        /// struct, which still refers to the same native buffer. A byte of 0 keeps ownership with
        /// the caller, while any nonzero value passes true and gives the upload handler
        /// responsibility for disposing that buffer.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Networking_UploadHandlerRaw_Construct_j9VUe_obWzqxHm0yKnVCmgType))]
        private static unsafe System.IntPtr UnityEngine_Networking_UploadHandlerRaw_Construct_j9VUe_obWzqxHm0yKnVCmg(System.IntPtr data, byte transferOwnership, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(new UnityEngine.Networking.UploadHandlerRaw((Unity.Collections.NativeArray<byte>)ObjectHandleUtility.GetObjectFromHandle(data), transferOwnership != 0));
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.IntPtr);
            }
        }

        /// <summary>
        /// Unlike the NativeArray overload there is no ownership flag. The handle must resolve to a
        /// byte[], or the cast throws and a zero handle is returned.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Networking_UploadHandlerRaw_Construct_Wn8TTeG3Q36ufSfvO3m1sgType))]
        private static unsafe System.IntPtr UnityEngine_Networking_UploadHandlerRaw_Construct_Wn8TTeG3Q36ufSfvO3m1sg(System.IntPtr data, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(new UnityEngine.Networking.UploadHandlerRaw((byte[])ObjectHandleUtility.GetObjectFromHandle(data)));
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.IntPtr);
            }
        }

        #endregion

        #region UnityEngine.Object

        /// <summary>
        /// Destroy is deferred: Unity removes the object after the current Update loop. Until then
        /// the object remains usable and still compares as alive through the equality callbacks.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Object_CallDestroy_x7aQMuJcEpatC9689ghI4AType))]
        private static unsafe void UnityEngine_Object_CallDestroy_x7aQMuJcEpatC9689ghI4A(System.IntPtr obj, System.IntPtr* reinteropException)
        {
            try
            {
                UnityEngine.Object.Destroy((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(obj));
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// DestroyImmediate acts at once. A nonzero allowDestroyingAssets permits destroying asset
        /// objects, not just scene instances. Afterwards a handle to obj still resolves, but
        /// Unity's overloaded == reports the object as equal to null.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Object_CallDestroyImmediate_c5oFMRh3nzKMIo8On83YBgType))]
        private static unsafe void UnityEngine_Object_CallDestroyImmediate_c5oFMRh3nzKMIo8On83YBg(System.IntPtr obj, byte allowDestroyingAssets, System.IntPtr* reinteropException)
        {
            try
            {
                UnityEngine.Object.DestroyImmediate((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(obj), allowDestroyingAssets != 0);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Overload without the asset flag, which leaves allowDestroyingAssets at Unity's default
        /// of false.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Object_CallDestroyImmediate_x7aQMuJcEpatC9689ghI4AType))]
        private static unsafe void UnityEngine_Object_CallDestroyImmediate_x7aQMuJcEpatC9689ghI4A(System.IntPtr obj, System.IntPtr* reinteropException)
        {
            try
            {
                UnityEngine.Object.DestroyImmediate((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(obj));
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// On failure the method returns 0, so the returned ID alone cannot reveal an error.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Object_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe int UnityEngine_Object_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(int);
            }
        }

        /// <summary>
        /// Instantiate clones the GameObject resolved from original, including its components and
        /// children, and returns a handle to the new copy. The original is left as it was.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Object_CallInstantiate_FQyuyLH6iz8rpKkiJwlxBAType))]
        private static unsafe System.IntPtr UnityEngine_Object_CallInstantiate_FQyuyLH6iz8rpKkiJwlxBA(System.IntPtr original, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(UnityEngine.Object.Instantiate((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(original)));
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.IntPtr);
            }
        }

        /// <summary>
        /// Material variant: the clone is a separate Material whose properties can be changed
        /// without touching the source.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Object_CallInstantiate_zoaJbce7UThbChk6y9FLqQType))]
        private static unsafe System.IntPtr UnityEngine_Object_CallInstantiate_zoaJbce7UThbChk6y9FLqQ(System.IntPtr original, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(UnityEngine.Object.Instantiate((UnityEngine.Material)ObjectHandleUtility.GetObjectFromHandle(original)));
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.IntPtr);
            }
        }

        /// <summary>
        /// Uses UnityEngine.Object's overloaded == rather than plain reference equality, so a
        /// destroyed object compares equal to null. Example: after DestroyImmediate on A, comparing
        /// A with null gives 1. On failure 0 is returned, which cannot be told apart from "not
        /// equal".
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Object_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static unsafe byte UnityEngine_Object_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException)
        {
            try
            {
                return (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(byte);
            }
        }

        /// <summary>
        /// On failure this also returns 0, which here would read as "equal". For this reason both
        /// comparison callbacks report failures only through reinteropException.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Object_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static unsafe byte UnityEngine_Object_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException)
        {
            try
            {
                return (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) != (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(byte);
            }
        }

        /// <summary>
        /// HideFlags is an integer-backed enum, so it crosses by value with no handle. The failure
        /// default is HideFlags.None, value 0.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Object_Property_get_hideFlagsType))]
        private static unsafe UnityEngine.HideFlags UnityEngine_Object_Property_get_hideFlags(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(UnityEngine.HideFlags);
            }
        }

        /// <summary>
        /// The name comes back as a handle, like any other reference type, rather than as raw
        /// characters.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Object_Property_get_nameType))]
        private static unsafe System.IntPtr UnityEngine_Object_Property_get_name(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(thiz)).name);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.IntPtr);
            }
        }

        /// <summary>
        /// The flags arrive as a plain enum value, so the native side can combine several flags
        /// with a bitwise OR before the call.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Object_Property_set_hideFlagsType))]
        private static unsafe void UnityEngine_Object_Property_set_hideFlags(System.IntPtr thiz, UnityEngine.HideFlags value, System.IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Value must be a handle to a managed string. A handle to any other type fails the cast
        /// and leaves the name unchanged.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Object_Property_set_nameType))]
        private static unsafe void UnityEngine_Object_Property_set_name(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        #endregion

        #region UnityEngine.Physics

        /// <summary>
        /// meshID is a Mesh instance ID, such as one returned by a GetInstanceID callback. BakeMesh
        /// precomputes the collision data a MeshCollider needs for that mesh. A nonzero convex
        /// bakes the convex form.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Physics_CallBakeMesh_dUTFInDZC08B3wpYvm01lwType))]
        private static unsafe void UnityEngine_Physics_CallBakeMesh_dUTFInDZC08B3wpYvm01lw(int meshID, byte convex, System.IntPtr* reinteropException)
        {
            try
            {
                UnityEngine.Physics.BakeMesh(meshID, convex != 0);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        #endregion

        #region UnityEngine.Quaternion

        /// <summary>
        /// Vectors are read through pointers into the caller's memory, and the result is written to
        /// pReturnValue. If LookRotation throws, pReturnValue is left untouched.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Quaternion_CallLookRotation_7YsCImhRrFIh_6hqa__5IAQType))]
        private static unsafe void UnityEngine_Quaternion_CallLookRotation_7YsCImhRrFIh_6hqa__5IAQ(UnityEngine.Vector3* forward, UnityEngine.Vector3* upwards, UnityEngine.Quaternion* pReturnValue, System.IntPtr* reinteropException)
        {
            try
            {
                // Both vectors are dereferenced into copies before the call, so forward and
                // upwards may point to the same Vector3.
                var result = UnityEngine.Quaternion.LookRotation(*forward, *upwards);
                *pReturnValue = result;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// new Quaternion() is the default struct, so all four components are 0. That is not the
        /// identity rotation (0,0,0,1).
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Quaternion_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe void UnityEngine_Quaternion_Construct_1B2M2Y8AsgTpgAmY7PhCfg(UnityEngine.Quaternion* pReturnValue, System.IntPtr* reinteropException)
        {
            try
            {
                var result = new UnityEngine.Quaternion();
                *pReturnValue = result;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        #endregion

        #region UnityEngine.RaycastHit

        /// <summary>
        /// Produces a RaycastHit with every field at its default, such as point (0,0,0), and writes
        /// it by value into pReturnValue.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_RaycastHit_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe void UnityEngine_RaycastHit_Construct_1B2M2Y8AsgTpgAmY7PhCfg(UnityEngine.RaycastHit* pReturnValue, System.IntPtr* reinteropException)
        {
            try
            {
                var result = new UnityEngine.RaycastHit();
                *pReturnValue = result;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// thiz points at the caller's own RaycastHit, which is read in place rather than resolved
        /// from a handle. The point is then copied out through pReturnValue.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_RaycastHit_Property_get_pointType))]
        private static unsafe void UnityEngine_RaycastHit_Property_get_point(UnityEngine.RaycastHit* thiz, UnityEngine.Vector3* pReturnValue, System.IntPtr* reinteropException)
        {
            try
            {
                UnityEngine.Vector3 result = (*thiz).point;
                *pReturnValue = result;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Transform is a reference type, so unlike point it comes back as a handle rather than
        /// through an out pointer.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_RaycastHit_Property_get_transformType))]
        private static unsafe System.IntPtr UnityEngine_RaycastHit_Property_get_transform(UnityEngine.RaycastHit* thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle((*thiz).transform);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.IntPtr);
            }
        }

        /// <summary>
        /// Unity gives -1 when the hit collider is not a MeshCollider. On failure this returns 0,
        /// which looks like a valid index, so check the exception slot first.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_RaycastHit_Property_get_triangleIndexType))]
        private static unsafe int UnityEngine_RaycastHit_Property_get_triangleIndex(UnityEngine.RaycastHit* thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return (*thiz).triangleIndex;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(int);
            }
        }

        /// <summary>
        /// Writes through thiz, so the caller's own RaycastHit is modified in place and nothing is
        /// returned.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_RaycastHit_Property_set_pointType))]
        private static unsafe void UnityEngine_RaycastHit_Property_set_point(UnityEngine.RaycastHit* thiz, UnityEngine.Vector3* value, System.IntPtr* reinteropException)
        {
            try
            {
                (*thiz).point = *value;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        #endregion

        #region UnityEngine.Renderer

        /// <summary>
        /// A null handle comes back if the renderer's GameObject has no BelsadexPrimitiveFeatures
        /// component. That case is not reported as an exception.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Renderer_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
        private static unsafe System.IntPtr UnityEngine_Renderer_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                // The Renderer cast confirms that thiz really is a renderer before the lookup runs
                // through the Component base. GetComponent returns the first component of the
                // requested type found on the renderer's GameObject.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)(UnityEngine.Renderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetComponent<BelsadexForUnity.BelsadexPrimitiveFeatures>());
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.IntPtr);
            }
        }

        /// <summary>
        /// Gives the same instance ID as the generic Object callback does for the same object. The
        /// extra Renderer cast makes a handle to a non-renderer fail here.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Renderer_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe int UnityEngine_Renderer_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ((UnityEngine.Object)(UnityEngine.Renderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(int);
            }
        }

        /// <summary>
        /// Both operands are cast only to UnityEngine.Object, so despite its region this accepts
        /// any two Unity objects. It gives the same result as the Object equality callback,
        /// including the destroyed-equals-null rule.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Renderer_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static unsafe byte UnityEngine_Renderer_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException)
        {
            try
            {
                return (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(byte);
            }
        }

        /// <summary>
        /// Inequality counterpart. It also returns 0 on failure, the same value as "equal".
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Renderer_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static unsafe byte UnityEngine_Renderer_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException)
        {
            try
            {
                return (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) != (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(byte);
            }
        }

        /// <summary>
        /// Returns a handle to the GameObject the renderer is attached to. The cast goes through
        /// Component, where gameObject is declared.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Renderer_Property_get_gameObjectType))]
        private static unsafe System.IntPtr UnityEngine_Renderer_Property_get_gameObject(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)(UnityEngine.Renderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).gameObject);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.IntPtr);
            }
        }

        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Renderer_Property_get_hideFlagsType))]
        private static unsafe UnityEngine.HideFlags UnityEngine_Renderer_Property_get_hideFlags(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ((UnityEngine.Object)(UnityEngine.Renderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(UnityEngine.HideFlags);
            }
        }

        /// <summary>
        /// Reading material makes Unity create a per-renderer copy of the shared material the first
        /// time it is read. The returned material can be edited without affecting other renderers,
        /// and that copy is the caller's to destroy, for example through the Destroy callback.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Renderer_Property_get_materialType))]
        private static unsafe System.IntPtr UnityEngine_Renderer_Property_get_material(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Renderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).material);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.IntPtr);
            }
        }

        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Renderer_Property_get_nameType))]
        private static unsafe System.IntPtr UnityEngine_Renderer_Property_get_name(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Object)(UnityEngine.Renderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).name);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.IntPtr);
            }
        }

        /// <summary>
        /// sharedMaterial returns the material without copying it, so edits reach every renderer
        /// that uses it.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Renderer_Property_get_sharedMaterialType))]
        private static unsafe System.IntPtr UnityEngine_Renderer_Property_get_sharedMaterial(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Renderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).sharedMaterial);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.IntPtr);
            }
        }

        /// <summary>
        /// The transform handle reaches the same Transform as the renderer's GameObject.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Renderer_Property_get_transformType))]
        private static unsafe System.IntPtr UnityEngine_Renderer_Property_get_transform(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)(UnityEngine.Renderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).transform);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.IntPtr);
            }
        }

        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Renderer_Property_set_hideFlagsType))]
        private static unsafe void UnityEngine_Renderer_Property_set_hideFlags(System.IntPtr thiz, UnityEngine.HideFlags value, System.IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Object)(UnityEngine.Renderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Assigning material replaces the renderer's own material. The value handle must resolve
        /// to a Material, or the cast fails and nothing changes.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Renderer_Property_set_materialType))]
        private static unsafe void UnityEngine_Renderer_Property_set_material(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Renderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).material = (UnityEngine.Material)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Renderer_Property_set_nameType))]
        private static unsafe void UnityEngine_Renderer_Property_set_name(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Object)(UnityEngine.Renderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Assigning sharedMaterial sets the material directly without making a per-renderer copy.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Renderer_Property_set_sharedMaterialType))]
        private static unsafe void UnityEngine_Renderer_Property_set_sharedMaterial(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Renderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).sharedMaterial = (UnityEngine.Material)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        #endregion

        #region UnityEngine.Rendering.SubMeshDescriptor

        /// <summary>
        /// indexStart and indexCount select a range in the mesh's index buffer. Example: 6 and 3
        /// with MeshTopology.Triangles describe the single triangle formed by indices 6, 7 and 8.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Rendering_SubMeshDescriptor_Construct_hVqvzF5fyHzN08NI0LUuIwType))]
        private static unsafe void UnityEngine_Rendering_SubMeshDescriptor_Construct_hVqvzF5fyHzN08NI0LUuIw(int indexStart, int indexCount, UnityEngine.MeshTopology topology, UnityEngine.Rendering.SubMeshDescriptor* pReturnValue, System.IntPtr* reinteropException)
        {
            try
            {
                var result = new UnityEngine.Rendering.SubMeshDescriptor(indexStart, indexCount, topology);
                *pReturnValue = result;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        #endregion

        #region UnityEngine.Resources

        /// <summary>
        /// The path is relative to a Resources folder and has no file extension. Unity yields null
        /// when no Material exists at that path, and that null is still passed to CreateHandle.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Resources_CallLoad_rsjQbSk78vk9BZ1CvfZ2fwType))]
        private static unsafe System.IntPtr UnityEngine_Resources_CallLoad_rsjQbSk78vk9BZ1CvfZ2fw(System.IntPtr path, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(UnityEngine.Resources.Load<UnityEngine.Material>((string)ObjectHandleUtility.GetObjectFromHandle(path)));
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.IntPtr);
            }
        }

        /// <summary>
        /// GameObject variant. The type argument filters the result, so a path that names only a
        /// Material yields null here.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Resources_CallLoad_Sx8S__RAskKFDmQvk60XduAType))]
        private static unsafe System.IntPtr UnityEngine_Resources_CallLoad_Sx8S__RAskKFDmQvk60XduA(System.IntPtr path, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(UnityEngine.Resources.Load<UnityEngine.GameObject>((string)ObjectHandleUtility.GetObjectFromHandle(path)));
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.IntPtr);
            }
        }

        #endregion

        #region UnityEngine.SceneManagement.Scene

        /// <summary>
        /// Scene is a struct passed by pointer. GetRootGameObjects allocates a new GameObject[] on
        /// each call, and the whole array comes back as one handle rather than one handle per
        /// element.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_SceneManagement_Scene_CallGetRootGameObjects_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe System.IntPtr UnityEngine_SceneManagement_Scene_CallGetRootGameObjects_1B2M2Y8AsgTpgAmY7PhCfg(UnityEngine.SceneManagement.Scene* thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle((*thiz).GetRootGameObjects());
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(System.IntPtr);
            }
        }

        #endregion

        #region UnityEngine.SceneManagement.SceneManager

        /// <summary>
        /// Valid indices run from 0 to sceneCount - 1; for example, a sceneCount of 2 allows 0 and
        /// 1. The resulting Scene struct is written into pReturnValue and can then be passed by
        /// pointer to the root-objects callback.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_SceneManagement_SceneManager_CallGetSceneAt_7IHapUgMd7RT8__gH__cKUrwType))]
        private static unsafe void UnityEngine_SceneManagement_SceneManager_CallGetSceneAt_7IHapUgMd7RT8__gH__cKUrw(int index, UnityEngine.SceneManagement.Scene* pReturnValue, System.IntPtr* reinteropException)
        {
            try
            {
                var result = UnityEngine.SceneManagement.SceneManager.GetSceneAt(index);
                *pReturnValue = result;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Takes only the exception slot because sceneCount is static. On failure it returns 0, the
        /// same value as having no scenes.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_SceneManagement_SceneManager_Property_get_sceneCountType))]
        private static unsafe int UnityEngine_SceneManagement_SceneManager_Property_get_sceneCount(System.IntPtr* reinteropException)
        {
            try
            {
                return UnityEngine.SceneManagement.SceneManager.sceneCount;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(int);
            }
        }

        #endregion

        #region UnityEngine.Shader

        /// <summary>
        /// The Shader cast makes a handle to any other object type fail before GetInstanceID is
        /// reached.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Shader_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe int UnityEngine_Shader_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ((UnityEngine.Object)(UnityEngine.Shader)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(int);
            }
        }

        /// <summary>
        /// Casts both operands to UnityEngine.Object, so it behaves like the Object and Renderer
        /// equality callbacks, with 0 returned on failure.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Shader_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static unsafe byte UnityEngine_Shader_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException)
        {
            try
            {
                return (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(byte);
            }
        }

        /// <summary>
        /// As with the other inequality callbacks, 0 is returned both for "equal" and on failure.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Shader_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static unsafe byte UnityEngine_Shader_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException)
        {
            try
            {
                return (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) != (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
            }
            catch (System.Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default(byte);
            }
        }

        #endregion
    }
}
