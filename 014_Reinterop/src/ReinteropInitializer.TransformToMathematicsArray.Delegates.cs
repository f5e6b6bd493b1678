/*
 * Declares the cdecl delegate signatures that let these Transform, Vector, NativeArray and
 * Unity.Mathematics array members be bound to or exposed as unmanaged function pointers. The
 * delegates are private nested types of ReinteropInitializer with no bodies, so they hold no state
 * and fix only parameter layout and calling convention. Across them, managed objects cross as nint
 * handles, struct results are written through a caller-supplied pointer instead of being returned,
 * and equality results cross as a byte. Most signatures end with an nint* slot named
 * reinteropException, placed after every other parameter.
 */
using System;
using System.Runtime.InteropServices;

namespace Reinterop
{
    internal partial class ReinteropInitializer
    {
        /// <summary>
        /// The Cdecl attribute makes the marshaler treat a function pointer made from or for this
        /// delegate as using the C calling convention, so both sides must agree on it. Here the
        /// Transform is passed as the handle thiz and the object result comes back as another nint
        /// handle, because a managed reference cannot cross a cdecl boundary.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Transform_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(nint thiz, nint* reinteropException);
        /// <summary>
        /// Primitive results such as this int are returned directly; only struct results use an
        /// output pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int UnityEngine_Transform_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(nint thiz, nint* reinteropException);
        /// <summary>
        /// Same shape as the GetInstanceID delegate above: handle in, int out, exception slot last.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int UnityEngine_Transform_CallGetSiblingIndex_1B2M2Y8AsgTpgAmY7PhCfgType(nint thiz, nint* reinteropException);
        /// <summary>
        /// worldPositionStays crosses as a one-byte value rather than bool, so its size on both
        /// sides is fixed at one byte instead of depending on bool marshaling rules. The parent
        /// Transform is passed as a handle like thiz.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Transform_CallSetParent_hgOrrPUZTaGMovRxlX__YuAType(nint thiz, nint parent, byte worldPositionStays, nint* reinteropException);
        /// <summary>
        /// Position and rotation are passed by pointer, not by value. The caller owns that memory,
        /// and it must stay valid for the length of the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Transform_CallSetPositionAndRotation_4iSLIQZf65unfXZMWTVccwType(nint thiz, UnityEngine.Vector3* position, UnityEngine.Quaternion* rotation, nint* reinteropException);
        /// <summary>
        /// Both operands are handles and neither is named thiz, since the operator is static. The
        /// result is a byte, not bool.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_Transform_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(nint x, nint y, nint* reinteropException);
        /// <summary>
        /// Mirrors op_Equality: same parameters and byte result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_Transform_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(nint x, nint y, nint* reinteropException);
        /// <summary>
        /// Reads an int property straight from the return value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int UnityEngine_Transform_Property_get_childCountType(nint thiz, nint* reinteropException);
        /// <summary>
        /// The return type is void because the Vector3 result is written to *pReturnValue. The
        /// caller must supply storage for one Vector3 before calling.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Transform_Property_get_forwardType(nint thiz, UnityEngine.Vector3* pReturnValue, nint* reinteropException);
        /// <summary>
        /// Returns the owning object as a handle rather than as a struct.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Transform_Property_get_gameObjectType(nint thiz, nint* reinteropException);
        /// <summary>
        /// An enum crosses by value as its underlying integer type, so no output pointer is needed.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate UnityEngine.HideFlags UnityEngine_Transform_Property_get_hideFlagsType(nint thiz, nint* reinteropException);
        /// <summary>
        /// Same output-pointer pattern as get_forward, with a Vector3.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Transform_Property_get_localPositionType(nint thiz, UnityEngine.Vector3* pReturnValue, nint* reinteropException);
        /// <summary>
        /// Quaternion results use the output pointer too; the caller reserves space for one
        /// Quaternion.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Transform_Property_get_localRotationType(nint thiz, UnityEngine.Quaternion* pReturnValue, nint* reinteropException);
        /// <summary>
        /// Vector3 output pointer, as with localPosition.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Transform_Property_get_localScaleType(nint thiz, UnityEngine.Vector3* pReturnValue, nint* reinteropException);
        /// <summary>
        /// The output buffer must hold a full Matrix4x4 of 16 floats, 64 bytes, so a smaller buffer
        /// would be overrun.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Transform_Property_get_localToWorldMatrixType(nint thiz, UnityEngine.Matrix4x4* pReturnValue, nint* reinteropException);
        /// <summary>
        /// The string result comes back as an nint handle, not as a char pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Transform_Property_get_nameType(nint thiz, nint* reinteropException);
        /// <summary>
        /// The parent comes back as a handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Transform_Property_get_parentType(nint thiz, nint* reinteropException);
        /// <summary>
        /// Same shape as get_localPosition.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Transform_Property_get_positionType(nint thiz, UnityEngine.Vector3* pReturnValue, nint* reinteropException);
        /// <summary>
        /// Returns the root Transform as a handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Transform_Property_get_rootType(nint thiz, nint* reinteropException);
        /// <summary>
        /// Quaternion written through pReturnValue.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Transform_Property_get_rotationType(nint thiz, UnityEngine.Quaternion* pReturnValue, nint* reinteropException);
        /// <summary>
        /// Returns a handle even though the input is itself a Transform handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Transform_Property_get_transformType(nint thiz, nint* reinteropException);
        /// <summary>
        /// Vector3 written through pReturnValue.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Transform_Property_get_upType(nint thiz, UnityEngine.Vector3* pReturnValue, nint* reinteropException);
        /// <summary>
        /// Same 64-byte output requirement as get_localToWorldMatrix.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Transform_Property_get_worldToLocalMatrixType(nint thiz, UnityEngine.Matrix4x4* pReturnValue, nint* reinteropException);
        /// <summary>
        /// Setters take struct values by pointer. The callee reads from caller memory, which only
        /// has to outlive the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Transform_Property_set_forwardType(nint thiz, UnityEngine.Vector3* value, nint* reinteropException);
        /// <summary>
        /// Unlike the struct setters, the enum value is passed by value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Transform_Property_set_hideFlagsType(nint thiz, UnityEngine.HideFlags value, nint* reinteropException);
        /// <summary>
        /// Vector3 value read through a pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Transform_Property_set_localPositionType(nint thiz, UnityEngine.Vector3* value, nint* reinteropException);
        /// <summary>
        /// Quaternion value read through a pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Transform_Property_set_localRotationType(nint thiz, UnityEngine.Quaternion* value, nint* reinteropException);
        /// <summary>
        /// Vector3 value read through a pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Transform_Property_set_localScaleType(nint thiz, UnityEngine.Vector3* value, nint* reinteropException);
        /// <summary>
        /// The new name is passed as an nint string handle, matching the handle returned by
        /// get_name.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Transform_Property_set_nameType(nint thiz, nint value, nint* reinteropException);
        /// <summary>
        /// The new parent is passed as an nint handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Transform_Property_set_parentType(nint thiz, nint value, nint* reinteropException);
        /// <summary>
        /// Vector3 value read through a pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Transform_Property_set_positionType(nint thiz, UnityEngine.Vector3* value, nint* reinteropException);
        /// <summary>
        /// Quaternion value read through a pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Transform_Property_set_rotationType(nint thiz, UnityEngine.Quaternion* value, nint* reinteropException);
        /// <summary>
        /// Vector3 value read through a pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Transform_Property_set_upType(nint thiz, UnityEngine.Vector3* value, nint* reinteropException);
        /// <summary>
        /// A parameterless struct constructor still takes an output pointer: the new Vector2 is
        /// written to *pReturnValue and not returned.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Vector2_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(UnityEngine.Vector2* pReturnValue, nint* reinteropException);
        /// <summary>
        /// Parameterless Vector3 constructor, using the same output-pointer pattern.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Vector3_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(UnityEngine.Vector3* pReturnValue, nint* reinteropException);
        /// <summary>
        /// The two Vector3 constructor delegates differ in their name suffix and in whether x, y
        /// and z are passed. The float components come first by value, followed by the output
        /// pointer and then the exception slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Vector3_Construct_LB__scTJntm1swre2IwXuIwType(float x, float y, float z, UnityEngine.Vector3* pReturnValue, nint* reinteropException);
        /// <summary>
        /// Static properties have no thiz parameter, so the output pointer is the first argument.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Vector3_Property_get_forwardType(UnityEngine.Vector3* pReturnValue, nint* reinteropException);
        /// <summary>
        /// Static Vector3 property, same layout as get_forward.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Vector3_Property_get_upType(UnityEngine.Vector3* pReturnValue, nint* reinteropException);
        /// <summary>
        /// Static Vector3 property, same layout as get_forward.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Vector3_Property_get_zeroType(UnityEngine.Vector3* pReturnValue, nint* reinteropException);
        /// <summary>
        /// Parameterless Vector4 constructor, writing through pReturnValue.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Vector4_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(UnityEngine.Vector4* pReturnValue, nint* reinteropException);
        /// <summary>
        /// Four float components by value, then the output and exception pointers.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Vector4_Construct_HRdOMAw1wcknBRlYiWJ61QType(float x, float y, float z, float w, UnityEngine.Vector4* pReturnValue, nint* reinteropException);
        /// <summary>
        /// Returns a raw void* to the array's buffer, while the NativeArray itself crosses as an
        /// nint handle. With Unity's NativeArrayUnsafeUtility, this pointer refers to the array's
        /// storage, so it is usable only while that array is alive and not disposed. The six
        /// delegates of this name differ only by suffix and share one signature.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void* Unity_Collections_LowLevel_Unsafe_NativeArrayUnsafeUtility_CallGetUnsafeBufferPointerWithoutChecks_ExoUtqZSMWnuKvejW2dcYwType(nint nativeArray, nint* reinteropException);
        /// <summary>
        /// Same signature as the other GetUnsafeBufferPointerWithoutChecks delegates.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void* Unity_Collections_LowLevel_Unsafe_NativeArrayUnsafeUtility_CallGetUnsafeBufferPointerWithoutChecks_Lv3zldnuDkcZt7Gk__iYidgType(nint nativeArray, nint* reinteropException);
        /// <summary>
        /// Same signature as the other GetUnsafeBufferPointerWithoutChecks delegates.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void* Unity_Collections_LowLevel_Unsafe_NativeArrayUnsafeUtility_CallGetUnsafeBufferPointerWithoutChecks_QIjAavb5O6M1Tim2Rs2ohQType(nint nativeArray, nint* reinteropException);
        /// <summary>
        /// Same signature as the other GetUnsafeBufferPointerWithoutChecks delegates.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void* Unity_Collections_LowLevel_Unsafe_NativeArrayUnsafeUtility_CallGetUnsafeBufferPointerWithoutChecks_VYRTjxyHQQFS6luUIZqMHQType(nint nativeArray, nint* reinteropException);
        /// <summary>
        /// Same signature as the other GetUnsafeBufferPointerWithoutChecks delegates.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void* Unity_Collections_LowLevel_Unsafe_NativeArrayUnsafeUtility_CallGetUnsafeBufferPointerWithoutChecks_dODsb2EbtCXW9Y67cYH1sgType(nint nativeArray, nint* reinteropException);
        /// <summary>
        /// Same signature as the other GetUnsafeBufferPointerWithoutChecks delegates.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void* Unity_Collections_LowLevel_Unsafe_NativeArrayUnsafeUtility_CallGetUnsafeBufferPointerWithoutChecks_iVtd6RQjrruzXGL_Bo80bwType(nint nativeArray, nint* reinteropException);
        /// <summary>
        /// NativeArray operators take left and right as handles and return a byte result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte Unity_Collections_NativeArrayCe46szGfJ6vmevqnTM9T9A_Callop_Equality_Mjak7jxj5GQBeCOOhOuHAwType(nint left, nint right, nint* reinteropException);
        /// <summary>
        /// Mirrors op_Equality for this NativeArray group.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte Unity_Collections_NativeArrayCe46szGfJ6vmevqnTM9T9A_Callop_Inequality_Mjak7jxj5GQBeCOOhOuHAwType(nint left, nint right, nint* reinteropException);
        /// <summary>
        /// Length comes back as an int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int Unity_Collections_NativeArrayCe46szGfJ6vmevqnTM9T9A_Property_get_LengthType(nint thiz, nint* reinteropException);
        /// <summary>
        /// Dispose takes only the handle and the exception slot and returns nothing. Pointers
        /// obtained from the buffer accessors above for this array are not usable after this call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void Unity_Collections_NativeArrayRqQQxZ2S70YCyvxB41wP5Q_CallDispose_1B2M2Y8AsgTpgAmY7PhCfgType(nint thiz, nint* reinteropException);
        /// <summary>
        /// Equality for this NativeArray group, both operands as handles.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte Unity_Collections_NativeArrayRqQQxZ2S70YCyvxB41wP5Q_Callop_Equality_upxAhiBTuli9tU8WNSSzEgType(nint left, nint right, nint* reinteropException);
        /// <summary>
        /// Inequality with the same shape.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte Unity_Collections_NativeArrayRqQQxZ2S70YCyvxB41wP5Q_Callop_Inequality_upxAhiBTuli9tU8WNSSzEgType(nint left, nint right, nint* reinteropException);
        /// <summary>
        /// The only argument is the exception slot; the new array is returned as a handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint Unity_Collections_NativeArrayRqQQxZ2S70YCyvxB41wP5Q_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(nint* reinteropException);
        /// <summary>
        /// length is an int and the Allocator and NativeArrayOptions enums cross by value. The new
        /// array is returned as a handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint Unity_Collections_NativeArrayRqQQxZ2S70YCyvxB41wP5Q_Construct_fyLz0cEPCtnsPNSt__omZwQType(int length, Unity.Collections.Allocator allocator, Unity.Collections.NativeArrayOptions options, nint* reinteropException);
        /// <summary>
        /// Length of this NativeArray group.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int Unity_Collections_NativeArrayRqQQxZ2S70YCyvxB41wP5Q_Property_get_LengthType(nint thiz, nint* reinteropException);
        /// <summary>
        /// Dispose for this NativeArray group.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void Unity_Collections_NativeArrayXDw9u3uBYHFd9hQrqwP7mA_CallDispose_1B2M2Y8AsgTpgAmY7PhCfgType(nint thiz, nint* reinteropException);
        /// <summary>
        /// Equality, byte result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte Unity_Collections_NativeArrayXDw9u3uBYHFd9hQrqwP7mA_Callop_Equality_vrdbfdWf_jNnpc3OykEL7AType(nint left, nint right, nint* reinteropException);
        /// <summary>
        /// Inequality, byte result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte Unity_Collections_NativeArrayXDw9u3uBYHFd9hQrqwP7mA_Callop_Inequality_vrdbfdWf_jNnpc3OykEL7AType(nint left, nint right, nint* reinteropException);
        /// <summary>
        /// Parameterless construction returning a handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint Unity_Collections_NativeArrayXDw9u3uBYHFd9hQrqwP7mA_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(nint* reinteropException);
        /// <summary>
        /// Sized construction with length, allocator and options.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint Unity_Collections_NativeArrayXDw9u3uBYHFd9hQrqwP7mA_Construct_fyLz0cEPCtnsPNSt__omZwQType(int length, Unity.Collections.Allocator allocator, Unity.Collections.NativeArrayOptions options, nint* reinteropException);
        /// <summary>
        /// Length as int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int Unity_Collections_NativeArrayXDw9u3uBYHFd9hQrqwP7mA_Property_get_LengthType(nint thiz, nint* reinteropException);
        /// <summary>
        /// This group declares only the two operators and Length here.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte Unity_Collections_NativeArrayYAIddHPxvLNUfgMxRDxChw_Callop_Equality_V583jKrqBJAPH29Lt9agWAType(nint left, nint right, nint* reinteropException);
        /// <summary>
        /// Inequality, byte result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte Unity_Collections_NativeArrayYAIddHPxvLNUfgMxRDxChw_Callop_Inequality_V583jKrqBJAPH29Lt9agWAType(nint left, nint right, nint* reinteropException);
        /// <summary>
        /// Length as int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int Unity_Collections_NativeArrayYAIddHPxvLNUfgMxRDxChw_Property_get_LengthType(nint thiz, nint* reinteropException);
        /// <summary>
        /// Dispose for this NativeArray group.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void Unity_Collections_NativeArraytbwVrS8ju1pEiVysliZsJA_CallDispose_1B2M2Y8AsgTpgAmY7PhCfgType(nint thiz, nint* reinteropException);
        /// <summary>
        /// Equality, byte result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte Unity_Collections_NativeArraytbwVrS8ju1pEiVysliZsJA_Callop_Equality_udAsXu_l5uh9odAsOsJXHQType(nint left, nint right, nint* reinteropException);
        /// <summary>
        /// Inequality, byte result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte Unity_Collections_NativeArraytbwVrS8ju1pEiVysliZsJA_Callop_Inequality_udAsXu_l5uh9odAsOsJXHQType(nint left, nint right, nint* reinteropException);
        /// <summary>
        /// Parameterless construction returning a handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint Unity_Collections_NativeArraytbwVrS8ju1pEiVysliZsJA_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(nint* reinteropException);
        /// <summary>
        /// Sized construction with length, allocator and options.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint Unity_Collections_NativeArraytbwVrS8ju1pEiVysliZsJA_Construct_fyLz0cEPCtnsPNSt__omZwQType(int length, Unity.Collections.Allocator allocator, Unity.Collections.NativeArrayOptions options, nint* reinteropException);
        /// <summary>
        /// This group has operators, sized construction and Length here, but no parameterless
        /// constructor.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte Unity_Collections_NativeArrayz79ECk55IqLfMIqXBYg_8w_Callop_Equality___ZFbUbDYmnqRGnwegIjKPwType(nint left, nint right, nint* reinteropException);
        /// <summary>
        /// Inequality, byte result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte Unity_Collections_NativeArrayz79ECk55IqLfMIqXBYg_8w_Callop_Inequality___ZFbUbDYmnqRGnwegIjKPwType(nint left, nint right, nint* reinteropException);
        /// <summary>
        /// Sized construction with length, allocator and options.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint Unity_Collections_NativeArrayz79ECk55IqLfMIqXBYg_8w_Construct_fyLz0cEPCtnsPNSt__omZwQType(int length, Unity.Collections.Allocator allocator, Unity.Collections.NativeArrayOptions options, nint* reinteropException);
        /// <summary>
        /// Length as int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int Unity_Collections_NativeArrayz79ECk55IqLfMIqXBYg_8w_Property_get_LengthType(nint thiz, nint* reinteropException);
        /// <summary>
        /// This delegate is not marked unsafe and has no exception slot, since none of its
        /// parameters is a pointer. It takes the element count as an int and returns the new array
        /// as a handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate nint Unity_Mathematics_Array1DSTiUXBiKKSiTQZYIbvTDw_Constructor_SizeType(int size);
        /// <summary>
        /// Reads the element at index into a caller-supplied float4x4. The output pointer comes
        /// after the index.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void Unity_Mathematics_Array1DSTiUXBiKKSiTQZYIbvTDw_Property_get_ItemType(nint thiz, int index, Unity.Mathematics.float4x4* pReturnValue, nint* reinteropException);
        /// <summary>
        /// Length of the float4x4 array.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int Unity_Mathematics_Array1DSTiUXBiKKSiTQZYIbvTDw_Property_get_LengthType(nint thiz, nint* reinteropException);
        /// <summary>
        /// The element is read from a pointer. Unlike get_Item, the signature has no exception
        /// slot, so only the handle, index and value cross.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void Unity_Mathematics_Array1DSTiUXBiKKSiTQZYIbvTDw_SetItemType(nint thiz, int index, Unity.Mathematics.float4x4* value);
        /// <summary>
        /// Size constructor for the float4 array, same shape as the float4x4 one.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate nint Unity_Mathematics_Array1H0HkUaeNuNUmWoh6gTg2rA_Constructor_SizeType(int size);
        /// <summary>
        /// Writes the float4 at index to *pReturnValue.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void Unity_Mathematics_Array1H0HkUaeNuNUmWoh6gTg2rA_Property_get_ItemType(nint thiz, int index, Unity.Mathematics.float4* pReturnValue, nint* reinteropException);
        /// <summary>
        /// Length of the float4 array.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int Unity_Mathematics_Array1H0HkUaeNuNUmWoh6gTg2rA_Property_get_LengthType(nint thiz, nint* reinteropException);
        /// <summary>
        /// Stores a float4 read through the value pointer; no exception slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void Unity_Mathematics_Array1H0HkUaeNuNUmWoh6gTg2rA_SetItemType(nint thiz, int index, Unity.Mathematics.float4* value);
        /// <summary>
        /// Size constructor for the float3x3 array.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate nint Unity_Mathematics_Array1XltxSmOcPdhUjATNq939mg_Constructor_SizeType(int size);
        /// <summary>
        /// Writes the float3x3 at index to *pReturnValue.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void Unity_Mathematics_Array1XltxSmOcPdhUjATNq939mg_Property_get_ItemType(nint thiz, int index, Unity.Mathematics.float3x3* pReturnValue, nint* reinteropException);
        /// <summary>
        /// Length of the float3x3 array.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int Unity_Mathematics_Array1XltxSmOcPdhUjATNq939mg_Property_get_LengthType(nint thiz, nint* reinteropException);
        /// <summary>
        /// Stores a float3x3 read through the value pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void Unity_Mathematics_Array1XltxSmOcPdhUjATNq939mg_SetItemType(nint thiz, int index, Unity.Mathematics.float3x3* value);
        /// <summary>
        /// Size constructor for the double3 array.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate nint Unity_Mathematics_Array1__iewCZVu2COs1iekIpNUwA_Constructor_SizeType(int size);
        /// <summary>
        /// Writes the double3 at index to *pReturnValue.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void Unity_Mathematics_Array1__iewCZVu2COs1iekIpNUwA_Property_get_ItemType(nint thiz, int index, Unity.Mathematics.double3* pReturnValue, nint* reinteropException);
        /// <summary>
        /// Length of the double3 array.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int Unity_Mathematics_Array1__iewCZVu2COs1iekIpNUwA_Property_get_LengthType(nint thiz, nint* reinteropException);
        /// <summary>
        /// Stores a double3 read through the value pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void Unity_Mathematics_Array1__iewCZVu2COs1iekIpNUwA_SetItemType(nint thiz, int index, Unity.Mathematics.double3* value);
        /// <summary>
        /// Size constructor for the float3 array.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate nint Unity_Mathematics_Array1iT2KNsypzckIkudAQqSLew_Constructor_SizeType(int size);
        /// <summary>
        /// Writes the float3 at index to *pReturnValue.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void Unity_Mathematics_Array1iT2KNsypzckIkudAQqSLew_Property_get_ItemType(nint thiz, int index, Unity.Mathematics.float3* pReturnValue, nint* reinteropException);
        /// <summary>
        /// Length of the float3 array.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int Unity_Mathematics_Array1iT2KNsypzckIkudAQqSLew_Property_get_LengthType(nint thiz, nint* reinteropException);
        /// <summary>
        /// Stores a float3 read through the value pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void Unity_Mathematics_Array1iT2KNsypzckIkudAQqSLew_SetItemType(nint thiz, int index, Unity.Mathematics.float3* value);
        /// <summary>
        /// Size constructor for the float2x2 array.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate nint Unity_Mathematics_Array1uPh7zHLl8ayLTAtRz_q1ow_Constructor_SizeType(int size);
        /// <summary>
        /// Writes the float2x2 at index to *pReturnValue.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void Unity_Mathematics_Array1uPh7zHLl8ayLTAtRz_q1ow_Property_get_ItemType(nint thiz, int index, Unity.Mathematics.float2x2* pReturnValue, nint* reinteropException);
        /// <summary>
        /// Length of the float2x2 array.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int Unity_Mathematics_Array1uPh7zHLl8ayLTAtRz_q1ow_Property_get_LengthType(nint thiz, nint* reinteropException);
        /// <summary>
        /// Stores a float2x2 read through the value pointer. Like every SetItem delegate here, it
        /// has no exception slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void Unity_Mathematics_Array1uPh7zHLl8ayLTAtRz_q1ow_SetItemType(nint thiz, int index, Unity.Mathematics.float2x2* value);
    }
}
