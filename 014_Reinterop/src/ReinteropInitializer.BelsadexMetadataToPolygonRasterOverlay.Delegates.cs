/*
 * Declares the delegate signatures used to cross between native code and a range of managed
 * Belsadex for Unity types, one delegate type per member: property getters and setters, method
 * calls, equality operators and a constructor. Every delegate marshals as a Cdecl function pointer
 * and uses only blittable parameters. Object references cross as nint handles, booleans as byte,
 * fixed-size vector and matrix structs as pointers, and plain numbers and enums by value. All but
 * two end with an nint* slot named for an exception, so a failure can be reported through that
 * slot instead of a return value. Instance members take the target handle first as thiz; static
 * members and the constructor do not.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using AOT;
namespace Reinterop {
  internal partial class ReinteropInitializer {

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_OekvF3gFc1nGTHuKfXsZ3gType(nint thiz, nint input, nint* reinteropException);

    /// <summary>
    /// Fixed-size struct inputs such as BelsadexIntVec4 come across as pointers into native memory,
    /// so the struct layout has to match the native definition field for field.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_SJOlUbxBoNfhxbRZHSyjCAType(nint thiz, BelsadexForUnity.BelsadexIntVec4* input, nint* reinteropException);

    /// <summary>
    /// A Unity.Mathematics float4 is four consecutive floats, 4 × 4 = 16 bytes. The native caller
    /// passes the address of such a block, and it must stay valid for the length of the call.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_VPZKsFl98vDFige9cNHc9gType(nint thiz, Unity.Mathematics.float4* input, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_WfkO9L_m4izzalpvtro06AType(nint thiz, BelsadexForUnity.BelsadexUintMat3x3* input, nint* reinteropException);

    /// <summary>
    /// float4x4 is stored as four float4 columns, 4 × 16 = 64 bytes. The pointee must use that
    /// column order, or rows and columns come out transposed.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_YhLOr6l38fDvTI1UYnZdTgType(nint thiz, Unity.Mathematics.float4x4* input, nint* reinteropException);

    /// <summary>
    /// double2 is two doubles, 2 × 8 = 16 bytes, read through the pointer.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue___WBWu0KVcnlBoRHTz18iQgType(nint thiz, Unity.Mathematics.double2* input, nint* reinteropException);

    /// <summary>
    /// Small primitives are passed by value with no pointer. sbyte is signed 8-bit, range -128 to
    /// 127, so the native side must pass a signed byte and not a wider integer.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue___hk7qZfa8rr3GOj5LB___2wType(nint thiz, sbyte input, nint* reinteropException);

    /// <summary>
    /// float3x3 is three float3 columns of 12 bytes each, 36 bytes in all, with no padding. A
    /// native layout that pads each column to 16 bytes would read the wrong elements.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue__dwRw4SrC5dQwg9WXOVCWAType(nint thiz, Unity.Mathematics.float3x3* input, nint* reinteropException);

    /// <summary>
    /// double4x4 is sixteen doubles, 16 × 8 = 128 bytes, in column order.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_cbZNG6837P_AD_Fyz7orDgType(nint thiz, Unity.Mathematics.double4x4* input, nint* reinteropException);

    /// <summary>
    /// uint keeps the full unsigned 32-bit range. For example, 3000000000 passes through intact,
    /// where an int parameter would read it as negative.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_dwf4e0_X4__X16sg27oT_HAType(nint thiz, uint input, nint* reinteropException);

    /// <summary>
    /// Same size as the uint overload, so calling the wrong one still marshals but reinterprets the
    /// bits: an int -1 read as uint becomes 4294967295.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_hQOJfT5zVEav_dYgl__2qDAType(nint thiz, int input, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_jpn00ft20c7Tvsbl6__LFPgType(nint thiz, BelsadexForUnity.BelsadexUintMat2x2* input, nint* reinteropException);

    /// <summary>
    /// double4 is four doubles, 32 bytes.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_lWaGb__IpQLOSjzXG2ChwiQType(nint thiz, Unity.Mathematics.double4* input, nint* reinteropException);

    /// <summary>
    /// float2x2 is two float2 columns, 2 × 8 = 16 bytes.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_p6Nq4_g8K2hv1dGlLZFq4AType(nint thiz, Unity.Mathematics.float2x2* input, nint* reinteropException);

    /// <summary>
    /// ulong passes the full unsigned 64-bit range by value, up to 18446744073709551615, with no
    /// truncation.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_qWiVKY8F7ND55zOj2iwazgType(nint thiz, ulong input, nint* reinteropException);

    /// <summary>
    /// float2 is only 8 bytes but still goes by pointer, like the other vector types, so the native
    /// side must pass an address rather than the value.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_rf6L9ndiTJQiNeSLGMcN3gType(nint thiz, Unity.Mathematics.float2* input, nint* reinteropException);

    /// <summary>
    /// double2x2 is two double2 columns, 2 × 16 = 32 bytes.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_t4X__QJT6bJG22Rlb0EUSGgType(nint thiz, Unity.Mathematics.double2x2* input, nint* reinteropException);

    /// <summary>
    /// Passed as a 32-bit float, so a native caller passing a double would put a value of the wrong
    /// size on the call.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_t__W_mBs2JX7Isb90n6lv8AType(nint thiz, float input, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_tgJ__I0QxIjujzxx4laL3bAType(nint thiz, BelsadexForUnity.BelsadexIntMat4x4* input, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_wnAsp0qKwHuRGJ3ZIPvzeAType(nint thiz, nint input, nint* reinteropException);

    /// <summary>
    /// There is no thiz because no instance exists yet. The nint return is the handle to the new
    /// object, and the exception slot is the only parameter.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexMetadataValue_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexMetadataValue_Property_get_objectValueType(nint thiz, nint* reinteropException);

    /// <summary>
    /// Unlike the other getters, the result is written through pReturnValue instead of being
    /// returned. The caller must supply writable storage for one BelsadexMetadataValueType.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_Property_get_valueTypeType(nint thiz, BelsadexForUnity.BelsadexMetadataValueType* pReturnValue, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_Property_set_objectValueType(nint thiz, nint value, nint* reinteropException);

    /// <summary>
    /// The signature has no type argument, so which component is fetched cannot be chosen per call
    /// at this boundary. It is fixed by the delegate the pointer was made from.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexMetadata_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(nint thiz, nint* reinteropException);

    /// <summary>
    /// Takes a transform handle and a signed 32-bit triangle index, and returns the result as a
    /// handle.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexMetadata_CallGetFeatures_5FygR9Vikuo7JxfnCBErUQType(nint thiz, nint transform, int triangleIndex, nint* reinteropException);

    /// <summary>
    /// The instance ID comes back directly as a 32-bit int.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate int BelsadexForUnity_BelsadexMetadata_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(nint thiz, nint* reinteropException);

    /// <summary>
    /// The routine goes in as a handle and the started coroutine comes back as a handle.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexMetadata_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType(nint thiz, nint routine, nint* reinteropException);

    /// <summary>
    /// A static operator, so it takes the two operands x and y and no thiz. The result is a byte
    /// because a bool return in an unmanaged delegate defaults to a 4-byte Win32 BOOL. A byte fixes
    /// the size at one, and the native side must read exactly one byte.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate byte BelsadexForUnity_BelsadexMetadata_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(nint x, nint y, nint* reinteropException);

    /// <summary>
    /// Inequality has its own delegate, so native code calls it directly rather than negating the
    /// equality result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate byte BelsadexForUnity_BelsadexMetadata_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(nint x, nint y, nint* reinteropException);

    /// <summary>
    /// One of only two delegates with neither unsafe nor an exception slot. The handle is the only
    /// input and the result is the only output, so a failure has no slot to be reported through.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate nint BelsadexForUnity_BelsadexMetadata_Property_get_NativeImplementationType(nint thiz);

    /// <summary>
    /// The bool property crosses as a byte, for the same fixed-size reason as the operators.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate byte BelsadexForUnity_BelsadexMetadata_Property_get_enabledType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexMetadata_Property_get_gameObjectType(nint thiz, nint* reinteropException);

    /// <summary>
    /// HideFlags is an enum, so it marshals by value as its underlying integer type and needs no
    /// pointer.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate UnityEngine.HideFlags BelsadexForUnity_BelsadexMetadata_Property_get_hideFlagsType(nint thiz, nint* reinteropException);

    /// <summary>
    /// The name crosses as an nint handle rather than a marshalled string, so the marshaller does
    /// no string conversion in either direction.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexMetadata_Property_get_nameType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexMetadata_Property_get_transformType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexMetadata_Property_set_enabledType(nint thiz, byte value, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexMetadata_Property_set_hideFlagsType(nint thiz, UnityEngine.HideFlags value, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexMetadata_Property_set_nameType(nint thiz, nint value, nint* reinteropException);

    /// <summary>
    /// BelsadexModelMetadata gets its own full set of delegate types even where the signatures
    /// match BelsadexMetadata's. Each member is bound through a type named for its own class.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexModelMetadata_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate int BelsadexForUnity_BelsadexModelMetadata_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexModelMetadata_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType(nint thiz, nint routine, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate byte BelsadexForUnity_BelsadexModelMetadata_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(nint x, nint y, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate byte BelsadexForUnity_BelsadexModelMetadata_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(nint x, nint y, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate byte BelsadexForUnity_BelsadexModelMetadata_Property_get_enabledType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexModelMetadata_Property_get_gameObjectType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate UnityEngine.HideFlags BelsadexForUnity_BelsadexModelMetadata_Property_get_hideFlagsType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexModelMetadata_Property_get_nameType(nint thiz, nint* reinteropException);

    /// <summary>
    /// The property tables collection crosses as a single handle, not as an array of elements.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexModelMetadata_Property_get_propertyTablesType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexModelMetadata_Property_get_transformType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexModelMetadata_Property_set_enabledType(nint thiz, byte value, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexModelMetadata_Property_set_hideFlagsType(nint thiz, UnityEngine.HideFlags value, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexModelMetadata_Property_set_nameType(nint thiz, nint value, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexModelMetadata_Property_set_propertyTablesType(nint thiz, nint value, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexObjectPoolCcRtyDsaO9gu7QeRMIJauw_CallGet_1B2M2Y8AsgTpgAmY7PhCfgType(nint thiz, nint* reinteropException);

    /// <summary>
    /// Returns nothing. The element handle and the pool handle are the only inputs besides the
    /// exception slot.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexObjectPoolCcRtyDsaO9gu7QeRMIJauw_CallRelease_BN9YLS5wYv1kZRcsGBjgEgType(nint thiz, nint element, nint* reinteropException);

    /// <summary>
    /// Static property, so there is no thiz. The pool itself comes back as a handle that later Get
    /// and Release calls take as thiz.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexObjectPools_Property_get_MeshPoolType(nint* reinteropException);

    /// <summary>
    /// BelsadexPointCloudRenderer repeats the same component member shapes as the metadata types,
    /// under names specific to this class.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexPointCloudRenderer_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate int BelsadexForUnity_BelsadexPointCloudRenderer_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexPointCloudRenderer_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType(nint thiz, nint routine, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate byte BelsadexForUnity_BelsadexPointCloudRenderer_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(nint x, nint y, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate byte BelsadexForUnity_BelsadexPointCloudRenderer_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(nint x, nint y, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate byte BelsadexForUnity_BelsadexPointCloudRenderer_Property_get_enabledType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexPointCloudRenderer_Property_get_gameObjectType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate UnityEngine.HideFlags BelsadexForUnity_BelsadexPointCloudRenderer_Property_get_hideFlagsType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexPointCloudRenderer_Property_get_nameType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexPointCloudRenderer_Property_get_transformType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexPointCloudRenderer_Property_set_enabledType(nint thiz, byte value, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexPointCloudRenderer_Property_set_hideFlagsType(nint thiz, UnityEngine.HideFlags value, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexPointCloudRenderer_Property_set_nameType(nint thiz, nint value, nint* reinteropException);

    /// <summary>
    /// The tile info struct is passed by pointer, so its managed and native layouts must agree
    /// field for field, as the pointee is read in place.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexPointCloudRenderer_Property_set_tileInfoType(nint thiz, BelsadexForUnity.Belsadex3DTileInfo* value, nint* reinteropException);

    /// <summary>
    /// Takes only the target handle and the exception slot, and returns nothing, so any result is
    /// observable only through later property reads.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexPolygonRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfgType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexPolygonRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate int BelsadexForUnity_BelsadexPolygonRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexPolygonRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfgType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexPolygonRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType(nint thiz, nint routine, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate byte BelsadexForUnity_BelsadexPolygonRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(nint x, nint y, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate byte BelsadexForUnity_BelsadexPolygonRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(nint x, nint y, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate nint BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_NativeImplementationType(nint thiz);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate byte BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_enabledType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate byte BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_excludeSelectedTilesType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_gameObjectType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate UnityEngine.HideFlags BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_hideFlagsType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate byte BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_invertSelectionType(nint thiz, nint* reinteropException);

    /// <summary>
    /// The material key crosses as a handle, so no string or struct data is copied by the
    /// marshaller.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_materialKeyType(nint thiz, nint* reinteropException);

    /// <summary>
    /// Returned as a 32-bit float, so the native side must read a float return and not a double.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate float BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_maximumScreenSpaceErrorType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate int BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_maximumSimultaneousTileLoadsType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate int BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_maximumTextureSizeType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_nameType(nint thiz, nint* reinteropException);

    /// <summary>
    /// The polygons collection comes back as one handle.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_polygonsType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate byte BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_showCreditsOnScreenType(nint thiz, nint* reinteropException);

    /// <summary>
    /// A 64-bit long, so cache sizes above 2 GiB fit. For example, 3 GiB is 3221225472, which is
    /// beyond int's maximum of 2147483647.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate long BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_subTileCacheBytesType(nint thiz, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate nint BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_transformType(nint thiz, nint* reinteropException);

    /// <summary>
    /// Setters take the value after thiz and before the exception slot, matching the getters'
    /// types: byte for bools, float, int or a handle.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_enabledType(nint thiz, byte value, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_excludeSelectedTilesType(nint thiz, byte value, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_hideFlagsType(nint thiz, UnityEngine.HideFlags value, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_invertSelectionType(nint thiz, byte value, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_materialKeyType(nint thiz, nint value, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_maximumScreenSpaceErrorType(nint thiz, float value, nint* reinteropException);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_maximumSimultaneousTileLoadsType(nint thiz, int value, nint* reinteropException);
  }
}
