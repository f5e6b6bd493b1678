/*
 * Declares the native-callable delegate signatures that ReinteropInitializer uses to move calls
 * between managed and unmanaged code for a raster overlay property, a server object's fields and
 * properties, a metadata value type's constructors, and a metadata value's typed getters and
 * setters. Each delegate is a nested private type, so only code inside ReinteropInitializer,
 * across all its partial declarations, can name it. Managed objects and strings cross the boundary
 * as IntPtr handles, small scalars and enums pass by value, and structs pass through typed
 * pointers. Every signature ends with a pointer to an IntPtr slot named reinteropException, so a
 * failure can be reported through caller-owned memory rather than by letting an exception cross
 * the native boundary.
 */
using System;
using System.Runtime.InteropServices;
using BelsadexForUnity;
using Unity.Mathematics;
using UnityEngine;

namespace Reinterop {
    internal partial class ReinteropInitializer {
        /// <summary>
        /// Cdecl fixes the calling convention for both directions of the pointer: native code must
        /// call, or be called, with the caller cleaning up the stack. A mismatch here corrupts the
        /// stack instead of failing cleanly. The new cache size travels as a 64-bit long, so the
        /// native side must declare a matching int64_t parameter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_subTileCacheBytesType(IntPtr thiz, long value, IntPtr* reinteropException);

        /// <summary>
        /// Instance calls take the object as the IntPtr thiz handle. The int result comes back in
        /// the return register, so no output pointer is needed for it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexIonServer_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// Equality takes two handles, x and y, and no thiz, matching a static operator. The result
        /// is a byte rather than bool because the default marshaling of bool is a 4-byte value. A
        /// single byte keeps the width the same on both sides, with zero meaning false.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexIonServer_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);

        /// <summary>
        /// Inequality has the same shape as the equality delegate above. The two must stay separate
        /// types because each one is bound to a different target.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexIonServer_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);

        /// <summary>
        /// String-valued fields come back as IntPtr handles rather than marshaled strings. Turning
        /// a handle back into a string is left to whoever holds the handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexIonServer_Field_get_apiUrlType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// This is the same handle-returning getter shape as the other string fields, here for the
        /// token-id field.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexIonServer_Field_get_defaultIonAccessTokenIdType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// This getter has the same shape, here for the token field.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexIonServer_Field_get_defaultIonAccessTokenType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// This numeric field is returned directly as a 64-bit long, with no handle involved,
        /// unlike the string fields around it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate long BelsadexForUnity_BelsadexIonServer_Field_get_oauth2ApplicationIDType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// This is the same handle-returning getter shape, here for the field that holds a server
        /// URL.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexIonServer_Field_get_serverUrlThatIsLoadingApiUrlType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// This is the same handle-returning getter shape, here for the server URL field.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexIonServer_Field_get_serverUrlType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// The setters mirror the getters. The new string value arrives as an IntPtr handle after
        /// thiz, and the return type is void, so only reinteropException can signal a failure.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIonServer_Field_set_apiUrlType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);

        /// <summary>
        /// This setter uses the same handle-in, void-out shape.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIonServer_Field_set_defaultIonAccessTokenIdType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);

        /// <summary>
        /// This setter uses the same handle-in, void-out shape.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIonServer_Field_set_defaultIonAccessTokenType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);

        /// <summary>
        /// This setter takes the value as a long, to match the long returned by the corresponding
        /// getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIonServer_Field_set_oauth2ApplicationIDType(IntPtr thiz, long value, IntPtr* reinteropException);

        /// <summary>
        /// This setter uses the same handle-in, void-out shape.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIonServer_Field_set_serverUrlThatIsLoadingApiUrlType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);

        /// <summary>
        /// This setter uses the same handle-in, void-out shape.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIonServer_Field_set_serverUrlType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);

        /// <summary>
        /// This is the only delegate in the file without any object parameter; its sole argument is
        /// the reinteropException slot, matching a static property read that returns a handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexIonServer_Property_get_defaultServerType(IntPtr* reinteropException);

        /// <summary>
        /// HideFlags is a Unity enum and is passed by value. It marshals as its underlying integer
        /// type, so the native side must use an integer of that same width.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate HideFlags BelsadexForUnity_BelsadexIonServer_Property_get_hideFlagsType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// The name property is returned as a handle, like the string fields.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexIonServer_Property_get_nameType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// This is the setter counterpart to the hideFlags getter, with the same enum-by-value
        /// rule.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIonServer_Property_set_hideFlagsType(IntPtr thiz, HideFlags value, IntPtr* reinteropException);

        /// <summary>
        /// The name is set from an IntPtr handle, using the same shape as the string field setters.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIonServer_Property_set_nameType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);

        /// <summary>
        /// The constructor writes the new struct into caller-supplied memory through pReturnValue
        /// and returns void. The caller must provide valid storage for a BelsadexMetadataValueType
        /// before making the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexMetadataValueType_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(BelsadexMetadataValueType* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This constructor takes two enum values and an isArray flag, then writes the result
        /// through pReturnValue. isArray is a byte for the same width reason as the equality
        /// results, with zero meaning false.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexMetadataValueType_Construct_RFYaAjfQVfO4__8eI7fs9pwType(
            BelsadexMetadataType type,
            BelsadexMetadataComponentType componentType,
            byte isArray,
            BelsadexMetadataValueType* pReturnValue,
            IntPtr* reinteropException);

        /// <summary>
        /// The array getter hands back an IntPtr handle rather than a marshaled array, so the
        /// elements are reached through that handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexMetadataValue_CallGetArray_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// The scalar getters each take a defaultValue of the same type they return. Here both the
        /// default and the result are bytes standing in for booleans.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetBoolean_8644xplB2__fgXE67sxDhigType(IntPtr thiz, byte defaultValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same default-in, value-out getter shape, for byte.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetByte_bGdPWSKS_QzGTQdjd0YUfgType(IntPtr thiz, byte defaultValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for double; the default and the result use the same
        /// floating-point width.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate double BelsadexForUnity_BelsadexMetadataValue_CallGetDouble_N2mzpgM1De7RfBi9SEVd3gType(IntPtr thiz, double defaultValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for float.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate float BelsadexForUnity_BelsadexMetadataValue_CallGetFloat_vH9G7A1WLTqjf5CZMDNGIgType(IntPtr thiz, float defaultValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for short.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate short BelsadexForUnity_BelsadexMetadataValue_CallGetInt16_WvwSboUzc5ebxbHqu1PVQQType(IntPtr thiz, short defaultValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexMetadataValue_CallGetInt32_998gVIdn2_HYywxhSBOEWQType(IntPtr thiz, int defaultValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for long.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate long BelsadexForUnity_BelsadexMetadataValue_CallGetInt64_QUJbZD3LR0PMPHpOtGaL8AType(IntPtr thiz, long defaultValue, IntPtr* reinteropException);

        /// <summary>
        /// The GetObjectAs delegates take an inObject handle instead of thiz and return a byte. The
        /// converted value is written through the typed pReturnValue pointer. This variant points
        /// at a managed bool rather than a byte, so the pointee width follows the managed bool
        /// type.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBoolean_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, bool* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This has the same inObject, byte result and out-pointer shape, with a byte destination.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsByte_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, byte* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// Matrix and vector structs are written whole through the pointer. The native layout must
        /// match the managed struct field for field.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexIntMat2x2_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, BelsadexIntMat2x2* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This uses the same out-pointer shape for the 3x3 signed integer matrix struct.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexIntMat3x3_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, BelsadexIntMat3x3* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This uses the same out-pointer shape for the 4x4 signed integer matrix struct.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexIntMat4x4_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, BelsadexIntMat4x4* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This uses the same out-pointer shape for the 2-component signed integer vector.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexIntVec2_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, BelsadexIntVec2* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This uses the same out-pointer shape for the 3-component signed integer vector.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexIntVec3_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, BelsadexIntVec3* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This uses the same out-pointer shape for the 4-component signed integer vector.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexIntVec4_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, BelsadexIntVec4* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// The unsigned matrix and vector variants follow the same shape, with unsigned element
        /// structs.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexUintMat2x2_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, BelsadexUintMat2x2* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for the unsigned 3x3 matrix.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexUintMat3x3_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, BelsadexUintMat3x3* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for the unsigned 4x4 matrix.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexUintMat4x4_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, BelsadexUintMat4x4* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for the unsigned 2-component vector.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexUintVec2_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, BelsadexUintVec2* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for the unsigned 3-component vector.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexUintVec3_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, BelsadexUintVec3* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for the unsigned 4-component vector.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexUintVec4_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, BelsadexUintVec4* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// The Unity.Mathematics types, such as double2, are plain structs. Writing them through a
        /// pointer requires the native side to lay out the same number of consecutive doubles.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsDouble2_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, double2* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same out-pointer shape for double2x2. The native layout must follow the
        /// managed struct's own layout.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsDouble2x2_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, double2x2* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for double3.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsDouble3_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, double3* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for double3x3.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsDouble3x3_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, double3x3* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for double4.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsDouble4_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, double4* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for double4x4.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsDouble4x4_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, double4x4* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// Scalar targets use the same out-pointer shape as the structs, here a plain double.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsDouble_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, double* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same out-pointer shape for float2.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsFloat2_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, float2* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for float2x2.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsFloat2x2_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, float2x2* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for float3.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsFloat3_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, float3* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for float3x3.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsFloat3x3_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, float3x3* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for float4.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsFloat4_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, float4* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for float4x4.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsFloat4x4_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, float4x4* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for a plain float.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsFloat_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, float* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for short.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsInt16_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, short* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsInt32_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, int* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for long.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsInt64_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, long* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for sbyte.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsSByte_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, sbyte* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// The string conversion differs from the other GetObjectAs delegates. It has no
        /// pReturnValue and no byte result, and returns the string directly as an IntPtr handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsString_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, IntPtr* reinteropException);

        /// <summary>
        /// This is the same out-pointer shape for ushort.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsUInt16_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, ushort* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same out-pointer shape for uint.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsUInt32_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, uint* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same out-pointer shape for ulong.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsUInt64_AtRYgGwV_m_laH7E6OJuzQType(IntPtr inObject, ulong* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This returns to the default-in, value-out getter shape, for sbyte.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate sbyte BelsadexForUnity_BelsadexMetadataValue_CallGetSByte_u__Z7K16N77kyh7TEGfcD6wType(IntPtr thiz, sbyte defaultValue, IntPtr* reinteropException);

        /// <summary>
        /// Both the string default and the string result are IntPtr handles, so nothing about the
        /// string is marshaled here.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexMetadataValue_CallGetString_lQJ2w4ouvMx3GLqlEgEyGgType(IntPtr thiz, IntPtr defaultValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same default-in, value-out getter shape, for ushort.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate ushort BelsadexForUnity_BelsadexMetadataValue_CallGetUInt16_BrHiKvcj_xRGpq___J3u__uQType(IntPtr thiz, ushort defaultValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for uint.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate uint BelsadexForUnity_BelsadexMetadataValue_CallGetUInt32_vwiv7sse1kaHlVcmj3cmhAType(IntPtr thiz, uint defaultValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the same shape for ulong.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate ulong BelsadexForUnity_BelsadexMetadataValue_CallGetUInt64_IoU0bf6YAddSM0L1le5WZwType(IntPtr thiz, ulong defaultValue, IntPtr* reinteropException);

        /// <summary>
        /// The SetObjectValue delegates all take thiz, but each has its own input type and its own
        /// name. Struct inputs are passed by pointer, so the caller must keep that memory valid for
        /// the whole call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_0MPHAdrwN6Tw6ckL78VuSwType(IntPtr thiz, BelsadexIntVec3* input, IntPtr* reinteropException);

        /// <summary>
        /// This setter takes a pointer to a 2-component signed integer vector.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_1WBg__LUjCHSaTnVxWpW9hgType(IntPtr thiz, BelsadexIntVec2* input, IntPtr* reinteropException);

        /// <summary>
        /// This setter takes a pointer to a double3.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_1dZuiOwXjOp7XXu7VmYFKgType(IntPtr thiz, double3* input, IntPtr* reinteropException);

        /// <summary>
        /// Scalar inputs such as this double are passed by value, not by pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_2x5EigY7rzmfbErsKTGuwAType(IntPtr thiz, double input, IntPtr* reinteropException);

        /// <summary>
        /// This setter takes a pointer to a double3x3.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_3NklrXK7mSsrFiAUMUIpHwType(IntPtr thiz, double3x3* input, IntPtr* reinteropException);

        /// <summary>
        /// This setter takes a pointer to an unsigned 2-component vector.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_6IVxYw6_3__T__eM__j5WVcGAType(IntPtr thiz, BelsadexUintVec2* input, IntPtr* reinteropException);

        /// <summary>
        /// This setter takes a pointer to a float3.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_9Xqzdq684P0z1H__FquaaBAType(IntPtr thiz, float3* input, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_AOHrSvkQjQG6kWS8yHSsZgType(IntPtr thiz, byte input, IntPtr* reinteropException);

        /// <summary>
        /// This setter takes a pointer to an unsigned 3-component vector.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_AZB45d2Wd0Dhi64vRZNcpQType(IntPtr thiz, BelsadexUintVec3* input, IntPtr* reinteropException);

        /// <summary>
        /// This setter takes a pointer to an unsigned 4-component vector.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_CxH9s__3LeVVRneWxCIMJeQType(IntPtr thiz, BelsadexUintVec4* input, IntPtr* reinteropException);

        /// <summary>
        /// This setter takes a long by value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_FD9BTdwh6Rq_Uqnx3WcYzwType(IntPtr thiz, long input, IntPtr* reinteropException);

        /// <summary>
        /// This setter takes a short by value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_GOjK0KanRT1fe9j2Ayd54AType(IntPtr thiz, short input, IntPtr* reinteropException);

        /// <summary>
        /// This setter takes a ushort by value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_J5rOnxox49GXbyekWYJkRgType(IntPtr thiz, ushort input, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_K2SuSn7V3nS18YMZRRK2LwType(IntPtr thiz, byte input, IntPtr* reinteropException);

        /// <summary>
        /// This setter takes a pointer to a signed 2x2 integer matrix.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_KdIbPno6dUQIzkDlllX7cQType(IntPtr thiz, BelsadexIntMat2x2* input, IntPtr* reinteropException);

        /// <summary>
        /// This setter takes a pointer to a signed 3x3 integer matrix.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_LfJM7X33EQGf4jiLbGxqWwType(IntPtr thiz, BelsadexIntMat3x3* input, IntPtr* reinteropException);

        /// <summary>
        /// This setter takes a pointer to an unsigned 4x4 matrix. The native side must read the
        /// whole struct at the managed layout before it returns.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_OHiI21kQ_keDg54_OLHJFAType(IntPtr thiz, BelsadexUintMat4x4* input, IntPtr* reinteropException);
    }
}
