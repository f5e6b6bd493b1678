/*
 * Declares the function-pointer signatures through which native code calls into managed members of
 * the Google Map Tiles raster overlay, the integer vector and matrix structs, and the ion raster
 * overlay. Every delegate carries UnmanagedFunctionPointer with Cdecl, so a function pointer made
 * from one of its instances follows the C calling convention. Managed objects cross as IntPtr
 * handles in a thiz parameter, flags as byte, enums and numbers by value, and vector and matrix
 * structs by pointer, with struct results written through pReturnValue. All but the two
 * NativeImplementation getters end with an IntPtr* reinteropException slot the callee can write
 * into. The types are private to ReinteropInitializer, so only its other partial parts can use
 * them.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Experimental.Rendering;
using IntPtr = System.IntPtr;
namespace Reinterop
{
    internal partial class ReinteropInitializer
    {
        /// <summary>
        /// Compares two overlay handles x and y and answers with one byte, so the native side reads
        /// a fixed one-byte value; a bool return would by default be marshaled as a four-byte Win32
        /// BOOL. Only inequality is declared for this overlay type here, while the ion overlay
        /// further down declares both operators.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);
        /// <summary>
        /// Unlike its neighbours, this getter has no exception slot and is declared without unsafe,
        /// because none of its parameters is a pointer; a native caller gets no out-channel for a
        /// managed failure from it. The ion overlay's NativeImplementation getter has the same
        /// shape.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_NativeImplementationType(IntPtr thiz);
        /// <summary>
        /// String-like and object-like results come back as IntPtr, so no string marshaling happens
        /// in the call itself. reinteropException points to an IntPtr owned by the caller, which
        /// the callee can write into during the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_apiKeyType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The enabled flag comes back as a byte for the same one-byte reason as the operators, not
        /// as a marshaled bool.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_enabledType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The owning game object returns as a handle; it has no setter here, and neither does
        /// transform or NativeImplementation.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_gameObjectType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// An enum is blittable and crosses as its underlying integer, so both sides must agree on
        /// the numeric values of HideFlags.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate UnityEngine.HideFlags BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_hideFlagsType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Same byte-flag encoding as enabled, paired with the setter that takes a byte further
        /// down.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_highDpiType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_languageType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// A collection-valued property still crosses as a single IntPtr handle rather than as
        /// marshaled elements.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_layerTypesType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The map type enum crosses by value as its underlying integer, like HideFlags.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate BelsadexForUnity.GoogleMapTilesMapType BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_mapTypeType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_materialKeyType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// A float is blittable and needs no conversion; its setter takes the same type, so a get
        /// and set round trip keeps the value unchanged by marshaling.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate float BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_maximumScreenSpaceErrorType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Plain 32-bit int on both sides, as is the maximum texture size getter that follows.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_maximumSimultaneousTileLoadsType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_maximumTextureSizeType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_nameType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Another byte-encoded flag, matched by the setter that takes a byte.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_overlayType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_regionType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The scale enum crosses by value; its setter takes the same enum type.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate BelsadexForUnity.GoogleMapTilesScale BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_scaleType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_showCreditsOnScreenType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_stylesType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// A long is 64 bits on every platform, unlike IntPtr, so a byte count above 2^31 − 1 (for
        /// example 3,000,000,000) still fits in both directions.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate long BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_subTileCacheBytesType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The transform handle is read-only here: no matching setter is declared.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_transformType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Setters return void and take the value typed exactly as the matching getter returns it,
        /// IntPtr for handles here, so each get and set pair uses one encoding.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_apiKeyType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// The flag arrives as a byte, the same type the getter returns.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_enabledType(IntPtr thiz, byte value, IntPtr* reinteropException);
        /// <summary>
        /// Takes the HideFlags enum by value, mirroring its getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_hideFlagsType(IntPtr thiz, UnityEngine.HideFlags value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_highDpiType(IntPtr thiz, byte value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_languageType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// A collection is handed over as one IntPtr handle, the same way the getter returns it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_layerTypesType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// The map type enum is passed by value as its underlying integer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_mapTypeType(IntPtr thiz, BelsadexForUnity.GoogleMapTilesMapType value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_materialKeyType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// Float in, mirroring the getter; there are no range checks in the signature itself.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_maximumScreenSpaceErrorType(IntPtr thiz, float value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_maximumSimultaneousTileLoadsType(IntPtr thiz, int value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_maximumTextureSizeType(IntPtr thiz, int value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_nameType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_overlayType(IntPtr thiz, byte value, IntPtr* reinteropException);
        /// <summary>
        /// Region is set through a handle, like the other reference-typed values.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_regionType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// The scale enum is passed by value, mirroring its getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_scaleType(IntPtr thiz, BelsadexForUnity.GoogleMapTilesScale value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_showCreditsOnScreenType(IntPtr thiz, byte value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_stylesType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// Takes a 64-bit long to match the getter, so large cache sizes cross without truncation.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_subTileCacheBytesType(IntPtr thiz, long value, IntPtr* reinteropException);
        /// <summary>
        /// Both column vectors come in by pointer and the built matrix is written to pReturnValue
        /// instead of being returned, so the result never depends on how a platform returns structs
        /// by value. Both sides must agree on the struct layout.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIntMat2x2_Construct_FoRlw9gqeGSV1ZBPJBNk9gType(BelsadexForUnity.BelsadexIntVec2* v0, BelsadexForUnity.BelsadexIntVec2* v1, BelsadexForUnity.BelsadexIntMat2x2* pReturnValue, IntPtr* reinteropException);
        /// <summary>
        /// thiz here is a pointer to the matrix value, not an IntPtr handle as on the overlays. The
        /// selected vector is written to pReturnValue; the signature places no bound on index.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIntMat2x2_Property_get_ItemType(BelsadexForUnity.BelsadexIntMat2x2* thiz, int index, BelsadexForUnity.BelsadexIntVec2* pReturnValue, IntPtr* reinteropException);
        /// <summary>
        /// Same pattern as the 2x2 constructor, with three vector pointers in and the matrix out
        /// through pReturnValue.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIntMat3x3_Construct_tv5P8Gb7SQuNjwU2Vh0zRwType(BelsadexForUnity.BelsadexIntVec3* v0, BelsadexForUnity.BelsadexIntVec3* v1, BelsadexForUnity.BelsadexIntVec3* v2, BelsadexForUnity.BelsadexIntMat3x3* pReturnValue, IntPtr* reinteropException);
        /// <summary>
        /// Indexing returns a three-element vector through pReturnValue, with thiz pointing at the
        /// matrix value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIntMat3x3_Property_get_ItemType(BelsadexForUnity.BelsadexIntMat3x3* thiz, int index, BelsadexForUnity.BelsadexIntVec3* pReturnValue, IntPtr* reinteropException);
        /// <summary>
        /// Four vector pointers in and the 4x4 matrix out through pReturnValue, following the
        /// smaller matrices.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIntMat4x4_Construct_1oaleqFQUQx5j2RbOSvw3wType(BelsadexForUnity.BelsadexIntVec4* v0, BelsadexForUnity.BelsadexIntVec4* v1, BelsadexForUnity.BelsadexIntVec4* v2, BelsadexForUnity.BelsadexIntVec4* v3, BelsadexForUnity.BelsadexIntMat4x4* pReturnValue, IntPtr* reinteropException);
        /// <summary>
        /// Same indexing shape as the smaller matrices, writing a four-element vector to
        /// pReturnValue.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIntMat4x4_Property_get_ItemType(BelsadexForUnity.BelsadexIntMat4x4* thiz, int index, BelsadexForUnity.BelsadexIntVec4* pReturnValue, IntPtr* reinteropException);
        /// <summary>
        /// The four IntVec2 constructors differ only in element type: int, short, sbyte and long. A
        /// delegate type name can't be overloaded, so each one carries a distinct suffix.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIntVec2_Construct_CSSfw_WOk6__K5__v8pO4eLwType(int x, int y, BelsadexForUnity.BelsadexIntVec2* pReturnValue, IntPtr* reinteropException);
        /// <summary>
        /// The short overload writes its result through pReturnValue like the others.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIntVec2_Construct_dZv0kAenH9__iFQ8xBVdqfQType(short x, short y, BelsadexForUnity.BelsadexIntVec2* pReturnValue, IntPtr* reinteropException);
        /// <summary>
        /// The sbyte overload, same out-pointer shape.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIntVec2_Construct_iC__gCkOnQfbe6NMbdvLiGgType(sbyte x, sbyte y, BelsadexForUnity.BelsadexIntVec2* pReturnValue, IntPtr* reinteropException);
        /// <summary>
        /// The long overload accepts 64-bit inputs; whether they fit the struct's elements is up to
        /// the managed constructor, not this signature.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIntVec2_Construct_tS0EQwQ6_Z2EVvmR2x05HgType(long x, long y, BelsadexForUnity.BelsadexIntVec2* pReturnValue, IntPtr* reinteropException);
        /// <summary>
        /// Elements are read back as long whichever constructor built the vector, so a native
        /// reader widens into 64 bits. The signature places no bound on index.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate long BelsadexForUnity_BelsadexIntVec2_Property_get_ItemType(BelsadexForUnity.BelsadexIntVec2* thiz, int index, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIntVec3_Construct_2lzDmp63Mfw__oFMy0HdgWwType(int x, int y, int z, BelsadexForUnity.BelsadexIntVec3* pReturnValue, IntPtr* reinteropException);
        /// <summary>
        /// Same element-type overload set as IntVec2, here with three components, each result
        /// written to pReturnValue.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIntVec3_Construct_8bShh4o97BtgzpoxMAXY5gType(long x, long y, long z, BelsadexForUnity.BelsadexIntVec3* pReturnValue, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIntVec3_Construct_cAgWTHR8SgDZQ7UniQULbgType(short x, short y, short z, BelsadexForUnity.BelsadexIntVec3* pReturnValue, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIntVec3_Construct_luE9S3oIPaPU1lLegMPAPAType(sbyte x, sbyte y, sbyte z, BelsadexForUnity.BelsadexIntVec3* pReturnValue, IntPtr* reinteropException);
        /// <summary>
        /// Element reads return long, as for IntVec2, with thiz pointing at the vector value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate long BelsadexForUnity_BelsadexIntVec3_Property_get_ItemType(BelsadexForUnity.BelsadexIntVec3* thiz, int index, IntPtr* reinteropException);
        /// <summary>
        /// Four-component overloads in long, sbyte, int and short follow the same pattern.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIntVec4_Construct_KoW6Dv__2RVyEhBpX4dwRwwType(long x, long y, long z, long w, BelsadexForUnity.BelsadexIntVec4* pReturnValue, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIntVec4_Construct__tGDX2UJ5ZtAXl4__zRN6RgType(sbyte x, sbyte y, sbyte z, sbyte w, BelsadexForUnity.BelsadexIntVec4* pReturnValue, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIntVec4_Construct_ima1GH0lko9R2DnR_aRPywType(int x, int y, int z, int w, BelsadexForUnity.BelsadexIntVec4* pReturnValue, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIntVec4_Construct_yhJRKUizUTWOe_SY6NdeKQType(short x, short y, short z, short w, BelsadexForUnity.BelsadexIntVec4* pReturnValue, IntPtr* reinteropException);
        /// <summary>
        /// Reads one of four elements as long; nothing in the signature limits index.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate long BelsadexForUnity_BelsadexIntVec4_Property_get_ItemType(BelsadexForUnity.BelsadexIntVec4* thiz, int index, IntPtr* reinteropException);
        /// <summary>
        /// Takes the overlay and a tileset handle and returns an IntPtr handle, unlike the
        /// immediate add below, which returns nothing.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexIonRasterOverlay_CallAddToTilesetLater_SrfNoP9IJM__ZwyysR9yJTQType(IntPtr thiz, IntPtr tileset, IntPtr* reinteropException);
        /// <summary>
        /// The same suffix also appears on GetInstanceID and RemoveFromTileset, and the operator
        /// suffix appears on several types, so a suffix alone does not identify a member; only the
        /// full name does.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIonRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// No type argument appears in the signature; the bound instantiation is fixed by the
        /// delegate's name.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexIonRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Returns the instance id as a plain 32-bit int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexIonRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Counterpart to AddToTileset, taking only the overlay handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIonRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The routine goes in as a handle and the result comes back as a handle, so neither side
        /// marshals the enumerator itself.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexIonRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType(IntPtr thiz, IntPtr routine, IntPtr* reinteropException);
        /// <summary>
        /// The equality operator uses the same two-handle, byte-result shape as the inequality
        /// operators.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexIonRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);
        /// <summary>
        /// Inequality for the ion overlay, with the same shape as the Google overlay's operator.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexIonRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);
        /// <summary>
        /// No exception slot and no unsafe modifier, as with the Google overlay's
        /// NativeImplementation getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_NativeImplementationType(IntPtr thiz);
        /// <summary>
        /// Asset options cross as a handle, and the setter below takes the same IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_assetOptionsType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_enabledType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_gameObjectType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate UnityEngine.HideFlags BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_hideFlagsType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The access token comes back as a handle, with no string marshaling in the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_ionAccessTokenType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The asset id is 64-bit on both sides, matching the long its setter takes.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate long BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_ionAssetIDType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The server reference crosses as a handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_ionServerType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_materialKeyType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate float BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_maximumScreenSpaceErrorType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_maximumSimultaneousTileLoadsType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_maximumTextureSizeType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_nameType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_showCreditsOnScreenType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate long BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_subTileCacheBytesType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_transformType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Setters on the ion overlay mirror its getters: same value types, void return, exception
        /// slot last.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_assetOptionsType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_enabledType(IntPtr thiz, byte value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_hideFlagsType(IntPtr thiz, UnityEngine.HideFlags value, IntPtr* reinteropException);
        /// <summary>
        /// The token is set through a handle, as the getter returns it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_ionAccessTokenType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// A long keeps the full 64-bit asset id in both directions.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_ionAssetIDType(IntPtr thiz, long value, IntPtr* reinteropException);
        /// <summary>
        /// The server is set by handle, mirroring its getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_ionServerType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_materialKeyType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_maximumScreenSpaceErrorType(IntPtr thiz, float value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_maximumSimultaneousTileLoadsType(IntPtr thiz, int value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_maximumTextureSizeType(IntPtr thiz, int value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_nameType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// The flag is passed as a byte, like every flag setter in this class; the ion overlay has
        /// no setter for gameObject, transform or NativeImplementation.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_showCreditsOnScreenType(IntPtr thiz, byte value, IntPtr* reinteropException);
    }
}
