/*
 * Exposes Unity Transform, Vector2, Vector3 and Vector4 operations to native code as static
 * callbacks, and wraps native function pointers as managed Action-style callables. Each callback
 * receives managed objects as opaque handles and resolves them with
 * ObjectHandleUtility.GetObjectFromHandle. It then makes one Unity call and hands the result back
 * as a new handle, as a plain int or byte, or by writing a struct through a pointer the caller
 * supplies. Any exception becomes a handle written to the reinteropException slot, and a default
 * value is returned, so the native caller must check that slot after every call. In the other
 * direction, the nested NativeFunction classes hold a native callback in a SafeHandle, invoke it
 * through DllImport entry points, and rethrow any exception the native side reports through the
 * same slot convention.
 */
using AOT;
using Reinterop;
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Reinterop
{
    internal partial class ReinteropInitializer
    {
        /// <summary>
        /// Called from native code; MonoPInvokeCallback marks the static method so ahead-of-time
        /// builds can produce a native-callable entry for it. Resolves the receiver and the name
        /// string from their handles. Returns a new handle for the Transform that Unity's Find
        /// locates by child name or slash-separated path.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_CallFind_huUPHg6iWoosrHfTvsoHegType))]
        unsafe private static IntPtr UnityEngine_Transform_CallFind_huUPHg6iWoosrHfTvsoHeg(IntPtr thiz, IntPtr n, IntPtr* reinteropException)
        {
            // Every callback wraps its whole body in try/catch so no managed exception crosses
            // back into native frames; a failure is reported only through the reinteropException
            // slot.
            try
            {
                // A handle that refers to something other than a Transform makes this cast throw
                // InvalidCastException, which is caught below and reported like any other failure.
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                string n_marshaled = (string)ObjectHandleUtility.GetObjectFromHandle(n);
                @UnityEngine.Transform returnValue = thiz_marshaled.Find(n_marshaled);
                // The result goes back as a fresh handle rather than an object reference, because
                // native code can only hold opaque handles to managed objects.
                IntPtr returnValue_marshaled = ObjectHandleUtility.CreateHandle(returnValue);
                return returnValue_marshaled;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // IntPtr.Zero is only a placeholder on failure; the native side must read
                // reinteropException, not this value, to learn that the call failed. The slot is
                // written only on failure, so the caller has to clear it before the call.
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returns a handle to the child at the given zero-based index. An index outside 0 to
        /// childCount minus one makes Unity throw, and that exception reaches the caller through
        /// the reinteropException slot while IntPtr.Zero is returned.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_CallGetChild_7IHapUgMd7RT8__gH__cKUrwType))]
        unsafe private static IntPtr UnityEngine_Transform_CallGetChild_7IHapUgMd7RT8__gH__cKUrw(IntPtr thiz, int index, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                @UnityEngine.Transform returnValue = thiz_marshaled.GetChild(index);
                IntPtr returnValue_marshaled = ObjectHandleUtility.CreateHandle(returnValue);
                return returnValue_marshaled;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Looks up the BelsadexPrimitiveFeatures component on the same GameObject as the receiver
        /// Transform and returns it as a handle. The component type is fixed in this callback, so
        /// the native side cannot ask for another type through it.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
        unsafe private static IntPtr UnityEngine_Transform_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                @BelsadexForUnity.BelsadexPrimitiveFeatures returnValue = thiz_marshaled.GetComponent<@BelsadexForUnity.BelsadexPrimitiveFeatures>();
                IntPtr returnValue_marshaled = ObjectHandleUtility.CreateHandle(returnValue);
                return returnValue_marshaled;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returns Unity's instance ID as a plain int, so no handle is created for the result.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        unsafe private static int UnityEngine_Transform_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                int returnValue = thiz_marshaled.GetInstanceID();
                return returnValue;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // Zero doubles as the failure value here, so callers must consult the exception
                // slot rather than the returned number.
                return 0;
            }
        }

        /// <summary>
        /// Returns the receiver's position among its parent's children, counting from 0.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_CallGetSiblingIndex_1B2M2Y8AsgTpgAmY7PhCfgType))]
        unsafe private static int UnityEngine_Transform_CallGetSiblingIndex_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                int returnValue = thiz_marshaled.GetSiblingIndex();
                return returnValue;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // The first child legitimately has sibling index 0, which is also the value
                // returned on failure; only the exception slot tells the two apart.
                return 0;
            }
        }

        /// <summary>
        /// Compares two objects with UnityEngine.Object's overloaded equality operator, which Unity
        /// defines so that a destroyed object compares equal to null. Both handles are cast to
        /// UnityEngine.Object rather than Transform, so any Unity object handle is accepted.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        unsafe private static byte UnityEngine_Transform_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException)
        {
            try
            {
                // Casting to UnityEngine.Object is what makes the compiler pick Unity's operator
                // instead of plain reference comparison.
                @UnityEngine.Object x_marshaled = (@UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x);
                @UnityEngine.Object y_marshaled = (@UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y);
                bool returnValue = x_marshaled == y_marshaled;
                // A bool crosses the boundary as a single byte, 1 for true and 0 for false, so the
                // native side does not depend on the managed bool layout.
                byte returnValue_marshaled = returnValue ? (byte)1 : (byte)0;
                return returnValue_marshaled;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // A returned 0 reads the same as "not equal", so a failure has to be detected
                // through the exception slot.
                return 0;
            }
        }

        /// <summary>
        /// Mirrors the equality callback with Unity's inequality operator. For example, two handles
        /// to the same Transform give 0, and handles to two different live Transforms give 1.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        unsafe private static byte UnityEngine_Transform_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Object x_marshaled = (@UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x);
                @UnityEngine.Object y_marshaled = (@UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y);
                bool returnValue = x_marshaled != y_marshaled;
                byte returnValue_marshaled = returnValue ? (byte)1 : (byte)0;
                return returnValue_marshaled;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // As with equality, 0 here is indistinguishable from "equal" unless the exception
                // slot is checked.
                return 0;
            }
        }

        /// <summary>
        /// Reparents the receiver under the given Transform. With the worldPositionStays flag set,
        /// Unity adjusts the local values so the world position, rotation and scale are kept. With
        /// it clear, the local values are kept instead.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_CallSetParent_hgOrrPUZTaGMovRxlX__YuAType))]
        unsafe private static void UnityEngine_Transform_CallSetParent_hgOrrPUZTaGMovRxlX__YuA(IntPtr thiz, IntPtr parent, byte worldPositionStays, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                @UnityEngine.Transform parent_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(parent);
                // Any nonzero byte counts as true, so 1 and 255 both keep the world pose; only 0
                // means false.
                bool worldPositionStays_marshaled = (worldPositionStays != 0);
                thiz_marshaled.SetParent(parent_marshaled, worldPositionStays_marshaled);
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Sets world position and rotation in one call. Both structs are read through pointers
        /// from the native caller, which must point to valid Vector3 and Quaternion values for the
        /// duration of the call.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_CallSetPositionAndRotation_4iSLIQZf65unfXZMWTVccwType))]
        unsafe private static void UnityEngine_Transform_CallSetPositionAndRotation_4iSLIQZf65unfXZMWTVccw(IntPtr thiz, global::UnityEngine.Vector3* position, global::UnityEngine.Quaternion* rotation, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                // Dereferencing copies the structs out of native memory before Unity uses them.
                thiz_marshaled.SetPositionAndRotation(*position, *rotation);
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Returns the number of direct children as a plain int.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_get_childCountType))]
        unsafe private static int UnityEngine_Transform_Property_get_childCount(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                int returnValue = thiz_marshaled.childCount;
                return returnValue;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Struct results are not returned by value; the method writes the Vector3 through
        /// pReturnValue and returns void. The forward axis is the world-space direction of the
        /// transform's local positive Z.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_get_forwardType))]
        unsafe private static void UnityEngine_Transform_Property_get_forward(IntPtr thiz, global::UnityEngine.Vector3* pReturnValue, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                // The result is copied into the caller's memory only after the property read
                // succeeds; on an exception nothing is written, and the buffer keeps its previous
                // contents.
                @UnityEngine.Vector3 returnValue = thiz_marshaled.forward;
                *pReturnValue = returnValue;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Returns a handle to the GameObject the receiver is attached to.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_get_gameObjectType))]
        unsafe private static IntPtr UnityEngine_Transform_Property_get_gameObject(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                @UnityEngine.GameObject returnValue = thiz_marshaled.gameObject;
                IntPtr returnValue_marshaled = ObjectHandleUtility.CreateHandle(returnValue);
                return returnValue_marshaled;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// HideFlags is an enum and crosses the boundary as its underlying integer value with no
        /// conversion; on failure HideFlags.None is returned.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_get_hideFlagsType))]
        unsafe private static global::UnityEngine.HideFlags UnityEngine_Transform_Property_get_hideFlags(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                @UnityEngine.HideFlags returnValue = thiz_marshaled.hideFlags;
                // The marshaled copy is an identity assignment because the enum needs no
                // translation.
                @UnityEngine.HideFlags returnValue_marshaled = returnValue;
                return returnValue_marshaled;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return @UnityEngine.HideFlags.None;
            }
        }

        /// <summary>
        /// Writes the position relative to the parent into the caller's Vector3 buffer; for a
        /// transform without a parent this equals the world position.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_get_localPositionType))]
        unsafe private static void UnityEngine_Transform_Property_get_localPosition(IntPtr thiz, global::UnityEngine.Vector3* pReturnValue, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                @UnityEngine.Vector3 returnValue = thiz_marshaled.localPosition;
                *pReturnValue = returnValue;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Writes the rotation relative to the parent into the caller's Quaternion buffer.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_get_localRotationType))]
        unsafe private static void UnityEngine_Transform_Property_get_localRotation(IntPtr thiz, global::UnityEngine.Quaternion* pReturnValue, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                @UnityEngine.Quaternion returnValue = thiz_marshaled.localRotation;
                *pReturnValue = returnValue;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Writes the scale relative to the parent into the caller's Vector3 buffer.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_get_localScaleType))]
        unsafe private static void UnityEngine_Transform_Property_get_localScale(IntPtr thiz, global::UnityEngine.Vector3* pReturnValue, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                @UnityEngine.Vector3 returnValue = thiz_marshaled.localScale;
                *pReturnValue = returnValue;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Writes the 4x4 matrix that maps local points to world space into a caller-supplied
        /// Matrix4x4 buffer; the whole struct of sixteen floats is copied in one assignment.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_get_localToWorldMatrixType))]
        unsafe private static void UnityEngine_Transform_Property_get_localToWorldMatrix(IntPtr thiz, global::UnityEngine.Matrix4x4* pReturnValue, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                @UnityEngine.Matrix4x4 returnValue = thiz_marshaled.localToWorldMatrix;
                *pReturnValue = returnValue;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// The name string is handed back as a handle, not as a native character buffer, so the
        /// native side must resolve the handle to read the text.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_get_nameType))]
        unsafe private static IntPtr UnityEngine_Transform_Property_get_name(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                string returnValue = thiz_marshaled.name;
                IntPtr returnValue_marshaled = ObjectHandleUtility.CreateHandle(returnValue);
                return returnValue_marshaled;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returns a handle to the parent Transform; Unity reports null for a transform at the top
        /// of the hierarchy.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_get_parentType))]
        unsafe private static IntPtr UnityEngine_Transform_Property_get_parent(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                @UnityEngine.Transform returnValue = thiz_marshaled.parent;
                IntPtr returnValue_marshaled = ObjectHandleUtility.CreateHandle(returnValue);
                return returnValue_marshaled;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Writes the world-space position into the caller's Vector3 buffer.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_get_positionType))]
        unsafe private static void UnityEngine_Transform_Property_get_position(IntPtr thiz, global::UnityEngine.Vector3* pReturnValue, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                @UnityEngine.Vector3 returnValue = thiz_marshaled.position;
                *pReturnValue = returnValue;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Returns a handle to the topmost Transform in the hierarchy; for a transform with no
        /// parent, that is the receiver itself.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_get_rootType))]
        unsafe private static IntPtr UnityEngine_Transform_Property_get_root(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                @UnityEngine.Transform returnValue = thiz_marshaled.root;
                IntPtr returnValue_marshaled = ObjectHandleUtility.CreateHandle(returnValue);
                return returnValue_marshaled;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Writes the world-space rotation into the caller's Quaternion buffer.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_get_rotationType))]
        unsafe private static void UnityEngine_Transform_Property_get_rotation(IntPtr thiz, global::UnityEngine.Quaternion* pReturnValue, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                @UnityEngine.Quaternion returnValue = thiz_marshaled.rotation;
                *pReturnValue = returnValue;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// For a Transform receiver this gives back the same component, but as a new handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_get_transformType))]
        unsafe private static IntPtr UnityEngine_Transform_Property_get_transform(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                @UnityEngine.Transform returnValue = thiz_marshaled.transform;
                IntPtr returnValue_marshaled = ObjectHandleUtility.CreateHandle(returnValue);
                return returnValue_marshaled;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Writes the world-space direction of the local positive Y axis into the caller's buffer.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_get_upType))]
        unsafe private static void UnityEngine_Transform_Property_get_up(IntPtr thiz, global::UnityEngine.Vector3* pReturnValue, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                @UnityEngine.Vector3 returnValue = thiz_marshaled.up;
                *pReturnValue = returnValue;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Writes the inverse of localToWorldMatrix, which maps world points into local space, into
        /// the caller's Matrix4x4 buffer.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_get_worldToLocalMatrixType))]
        unsafe private static void UnityEngine_Transform_Property_get_worldToLocalMatrix(IntPtr thiz, global::UnityEngine.Matrix4x4* pReturnValue, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                @UnityEngine.Matrix4x4 returnValue = thiz_marshaled.worldToLocalMatrix;
                *pReturnValue = returnValue;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Rotates the transform so that its forward axis points along the given vector, read
        /// through the caller's pointer.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_set_forwardType))]
        unsafe private static void UnityEngine_Transform_Property_set_forward(IntPtr thiz, global::UnityEngine.Vector3* value, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                // The vector is copied out of native memory before the property is assigned.
                @UnityEngine.Vector3 value_marshaled = *value;
                thiz_marshaled.forward = value_marshaled;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Receives the enum by value, since it is an integer and needs no pointer.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_set_hideFlagsType))]
        unsafe private static void UnityEngine_Transform_Property_set_hideFlags(IntPtr thiz, global::UnityEngine.HideFlags value, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                @UnityEngine.HideFlags value_marshaled = value;
                thiz_marshaled.hideFlags = value_marshaled;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Setters take struct arguments by pointer for the same reason getters return them by
        /// pointer: the native side passes the address of its own copy.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_set_localPositionType))]
        unsafe private static void UnityEngine_Transform_Property_set_localPosition(IntPtr thiz, global::UnityEngine.Vector3* value, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                @UnityEngine.Vector3 value_marshaled = *value;
                thiz_marshaled.localPosition = value_marshaled;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Sets the rotation relative to the parent from the caller's Quaternion.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_set_localRotationType))]
        unsafe private static void UnityEngine_Transform_Property_set_localRotation(IntPtr thiz, global::UnityEngine.Quaternion* value, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                @UnityEngine.Quaternion value_marshaled = *value;
                thiz_marshaled.localRotation = value_marshaled;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Sets the scale relative to the parent from the caller's Vector3.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_set_localScaleType))]
        unsafe private static void UnityEngine_Transform_Property_set_localScale(IntPtr thiz, global::UnityEngine.Vector3* value, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                @UnityEngine.Vector3 value_marshaled = *value;
                thiz_marshaled.localScale = value_marshaled;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// The new name arrives as a handle to a managed string that must already exist on the
        /// managed side; a handle to a non-string object makes the cast fail, and the failure is
        /// reported through the exception slot.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_set_nameType))]
        unsafe private static void UnityEngine_Transform_Property_set_name(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                string value_marshaled = (string)ObjectHandleUtility.GetObjectFromHandle(value);
                thiz_marshaled.name = value_marshaled;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Assigns the parent from a handle; unlike SetParent, this property setter takes no
        /// worldPositionStays argument.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_set_parentType))]
        unsafe private static void UnityEngine_Transform_Property_set_parent(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                @UnityEngine.Transform value_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(value);
                thiz_marshaled.parent = value_marshaled;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Moves the transform to the given world-space position.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_set_positionType))]
        unsafe private static void UnityEngine_Transform_Property_set_position(IntPtr thiz, global::UnityEngine.Vector3* value, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                @UnityEngine.Vector3 value_marshaled = *value;
                thiz_marshaled.position = value_marshaled;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Sets the world-space rotation from the caller's Quaternion.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_set_rotationType))]
        unsafe private static void UnityEngine_Transform_Property_set_rotation(IntPtr thiz, global::UnityEngine.Quaternion* value, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                @UnityEngine.Quaternion value_marshaled = *value;
                thiz_marshaled.rotation = value_marshaled;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Rotates the transform so that its up axis points along the given vector.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Transform_Property_set_upType))]
        unsafe private static void UnityEngine_Transform_Property_set_up(IntPtr thiz, global::UnityEngine.Vector3* value, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Transform thiz_marshaled = (@UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz);
                @UnityEngine.Vector3 value_marshaled = *value;
                thiz_marshaled.up = value_marshaled;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Writes a default Vector2, with every component 0, into the caller's buffer.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Vector2_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        unsafe private static void UnityEngine_Vector2_Construct_1B2M2Y8AsgTpgAmY7PhCfg(global::UnityEngine.Vector2* pReturnValue, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Vector2 returnValue = new @UnityEngine.Vector2();
                *pReturnValue = returnValue;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Writes a default Vector3, (0, 0, 0), into the caller's buffer.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Vector3_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        unsafe private static void UnityEngine_Vector3_Construct_1B2M2Y8AsgTpgAmY7PhCfg(global::UnityEngine.Vector3* pReturnValue, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Vector3 returnValue = new @UnityEngine.Vector3();
                *pReturnValue = returnValue;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Builds a Vector3 from three floats passed by value; for example, x 1, y 2 and z 3 write
        /// (1, 2, 3) into pReturnValue.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Vector3_Construct_LB__scTJntm1swre2IwXuIwType))]
        unsafe private static void UnityEngine_Vector3_Construct_LB__scTJntm1swre2IwXuIw(float x, float y, float z, global::UnityEngine.Vector3* pReturnValue, IntPtr* reinteropException)
        {
            try
            {
                // Floats pass through unchanged; the _marshaled copies only keep the same shape as
                // the other callbacks.
                float x_marshaled = x;
                float y_marshaled = y;
                float z_marshaled = z;
                @UnityEngine.Vector3 returnValue = new @UnityEngine.Vector3(x_marshaled, y_marshaled, z_marshaled);
                *pReturnValue = returnValue;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Writes Unity's constant forward vector (0, 0, 1) into the caller's buffer.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Vector3_Property_get_forwardType))]
        unsafe private static void UnityEngine_Vector3_Property_get_forward(global::UnityEngine.Vector3* pReturnValue, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Vector3 returnValue = @UnityEngine.Vector3.forward;
                *pReturnValue = returnValue;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Writes Unity's constant up vector (0, 1, 0) into the caller's buffer.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Vector3_Property_get_upType))]
        unsafe private static void UnityEngine_Vector3_Property_get_up(global::UnityEngine.Vector3* pReturnValue, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Vector3 returnValue = @UnityEngine.Vector3.up;
                *pReturnValue = returnValue;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Writes Unity's zero vector, the same result the parameterless Vector3 constructor
        /// callback produces.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Vector3_Property_get_zeroType))]
        unsafe private static void UnityEngine_Vector3_Property_get_zero(global::UnityEngine.Vector3* pReturnValue, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Vector3 returnValue = @UnityEngine.Vector3.zero;
                *pReturnValue = returnValue;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Writes a default Vector4, with x, y, z and w all 0.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Vector4_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        unsafe private static void UnityEngine_Vector4_Construct_1B2M2Y8AsgTpgAmY7PhCfg(global::UnityEngine.Vector4* pReturnValue, IntPtr* reinteropException)
        {
            try
            {
                @UnityEngine.Vector4 returnValue = new @UnityEngine.Vector4();
                *pReturnValue = returnValue;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Builds a Vector4 from four floats; for example, 1, 2, 3 and 4 write (1, 2, 3, 4).
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Vector4_Construct_HRdOMAw1wcknBRlYiWJ61QType))]
        unsafe private static void UnityEngine_Vector4_Construct_HRdOMAw1wcknBRlYiWJ61Q(float x, float y, float z, float w, global::UnityEngine.Vector4* pReturnValue, IntPtr* reinteropException)
        {
            try
            {
                float x_marshaled = x;
                float y_marshaled = y;
                float z_marshaled = z;
                float w_marshaled = w;
                @UnityEngine.Vector4 returnValue = new @UnityEngine.Vector4(x_marshaled, y_marshaled, z_marshaled, w_marshaled);
                *pReturnValue = returnValue;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }
        /// <summary>
        /// Managed wrapper around a native callback that takes no arguments. The constructor takes
        /// ownership of the native function pointer, and Invoke calls it through the native library
        /// and rethrows any reported exception. Dispose, or finalization of the SafeHandle if
        /// Dispose is never called, tells the native library to release the callback.
        /// </summary>
        private class ActionNativeFunction : IDisposable
        {
            /// <summary>
            /// NonSerialized keeps the native handle out of any serialization of this object.
            /// Dispose sets this field to null, and Invoke checks for null to detect use after
            /// disposal.
            /// </summary>
            [NonSerialized]
            private ImplementationHandle _callbackFunction;
            #region P/Invoke
            /// <summary>
            /// Releases the native callback; it is called only from
            /// ImplementationHandle.ReleaseHandle.
            /// </summary>
            [DllImport("BelsadexForUnityNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "System_Action_DisposeCallback")]
            private static extern void System_Action_DisposeCallback(IntPtr callbackFunction);

            /// <summary>
            /// Takes the SafeHandle itself rather than an IntPtr, so the interop marshaler keeps
            /// the handle from being released while the native call is in progress.
            /// </summary>
            [DllImport("BelsadexForUnityNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "System_Action_InvokeCallback")]
            unsafe private static extern void System_Action_InvokeCallback(ImplementationHandle callbackFunction, IntPtr* reinteropException);
            #endregion
            /// <summary>
            /// The new ImplementationHandle owns callbackFunction from here on and releases it
            /// through the native dispose entry point.
            /// </summary>
            public ActionNativeFunction(IntPtr callbackFunction)
            {
                _callbackFunction = new ImplementationHandle(callbackFunction);
            }
            /// <summary>
            /// Repeated calls do nothing further: after the first call the field is null, and later
            /// calls only assign null again.
            /// </summary>
            public void Dispose()
            {
                // An invalid handle, 0 or -1, is not disposed here; SafeHandle would not call
                // ReleaseHandle for it in any case.
                if (_callbackFunction != null && !_callbackFunction.IsInvalid)
                {
                    _callbackFunction.Dispose();
                }
                _callbackFunction = null;
            }
            /// <summary>
            /// Calls the native callback on the current thread and turns a failure reported by the
            /// native side back into a managed exception.
            /// </summary>
            unsafe public void Invoke()
            {
                if (_callbackFunction is null)
                {
                    throw new ObjectDisposedException("Action");
                }
                // The slot starts at zero, and the native side writes a nonzero handle only on
                // failure, the same convention the callbacks above follow in the other direction.
                IntPtr retVal_ = IntPtr.Zero;
                System_Action_InvokeCallback(_callbackFunction, &retVal_);
                if (retVal_ != IntPtr.Zero)
                {
                    // GetObjectAndFreeHandle both resolves and releases the exception handle, so
                    // the handle does not outlive this throw.
                    throw (Exception)ObjectHandleUtility.GetObjectAndFreeHandle(retVal_);
                }
            }
            /// <summary>
            /// Holds the native callback pointer. Passing true to the base constructor marks the
            /// handle as owned, so releasing the SafeHandle by Dispose or by finalization runs
            /// ReleaseHandle once. SafeHandleZeroOrMinusOneIsInvalid treats 0 and -1 as invalid.
            /// </summary>
            internal class ImplementationHandle : Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid
            {
                public ImplementationHandle(nint nativeImplementation) : base(true)
                {
                    base.SetHandle(nativeImplementation);
                }

                /// <summary>
                /// The reliability contract declares to the runtime that releasing will not corrupt
                /// state, as expected of code run during SafeHandle cleanup.
                /// </summary>
                [System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
                protected override bool ReleaseHandle()
                {
                    // handle is the stored native pointer; returning true reports the release as
                    // successful, since the native dispose call returns no status.
                    ReinteropInitializer.ActionNativeFunction.System_Action_DisposeCallback(handle);
                    return true;
                }
            }
        }
        /// <summary>
        /// Same ownership and invoke pattern as ActionNativeFunction, for a native callback that
        /// receives a Unity AsyncOperation.
        /// </summary>
        private class ActionA2lFbwI_1jdffaYu1u_OZgNativeFunction : IDisposable
        {
            [NonSerialized]
            private ImplementationHandle _callbackFunction;
            #region P/Invoke
            [DllImport("BelsadexForUnityNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "System_ActionA2lFbwI_1jdffaYu1u_OZg_DisposeCallback")]
            private static extern void System_ActionA2lFbwI_1jdffaYu1u_OZg_DisposeCallback(IntPtr callbackFunction);

            /// <summary>
            /// Besides the callback handle, passes the AsyncOperation as an object handle that the
            /// native side can resolve.
            /// </summary>
            [DllImport("BelsadexForUnityNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "System_ActionA2lFbwI_1jdffaYu1u_OZg_InvokeCallback")]
            unsafe private static extern void System_ActionA2lFbwI_1jdffaYu1u_OZg_InvokeCallback(ImplementationHandle callbackFunction, IntPtr obj, IntPtr* reinteropException);
            #endregion
            public ActionA2lFbwI_1jdffaYu1u_OZgNativeFunction(IntPtr callbackFunction)
            {
                _callbackFunction = new ImplementationHandle(callbackFunction);
            }
            public void Dispose()
            {
                if (_callbackFunction != null && !_callbackFunction.IsInvalid)
                {
                    _callbackFunction.Dispose();
                }
                _callbackFunction = null;
            }
            /// <summary>
            /// The ObjectDisposedException uses "Action", the same text as the parameterless
            /// wrapper.
            /// </summary>
            unsafe public void Invoke(@UnityEngine.AsyncOperation obj)
            {
                if (_callbackFunction is null)
                {
                    throw new ObjectDisposedException("Action");
                }
                IntPtr retVal_ = IntPtr.Zero;
                // The operation is turned into a handle before the call, because native code
                // cannot receive a managed reference directly.
                IntPtr obj_marshaled = ObjectHandleUtility.CreateHandle(obj);
                System_ActionA2lFbwI_1jdffaYu1u_OZg_InvokeCallback(_callbackFunction, obj_marshaled, &retVal_);
                if (retVal_ != IntPtr.Zero)
                {
                    // As in the parameterless wrapper, the exception handle is freed as it is
                    // rethrown.
                    throw (Exception)ObjectHandleUtility.GetObjectAndFreeHandle(retVal_);
                }
            }
            /// <summary>
            /// A separate copy of the handle type, whose ReleaseHandle calls this class's own
            /// dispose entry point.
            /// </summary>
            internal class ImplementationHandle : Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid
            {
                public ImplementationHandle(nint nativeImplementation) : base(true)
                {
                    base.SetHandle(nativeImplementation);
                }

                [System.Runtime.ConstrainedExecution.ReliabilityContractAttribute(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
                protected override bool ReleaseHandle()
                {
                    // Release goes to this wrapper's own dispose entry point rather than the
                    // parameterless wrapper's one.
                    ReinteropInitializer.ActionA2lFbwI_1jdffaYu1u_OZgNativeFunction.System_ActionA2lFbwI_1jdffaYu1u_OZg_DisposeCallback(handle);
                    return true;
                }
            }
        }
    }
}
