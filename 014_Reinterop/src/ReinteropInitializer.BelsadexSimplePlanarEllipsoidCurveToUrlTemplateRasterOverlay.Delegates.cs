/*
 * Declares the Cdecl delegate types that give managed signatures to function pointers for calls
 * into the BelsadexForUnity types: a simple planar ellipsoid curve, a tile excluder, two raster
 * overlays, and the unsigned integer vector and matrix structs. Every signature except the three
 * NativeImplementation getters ends with an IntPtr* named reinteropException, a caller-owned slot
 * the callee can write into. Across all of them, managed objects cross as IntPtr handles, booleans
 * as byte, and struct arguments and results by pointer. The declarations hold no state and impose
 * no call order.
 */
using UnityEngine;
using System.Runtime.InteropServices;

using BelsadexForUnity;
using System;

namespace Reinterop
{
    internal partial class ReinteropInitializer
    {
        /// <summary>
        /// The two ECEF points cross as double3* rather than by value, so the callee reads them
        /// from caller memory. The caller must keep that memory fixed, for example on the stack or
        /// pinned, until the call returns. The ellipsoid and the result both cross as IntPtr
        /// handles, not as structs.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexSimplePlanarEllipsoidCurve_CallFromCenteredFixedCoordinates_Xlu0WX31sapbYyKKJDYoawType(IntPtr ellipsoid, Unity.Mathematics.double3* sourceEcef, Unity.Mathematics.double3* destinationEcef, IntPtr* reinteropException);

        /// <summary>
        /// Unlike the other delegates, this getter takes only the instance handle and has no
        /// reinteropException slot. A failure inside it therefore has no channel back through this
        /// signature. The three NativeImplementation getters in this file share this shape.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr BelsadexForUnity_BelsadexSimplePlanarEllipsoidCurve_Property_get_NativeImplementationType(IntPtr thiz);

        /// <summary>
        /// The tileset crosses as a handle next to thiz. CallRemoveFromTileset below has the same
        /// parameter list and the same hashed suffix. So the suffix alone does not tell the two
        /// apart; the method part of the name does.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexTileExcluder_CallAddToTileset_SrfNoP9IJM__ZwyysR9yJTQType(IntPtr thiz, IntPtr tileset, IntPtr* reinteropException);

        /// <summary>
        /// The signature carries no type argument, so each GetComponent delegate stands for one
        /// fixed form of the call. The same suffix recurs on the GetComponent delegates of both
        /// raster overlays.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexTileExcluder_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// The instance ID is a primitive, so it comes back as a plain int return value. Struct
        /// results in this file use a pReturnValue pointer instead.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexTileExcluder_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// This mirrors CallAddToTileset above: the same handles in the same order, with no return
        /// value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexTileExcluder_CallRemoveFromTileset_SrfNoP9IJM__ZwyysR9yJTQType(IntPtr thiz, IntPtr tileset, IntPtr* reinteropException);

        /// <summary>
        /// The result is a byte rather than bool because the default marshalling of bool in
        /// delegates is the four-byte Win32 BOOL. A byte keeps the width fixed at one byte, where 0
        /// means false.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexTileExcluder_CallShouldExclude_UETWPhv0ANQLUqKbOQlZcwType(IntPtr thiz, IntPtr tile, IntPtr* reinteropException);

        /// <summary>
        /// The routine argument and the returned value both cross as IntPtr handles. No managed
        /// object reference appears directly in the signature.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexTileExcluder_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType(IntPtr thiz, IntPtr routine, IntPtr* reinteropException);

        /// <summary>
        /// There is no thiz parameter, because the operator is static and compares the two handles
        /// x and y. The Equality and Inequality delegates share one suffix, since their parameter
        /// lists are identical.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexTileExcluder_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexTileExcluder_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);

        /// <summary>
        /// The enabled flag uses the same byte-for-bool convention as ShouldExclude.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexTileExcluder_Property_get_enabledType(IntPtr thiz, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexTileExcluder_Property_get_gameObjectType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// HideFlags is passed and returned as the Unity enum itself, so its underlying integer
        /// width must match on both sides of the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate UnityEngine.HideFlags BelsadexForUnity_BelsadexTileExcluder_Property_get_hideFlagsType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// The name comes back as an IntPtr handle, not as a marshalled char pointer. No string
        /// conversion is implied by the delegate itself.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexTileExcluder_Property_get_nameType(IntPtr thiz, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexTileExcluder_Property_get_transformType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// The setter takes the new value as a byte, 0 for false, matching the getter's encoding so
        /// a read-back round-trips.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexTileExcluder_Property_set_enabledType(IntPtr thiz, byte value, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexTileExcluder_Property_set_hideFlagsType(IntPtr thiz, UnityEngine.HideFlags value, IntPtr* reinteropException);

        /// <summary>
        /// The new name crosses as a handle, like the getter's result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexTileExcluder_Property_set_nameType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);

        /// <summary>
        /// Unlike the excluder's version, this AddToTileset takes no tileset argument. Its suffix
        /// therefore matches the other delegates that take only thiz, such as CallGetInstanceID.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(IntPtr thiz, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType(IntPtr thiz, IntPtr routine, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);

        /// <summary>
        /// This has the same no-exception-slot shape as the ellipsoid curve's NativeImplementation
        /// getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_NativeImplementationType(IntPtr thiz);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_enabledType(IntPtr thiz, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_gameObjectType(IntPtr thiz, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate UnityEngine.HideFlags BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_hideFlagsType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// The material key crosses as a handle, the same way name and url do.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_materialKeyType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// maximumLevel, minimumLevel and maximumTextureSize all cross as 32-bit int. The int type
        /// places no range on them.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_maximumLevelType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// The screen-space error is a 32-bit float, passed back by value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate float BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_maximumScreenSpaceErrorType(IntPtr thiz, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_maximumSimultaneousTileLoadsType(IntPtr thiz, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_maximumTextureSizeType(IntPtr thiz, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_minimumLevelType(IntPtr thiz, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_nameType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// showCreditsOnScreen follows the byte-for-bool convention.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_showCreditsOnScreenType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// specifyZoomLevels is a byte flag that sits alongside the int minimum and maximum level
        /// accessors.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_specifyZoomLevelsType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// The cache size is a 64-bit long. Values above int.MaxValue (2147483647 bytes, just under
        /// 2 GiB) therefore fit without truncation.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate long BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_subTileCacheBytesType(IntPtr thiz, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_transformType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// The url comes back as a handle; its contents are not visible in this signature.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_urlType(IntPtr thiz, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_enabledType(IntPtr thiz, byte value, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_hideFlagsType(IntPtr thiz, UnityEngine.HideFlags value, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_materialKeyType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_maximumLevelType(IntPtr thiz, int value, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_maximumScreenSpaceErrorType(IntPtr thiz, float value, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_maximumSimultaneousTileLoadsType(IntPtr thiz, int value, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_maximumTextureSizeType(IntPtr thiz, int value, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_minimumLevelType(IntPtr thiz, int value, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_nameType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_showCreditsOnScreenType(IntPtr thiz, byte value, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_specifyZoomLevelsType(IntPtr thiz, byte value, IntPtr* reinteropException);

        /// <summary>
        /// The setter takes the same 64-bit width as the getter, so a value such as 3000000000
        /// survives the round trip.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_subTileCacheBytesType(IntPtr thiz, long value, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_urlType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);

        /// <summary>
        /// Struct results are written through pReturnValue rather than returned by value. This
        /// keeps the layout and calling convention for struct returns out of the picture. The
        /// argument vectors also cross by pointer, so BelsadexUintVec2 and BelsadexUintMat2x2 must
        /// have the same memory layout on both sides.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexUintMat2x2_Construct__GL6rL0hCqqkoxAtnbIobQType(BelsadexUintVec2* v0, BelsadexUintVec2* v1, BelsadexUintMat2x2* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// The matrix itself crosses as a pointer rather than as a handle, because it is a struct.
        /// The selected vector is written to pReturnValue. The index is a plain int, so the
        /// signature sets no bound on it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexUintMat2x2_Property_get_ItemType(BelsadexUintMat2x2* thiz, int index, BelsadexUintVec2* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// There is one BelsadexUintVec3 pointer per vector argument, three here. The built matrix
        /// is written through pReturnValue.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexUintMat3x3_Construct_Y4SfatHSU__2N_SCzuuF_FgType(BelsadexUintVec3* v0, BelsadexUintVec3* v1, BelsadexUintVec3* v2, BelsadexUintMat3x3* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This has the same shape as the 2x2 indexer, but writes a BelsadexUintVec3.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexUintMat3x3_Property_get_ItemType(BelsadexUintMat3x3* thiz, int index, BelsadexUintVec3* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the four-vector form of the matrix constructors. Every vector and the result
        /// must share their memory layout across the boundary.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexUintMat4x4_Construct_UoXJ1ZrrVKjTtIO7sqwAHQType(BelsadexUintVec4* v0, BelsadexUintVec4* v1, BelsadexUintVec4* v2, BelsadexUintVec4* v3, BelsadexUintMat4x4* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// The 4x4 indexer writes one BelsadexUintVec4 into pReturnValue.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexUintMat4x4_Property_get_ItemType(BelsadexUintMat4x4* thiz, int index, BelsadexUintVec4* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// The four BelsadexUintVec2 constructors differ only in component width (uint, ushort,
        /// ulong and byte). The hashed suffix is the only thing that tells the overloads apart.
        /// Renaming or reordering parameters would break the pairing with the native table.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexUintVec2_Construct_41DRfMZ91WmKUsGkzEnbPwType(uint x, uint y, BelsadexUintVec2* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the ushort-component overload of the BelsadexUintVec2 constructor.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexUintVec2_Construct_XhEMD4DBm1OQpJbAQjBMWwType(ushort x, ushort y, BelsadexUintVec2* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// The ulong overload takes 64-bit components. Whether values above uint.MaxValue survive
        /// depends on the storage inside BelsadexUintVec2, which the native side reaches only
        /// through this call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexUintVec2_Construct_nrWljXjq__N5wiftR3c_JGgType(ulong x, ulong y, BelsadexUintVec2* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// This is the byte-component overload, the narrowest of the four.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexUintVec2_Construct_ooy5yIq__mBEC6X6EtGX5OwType(byte x, byte y, BelsadexUintVec2* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// The indexer always returns ulong, whichever constructor built the vector. A vector built
        /// from the uint overload with x = 7 comes back as 7UL, since widening from byte, ushort or
        /// uint loses nothing.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate ulong BelsadexForUnity_BelsadexUintVec2_Property_get_ItemType(BelsadexUintVec2* thiz, int index, IntPtr* reinteropException);

        /// <summary>
        /// BelsadexUintVec3 has the same four component widths as BelsadexUintVec2. The ulong
        /// overload is listed first here, because the delegates are ordered by suffix.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexUintVec3_Construct_ZbSqyVsWZtDI0Ryj__6S2IwType(ulong x, ulong y, ulong z, BelsadexUintVec3* pReturnValue, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexUintVec3_Construct_fwI58ky8hlqSzCrUJCqq4QType(uint x, uint y, uint z, BelsadexUintVec3* pReturnValue, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexUintVec3_Construct_jH1j0POYh80kGurO6bbg6wType(byte x, byte y, byte z, BelsadexUintVec3* pReturnValue, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexUintVec3_Construct_r71YnkpCpNgMBAJTUEeKlgType(ushort x, ushort y, ushort z, BelsadexUintVec3* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// As with BelsadexUintVec2, each component is read back as ulong.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate ulong BelsadexForUnity_BelsadexUintVec3_Property_get_ItemType(BelsadexUintVec3* thiz, int index, IntPtr* reinteropException);

        /// <summary>
        /// BelsadexUintVec4 offers the same four widths, here with a fourth component w.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexUintVec4_Construct_V8zlQY__7MR4_A1Ek6HBQqgType(byte x, byte y, byte z, byte w, BelsadexUintVec4* pReturnValue, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexUintVec4_Construct_cx5C8OyRaFgckdYoG5u6cwType(uint x, uint y, uint z, uint w, BelsadexUintVec4* pReturnValue, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexUintVec4_Construct_eKggYQNxOSW0_H_SNc53xAType(ulong x, ulong y, ulong z, ulong w, BelsadexUintVec4* pReturnValue, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexUintVec4_Construct_yp__VrxlOcxUXq2RwGv8mXwType(ushort x, ushort y, ushort z, ushort w, BelsadexUintVec4* pReturnValue, IntPtr* reinteropException);

        /// <summary>
        /// Every vector indexer in this file returns ulong directly instead of writing through
        /// pReturnValue, since the result is a primitive.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate ulong BelsadexForUnity_BelsadexUintVec4_Property_get_ItemType(BelsadexUintVec4* thiz, int index, IntPtr* reinteropException);

        /// <summary>
        /// This has the same thiz-only AddToTileset shape as the tile map service overlay. The two
        /// overlays' accessors pair up one for one down to the projection getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(IntPtr thiz, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType(IntPtr thiz, IntPtr routine, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);

        /// <summary>
        /// The third NativeImplementation getter, again without an exception slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_NativeImplementationType(IntPtr thiz);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_enabledType(IntPtr thiz, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_gameObjectType(IntPtr thiz, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate UnityEngine.HideFlags BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_hideFlagsType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// The material key handle matches the tile map service overlay's accessor.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_materialKeyType(IntPtr thiz, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_maximumLevelType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// The float screen-space error is shared with the tile map service overlay's signature.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate float BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_maximumScreenSpaceErrorType(IntPtr thiz, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_maximumSimultaneousTileLoadsType(IntPtr thiz, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_maximumTextureSizeType(IntPtr thiz, IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_minimumLevelType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// The name comes back as a handle, like the other name getters.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_nameType(IntPtr thiz, IntPtr* reinteropException);

        /// <summary>
        /// The projection is returned directly as BelsadexUrlTemplateRasterOverlayProjection, not
        /// through a pReturnValue pointer as the struct results are. Its representation must
        /// therefore be usable as a plain Cdecl return value on both sides.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate BelsadexUrlTemplateRasterOverlayProjection BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_projectionType(IntPtr thiz, IntPtr* reinteropException);
    }
}
