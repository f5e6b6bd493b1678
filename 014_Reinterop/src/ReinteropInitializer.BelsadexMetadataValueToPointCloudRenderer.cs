/*
 * Lets native code act on managed objects through opaque IntPtr handles. Each static callback
 * resolves its handle arguments with ObjectHandleUtility.GetObjectFromHandle and casts them to the
 * expected managed type. It then performs one member access or call and hands the result back in
 * one of four ways: as a new handle, as a raw value, as a byte standing for a bool, or by writing
 * through a result pointer. Every callback catches any exception thrown in its try block, stores a
 * handle to it through reinteropException, and returns a zero or default value instead of letting
 * the exception propagate. The callbacks cover BelsadexMetadataValue and
 * BelsadexMetadataValueType, the BelsadexModelMetadata and BelsadexPointCloudRenderer components,
 * and a Mesh object pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security;
using AOT;
using Unity.Mathematics;
using UnityEngine;

namespace Reinterop
{
    internal partial class ReinteropInitializer
    {
        /// <summary>
        /// MonoPInvokeCallback marks this static method as one that native code calls through a
        /// function pointer, which IL2CPP ahead-of-time builds need in order to generate the
        /// reverse-call wrapper. The attribute's delegate type fixes the signature native code must
        /// use. The float2 arrives by pointer and is dereferenced, so SetObjectValue receives its
        /// own copy of the caller's value.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_rf6L9ndiTJQiNeSLGMcN3gType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_rf6L9ndiTJQiNeSLGMcN3g(global::System.IntPtr thiz, global::Unity.Mathematics.float2* input, global::System.IntPtr* reinteropException)
        {
            // On success nothing is written to reinteropException, so the slot keeps whatever the
            // native caller stored there before the call. Only a failure overwrites it with the
            // exception's handle, so the caller must set the slot before calling and compare it
            // afterwards.
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue((*input));
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Same pattern for a BelsadexIntVec4. If thiz resolves to something other than a
        /// BelsadexMetadataValue, the cast throws InvalidCastException, and that is reported
        /// through the exception slot.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_SJOlUbxBoNfhxbRZHSyjCAType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_SJOlUbxBoNfhxbRZHSyjCA(global::System.IntPtr thiz, global::BelsadexForUnity.BelsadexIntVec4* input, global::System.IntPtr* reinteropException)
        {
            // The SetObjectValue overload is picked at compile time from the static type of
            // *input, so each of these callbacks is bound to exactly one overload.
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue((*input));
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Unlike its neighbours, the float is passed by value rather than through a pointer, so
        /// there is nothing to dereference before the call.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_t__W_mBs2JX7Isb90n6lv8AType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_t__W_mBs2JX7Isb90n6lv8A(global::System.IntPtr thiz, global::System.Single input, global::System.IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue((input));
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// The whole double2x2 is read through the pointer at the moment of dereference; later
        /// changes to the native memory do not reach the stored value.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_t4X__QJT6bJG22Rlb0EUSGgType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_t4X__QJT6bJG22Rlb0EUSGg(global::System.IntPtr thiz, global::Unity.Mathematics.double2x2* input, global::System.IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue((*input));
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Forwards a BelsadexIntMat4x4, read through the pointer, to the matching SetObjectValue
        /// overload.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_tgJ__I0QxIjujzxx4laL3bAType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_tgJ__I0QxIjujzxx4laL3bA(global::System.IntPtr thiz, global::BelsadexForUnity.BelsadexIntMat4x4* input, global::System.IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue((*input));
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Forwards a float4 to the float4 overload of SetObjectValue.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_VPZKsFl98vDFige9cNHc9gType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_VPZKsFl98vDFige9cNHc9g(global::System.IntPtr thiz, global::Unity.Mathematics.float4* input, global::System.IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue((*input));
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Forwards a BelsadexUintMat3x3, dereferenced in the same way as the other matrix
        /// callbacks.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_WfkO9L_m4izzalpvtro06AType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_WfkO9L_m4izzalpvtro06A(global::System.IntPtr thiz, global::BelsadexForUnity.BelsadexUintMat3x3* input, global::System.IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue((*input));
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// C# evaluates the receiver before the argument, so thiz is resolved and cast first. A bad
        /// thiz is therefore reported before the input handle is even looked up.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_wnAsp0qKwHuRGJ3ZIPvzeAType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_wnAsp0qKwHuRGJ3ZIPvzeA(global::System.IntPtr thiz, global::System.IntPtr input, global::System.IntPtr* reinteropException)
        {
            // Unlike the pointer overloads, the array arrives as an object handle and is resolved
            // back to a managed object. If the handle refers to something other than a
            // BelsadexPropertyArray, the cast throws InvalidCastException, and that is reported
            // through the exception slot.
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue((global::BelsadexForUnity.BelsadexPropertyArray)ObjectHandleUtility.GetObjectFromHandle(input));
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// The float4x4 is copied as a whole on dereference, all sixteen floats, before
        /// SetObjectValue runs.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_YhLOr6l38fDvTI1UYnZdTgType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_YhLOr6l38fDvTI1UYnZdTg(global::System.IntPtr thiz, global::Unity.Mathematics.float4x4* input, global::System.IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue((*input));
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Builds a BelsadexMetadataValue with its parameterless constructor and returns a handle
        /// to it. It takes no thiz because no instance exists yet, so the returned handle is what
        /// native code uses as thiz in the other BelsadexMetadataValue callbacks.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe global::System.IntPtr BelsadexForUnity_BelsadexMetadataValue_Construct_1B2M2Y8AsgTpgAmY7PhCfg(global::System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(new global::BelsadexForUnity.BelsadexMetadataValue());
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // IntPtr.Zero is the failure return, but the reason for the failure can only be
                // found through the exception slot.
                return global::System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Reads objectValue and wraps it in a handle without any cast, so whatever object the
        /// property currently holds is handed back as is.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_Property_get_objectValueType))]
        private static unsafe global::System.IntPtr BelsadexForUnity_BelsadexMetadataValue_Property_get_objectValue(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).objectValue);
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return global::System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// valueType is returned through pReturnValue rather than as the function result.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_Property_get_valueTypeType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_Property_get_valueType(global::System.IntPtr thiz, global::BelsadexForUnity.BelsadexMetadataValueType* pReturnValue, global::System.IntPtr* reinteropException)
        {
            try
            {
                // Reading into a local first means the pointer is written only after the getter
                // has succeeded. A throw from the getter leaves *pReturnValue exactly as the
                // caller left it.
                var returnValue = ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).valueType;
                *pReturnValue = returnValue;
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// The value handle is resolved but not cast, so this callback passes any managed object
        /// straight to the objectValue setter. This differs from the typed SetObjectValue callbacks
        /// above.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_Property_set_objectValueType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_Property_set_objectValue(global::System.IntPtr thiz, global::System.IntPtr value, global::System.IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).objectValue = ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// BelsadexMetadataValueType is used as a pointer target, so it must be an unmanaged value
        /// type. That is why it is returned by copy through pReturnValue instead of as a handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValueType_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValueType_Construct_1B2M2Y8AsgTpgAmY7PhCfg(global::BelsadexForUnity.BelsadexMetadataValueType* pReturnValue, global::System.IntPtr* reinteropException)
        {
            try
            {
                var returnValue = new global::BelsadexForUnity.BelsadexMetadataValueType();
                *pReturnValue = returnValue;
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// type and componentType arrive as their enum values directly. isArray crosses as a byte:
        /// any non-zero byte, for example 1 or 255, becomes true, and only 0 becomes false.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValueType_Construct_RFYaAjfQVfO4__8eI7fs9pwType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValueType_Construct_RFYaAjfQVfO4__8eI7fs9pw(global::BelsadexForUnity.BelsadexMetadataType type, global::BelsadexForUnity.BelsadexMetadataComponentType componentType, byte isArray, global::BelsadexForUnity.BelsadexMetadataValueType* pReturnValue, global::System.IntPtr* reinteropException)
        {
            try
            {
                // As with the parameterless form, *pReturnValue is assigned only if the
                // constructor returns without throwing.
                var returnValue = new global::BelsadexForUnity.BelsadexMetadataValueType(type, componentType, isArray != 0);
                *pReturnValue = returnValue;
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

#pragma warning disable

        /// <summary>
        /// Returns a handle to whatever GetComponent yields for BelsadexPrimitiveFeatures. The
        /// inner cast first checks that thiz really is a BelsadexModelMetadata.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexModelMetadata_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
        private static unsafe global::System.IntPtr BelsadexForUnity_BelsadexModelMetadata_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                // The metadata component is upcast to Component to call the generic GetComponent.
                // That call looks up a BelsadexPrimitiveFeatures on the same GameObject.
                return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Component)(global::BelsadexForUnity.BelsadexModelMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetComponent<global::BelsadexForUnity.BelsadexPrimitiveFeatures>());
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return global::System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// The instance ID is returned as a plain Int32, so no handle is involved.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexModelMetadata_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe global::System.Int32 BelsadexForUnity_BelsadexModelMetadata_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ((global::UnityEngine.Object)(global::BelsadexForUnity.BelsadexModelMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // A failure also returns 0, so only the exception slot tells a failed call apart
                // from a real result.
                return 0;
            }
        }

        /// <summary>
        /// Compares two handles with UnityEngine.Object's overloaded ==, which also counts a
        /// destroyed object as equal to null. Neither side is cast to BelsadexModelMetadata, so any
        /// two UnityEngine.Object handles can be compared. The result is 1 for equal and 0
        /// otherwise.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexModelMetadata_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static unsafe byte BelsadexForUnity_BelsadexModelMetadata_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(global::System.IntPtr x, global::System.IntPtr y, global::System.IntPtr* reinteropException)
        {
            try
            {
                // The casts are what select Unity's operator; comparing the resolved objects as
                // System.Object would test only reference identity and ignore the destroyed-object
                // rule.
                return ((global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // Failure returns 0, which reads as "not equal" unless the exception slot is
                // checked.
                return 0;
            }
        }

        /// <summary>
        /// Mirror of the equality callback: returns 1 when the two objects differ under Unity's
        /// comparison rules.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexModelMetadata_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static unsafe byte BelsadexForUnity_BelsadexModelMetadata_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(global::System.IntPtr x, global::System.IntPtr y, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ((global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) != (global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // Here a failure returns 0, which native code would read as "equal" unless it
                // checks the exception slot first.
                return 0;
            }
        }

        /// <summary>
        /// Starts routine as a coroutine owned by this component. The routine handle must resolve
        /// to an IEnumerator or the cast throws. The Coroutine that StartCoroutine returns goes
        /// back wrapped in a new handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexModelMetadata_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType))]
        private static unsafe global::System.IntPtr BelsadexForUnity_BelsadexModelMetadata_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTw(global::System.IntPtr thiz, global::System.IntPtr routine, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexModelMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz)).StartCoroutine((global::System.Collections.IEnumerator)ObjectHandleUtility.GetObjectFromHandle(routine)));
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return global::System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// enabled crosses as a byte: 1 for true, 0 for false. The inner cast checks that the
        /// handle is a BelsadexModelMetadata; the outer cast to Behaviour only selects where the
        /// enabled member comes from.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexModelMetadata_Property_get_enabledType))]
        private static unsafe byte BelsadexForUnity_BelsadexModelMetadata_Property_get_enabled(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ((global::UnityEngine.Behaviour)(global::BelsadexForUnity.BelsadexModelMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled ? (byte)1 : (byte)0;
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // A failed read returns 0, the same value as "disabled".
                return 0;
            }
        }

        /// <summary>
        /// Hands back the GameObject this component is attached to, wrapped in a handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexModelMetadata_Property_get_gameObjectType))]
        private static unsafe global::System.IntPtr BelsadexForUnity_BelsadexModelMetadata_Property_get_gameObject(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Component)(global::BelsadexForUnity.BelsadexModelMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz)).gameObject);
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return global::System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// HideFlags is an enum, so it is returned by value and needs no handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexModelMetadata_Property_get_hideFlagsType))]
        private static unsafe global::UnityEngine.HideFlags BelsadexForUnity_BelsadexModelMetadata_Property_get_hideFlags(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ((global::UnityEngine.Object)(global::BelsadexForUnity.BelsadexModelMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // default(HideFlags) is the zero value, the same as HideFlags.None, so a failed
                // read looks like "no flags" unless the slot is checked.
                return default(global::UnityEngine.HideFlags);
            }
        }

        /// <summary>
        /// name is a managed string, so it goes back as a handle rather than as raw characters.
        /// Native code must resolve that handle to read the text.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexModelMetadata_Property_get_nameType))]
        private static unsafe global::System.IntPtr BelsadexForUnity_BelsadexModelMetadata_Property_get_name(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Object)(global::BelsadexForUnity.BelsadexModelMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz)).name);
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return global::System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returns the propertyTables array as a single handle to the array object.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexModelMetadata_Property_get_propertyTablesType))]
        private static unsafe global::System.IntPtr BelsadexForUnity_BelsadexModelMetadata_Property_get_propertyTables(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexModelMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz)).propertyTables);
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return global::System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returns the component's Transform as a handle; the Component cast is only an upcast,
        /// while the inner cast does the type check.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexModelMetadata_Property_get_transformType))]
        private static unsafe global::System.IntPtr BelsadexForUnity_BelsadexModelMetadata_Property_get_transform(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Component)(global::BelsadexForUnity.BelsadexModelMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz)).transform);
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return global::System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Converts the byte to bool before assigning it: 0 disables the component, and any other
        /// value, for example 2, enables it.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexModelMetadata_Property_set_enabledType))]
        private static unsafe void BelsadexForUnity_BelsadexModelMetadata_Property_set_enabled(global::System.IntPtr thiz, byte value, global::System.IntPtr* reinteropException)
        {
            try
            {
                ((global::UnityEngine.Behaviour)(global::BelsadexForUnity.BelsadexModelMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled = value != 0;
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// The HideFlags value is assigned exactly as received; C# does not check that an enum
        /// value matches a defined flag combination.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexModelMetadata_Property_set_hideFlagsType))]
        private static unsafe void BelsadexForUnity_BelsadexModelMetadata_Property_set_hideFlags(global::System.IntPtr thiz, global::UnityEngine.HideFlags value, global::System.IntPtr* reinteropException)
        {
            try
            {
                ((global::UnityEngine.Object)(global::BelsadexForUnity.BelsadexModelMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// The value handle must resolve to a string; any other type makes the cast throw, and the
        /// error is reported through the slot.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexModelMetadata_Property_set_nameType))]
        private static unsafe void BelsadexForUnity_BelsadexModelMetadata_Property_set_name(global::System.IntPtr thiz, global::System.IntPtr value, global::System.IntPtr* reinteropException)
        {
            try
            {
                ((global::UnityEngine.Object)(global::BelsadexForUnity.BelsadexModelMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Replaces the whole propertyTables reference with the array behind the handle. A handle
        /// to anything other than a BelsadexPropertyTable[] fails the cast.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexModelMetadata_Property_set_propertyTablesType))]
        private static unsafe void BelsadexForUnity_BelsadexModelMetadata_Property_set_propertyTables(global::System.IntPtr thiz, global::System.IntPtr value, global::System.IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexModelMetadata)ObjectHandleUtility.GetObjectFromHandle(thiz)).propertyTables = (global::BelsadexForUnity.BelsadexPropertyTable[])ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// thiz must resolve to a BelsadexObjectPool closed over Mesh, because the cast names that
        /// exact generic type. The result of Get is returned as a handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexObjectPoolCcRtyDsaO9gu7QeRMIJauw_CallGet_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe global::System.IntPtr BelsadexForUnity_BelsadexObjectPoolCcRtyDsaO9gu7QeRMIJauw_CallGet_1B2M2Y8AsgTpgAmY7PhCfg(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexObjectPool<global::UnityEngine.Mesh>)ObjectHandleUtility.GetObjectFromHandle(thiz)).Get());
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return global::System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Gives a Mesh back to the pool. The pool handle is resolved and cast before the element,
        /// so a bad pool handle is reported first. The element handle must resolve to a Mesh.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexObjectPoolCcRtyDsaO9gu7QeRMIJauw_CallRelease_BN9YLS5wYv1kZRcsGBjgEgType))]
        private static unsafe void BelsadexForUnity_BelsadexObjectPoolCcRtyDsaO9gu7QeRMIJauw_CallRelease_BN9YLS5wYv1kZRcsGBjgEg(global::System.IntPtr thiz, global::System.IntPtr element, global::System.IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexObjectPool<global::UnityEngine.Mesh>)ObjectHandleUtility.GetObjectFromHandle(thiz)).Release((global::UnityEngine.Mesh)ObjectHandleUtility.GetObjectFromHandle(element));
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Static property, so there is no thiz; the only argument is the exception slot.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexObjectPools_Property_get_MeshPoolType))]
        private static unsafe global::System.IntPtr BelsadexForUnity_BelsadexObjectPools_Property_get_MeshPool(global::System.IntPtr* reinteropException)
        {
            try
            {
                // Wraps the current value of the static MeshPool property in a handle each time
                // this callback is invoked.
                return ObjectHandleUtility.CreateHandle(global::BelsadexForUnity.BelsadexObjectPools.MeshPool);
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return global::System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Same as the BelsadexModelMetadata version, except that the inner cast requires thiz to
        /// be a BelsadexPointCloudRenderer.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPointCloudRenderer_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
        private static unsafe global::System.IntPtr BelsadexForUnity_BelsadexPointCloudRenderer_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Component)(global::BelsadexForUnity.BelsadexPointCloudRenderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetComponent<global::BelsadexForUnity.BelsadexPrimitiveFeatures>());
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return global::System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returns the renderer's Unity instance ID. A failure returns 0, so the exception slot has
        /// to be consulted.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPointCloudRenderer_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe global::System.Int32 BelsadexForUnity_BelsadexPointCloudRenderer_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ((global::UnityEngine.Object)(global::BelsadexForUnity.BelsadexPointCloudRenderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// This never casts to BelsadexPointCloudRenderer, so its behaviour is identical to the
        /// BelsadexModelMetadata equality callback: it compares any two UnityEngine.Object handles
        /// and returns 1 when they are equal.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPointCloudRenderer_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static unsafe byte BelsadexForUnity_BelsadexPointCloudRenderer_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(global::System.IntPtr x, global::System.IntPtr y, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ((global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Returns 1 when the two objects differ; a failure returns 0, which looks like "equal"
        /// without the exception slot.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPointCloudRenderer_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static unsafe byte BelsadexForUnity_BelsadexPointCloudRenderer_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(global::System.IntPtr x, global::System.IntPtr y, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ((global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) != (global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Runs the IEnumerator behind routine as a coroutine on this renderer and returns a handle
        /// to the Coroutine.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPointCloudRenderer_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType))]
        private static unsafe global::System.IntPtr BelsadexForUnity_BelsadexPointCloudRenderer_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTw(global::System.IntPtr thiz, global::System.IntPtr routine, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexPointCloudRenderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).StartCoroutine((global::System.Collections.IEnumerator)ObjectHandleUtility.GetObjectFromHandle(routine)));
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return global::System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Reports the renderer's enabled state as 1 or 0 after checking that thiz is a
        /// BelsadexPointCloudRenderer.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPointCloudRenderer_Property_get_enabledType))]
        private static unsafe byte BelsadexForUnity_BelsadexPointCloudRenderer_Property_get_enabled(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ((global::UnityEngine.Behaviour)(global::BelsadexForUnity.BelsadexPointCloudRenderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled ? (byte)1 : (byte)0;
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Returns a handle to the renderer's GameObject.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPointCloudRenderer_Property_get_gameObjectType))]
        private static unsafe global::System.IntPtr BelsadexForUnity_BelsadexPointCloudRenderer_Property_get_gameObject(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Component)(global::BelsadexForUnity.BelsadexPointCloudRenderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).gameObject);
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return global::System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returns the renderer's HideFlags by value; on failure it returns the zero value.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPointCloudRenderer_Property_get_hideFlagsType))]
        private static unsafe global::UnityEngine.HideFlags BelsadexForUnity_BelsadexPointCloudRenderer_Property_get_hideFlags(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ((global::UnityEngine.Object)(global::BelsadexForUnity.BelsadexPointCloudRenderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(global::UnityEngine.HideFlags);
            }
        }

        /// <summary>
        /// Returns the renderer's name as a string handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPointCloudRenderer_Property_get_nameType))]
        private static unsafe global::System.IntPtr BelsadexForUnity_BelsadexPointCloudRenderer_Property_get_name(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Object)(global::BelsadexForUnity.BelsadexPointCloudRenderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).name);
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return global::System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returns a handle to the renderer's Transform.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPointCloudRenderer_Property_get_transformType))]
        private static unsafe global::System.IntPtr BelsadexForUnity_BelsadexPointCloudRenderer_Property_get_transform(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Component)(global::BelsadexForUnity.BelsadexPointCloudRenderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).transform);
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return global::System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Enables the renderer for any non-zero byte and disables it only for 0.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPointCloudRenderer_Property_set_enabledType))]
        private static unsafe void BelsadexForUnity_BelsadexPointCloudRenderer_Property_set_enabled(global::System.IntPtr thiz, byte value, global::System.IntPtr* reinteropException)
        {
            try
            {
                ((global::UnityEngine.Behaviour)(global::BelsadexForUnity.BelsadexPointCloudRenderer)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled = value != 0;
            }
            catch (global::System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }
    }
}
