/*
 * Declares delegate types that fix the exact cdecl signatures for calls between managed and native
 * code, one per member of a managed type: a constructor, getter, setter, method, operator or
 * Dispose. Object references, strings and other managed values cross as IntPtr or nint handles.
 * Bools cross as byte, enums as their underlying integer and Unity.Mathematics.double3 through a
 * pointer. Every signature except the four get_NativeImplementation ones ends in an IntPtr*
 * exception slot. The declarations hold no state and need no call order, but any delegate instance
 * turned into a function pointer must stay reachable for as long as native code may call through
 * it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Reinterop
{
    internal partial class ReinteropInitializer
    {
        /// <summary>
        /// The double3 result is not returned by value: the caller passes the address of a double3
        /// (three doubles, 3 × 8 = 24 bytes), and the callee writes x, y and z there, so both sides
        /// agree on layout without relying on how each ABI returns structs.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexEllipsoid_Property_get_radiiType(IntPtr thiz, Unity.Mathematics.double3* pReturnValue, IntPtr* reinteropException);
        /// <summary>
        /// The new name arrives as an opaque IntPtr, not a string, so no automatic string
        /// marshaling takes place; turning the handle into text is up to whoever implements this
        /// delegate.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexEllipsoid_Property_set_nameType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// Takes two operands x and y and no thiz, matching a static operator. The result is a byte
        /// rather than bool because default bool marshaling is the four-byte Win32 BOOL; one byte
        /// keeps the width fixed, so the native side must return a one-byte value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate byte BelsadexForUnity_BelsadexEllipsoid_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);
        /// <summary>
        /// Has no exception slot and no pointer parameters, so it needs no unsafe context and
        /// cannot report a failure to its caller other than through its return value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr BelsadexForUnity_BelsadexEllipsoid_Property_get_NativeImplementationType(IntPtr thiz);
        /// <summary>
        /// HideFlags crosses as its underlying int, so the native definition must use a 32-bit
        /// integer with the same flag values; a combined value such as two flags OR-ed together
        /// passes through unchanged.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate HideFlags BelsadexForUnity_BelsadexEllipsoid_Property_get_hideFlagsType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexEllipsoid_Property_set_hideFlagsType(IntPtr thiz, HideFlags value, IntPtr* reinteropException);
        /// <summary>
        /// Has no thiz, so it reads a static member; the result is a handle to an object, not the
        /// object's data.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexEllipsoid_Property_get_WGS84Type(IntPtr* reinteropException);
        /// <summary>
        /// The new radii are passed by pointer for the same layout reason as the getter; the caller
        /// must supply the address of a fully initialized double3, because the callee reads all 24
        /// bytes.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexEllipsoid_Property_set_radiiType(IntPtr thiz, Unity.Mathematics.double3* value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexEllipsoid_Property_get_nameType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The instance id is a 32-bit int on both sides.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate int BelsadexForUnity_BelsadexEllipsoid_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Inequality has its own delegate type, separate from equality, so each operator is a
        /// distinct entry point with its own function pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate byte BelsadexForUnity_BelsadexEllipsoid_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);
        /// <summary>
        /// Constructors take no thiz; the new object comes back as a handle, and failures can only
        /// be reported through the exception slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexFeatureIdSet_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr* reinteropException);
        /// <summary>
        /// featureCount is a long, so the native parameter must be a 64-bit integer; a 32-bit
        /// parameter there would misread the argument.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexFeatureIdSet_Construct_AdNLRR1TzhjQ9htOxA80NwType(long featureCount, IntPtr* reinteropException);
        /// <summary>
        /// Each property's getter and setter are separate delegate types with the same value type:
        /// here long out and long in.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate long BelsadexForUnity_BelsadexFeatureIdSet_Property_get_featureCountType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexFeatureIdSet_Property_set_featureCountType(IntPtr thiz, long value, IntPtr* reinteropException);
        /// <summary>
        /// The label crosses as a handle in both directions, like the other string-valued
        /// properties in this file.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexFeatureIdSet_Property_get_labelType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexFeatureIdSet_Property_set_labelType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// nullFeatureId is 64-bit, the same width as featureCount, so any value representable as a
        /// feature count can also be stored here.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate long BelsadexForUnity_BelsadexFeatureIdSet_Property_get_nullFeatureIdType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexFeatureIdSet_Property_set_nullFeatureIdType(IntPtr thiz, long value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate long BelsadexForUnity_BelsadexFeatureIdSet_Property_get_propertyTableIndexType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexFeatureIdSet_Property_set_propertyTableIndexType(IntPtr thiz, long value, IntPtr* reinteropException);
        /// <summary>
        /// Dispose returns nothing, so the exception slot is its only way to tell the caller a
        /// failure occurred.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexFeatureIdSet_CallDispose_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The CartographicPolygon group repeats the shape used for the other types: identity,
        /// operators, properties and component access, each as its own delegate.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate int BelsadexForUnity_BelsadexCartographicPolygon_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate byte BelsadexForUnity_BelsadexCartographicPolygon_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate byte BelsadexForUnity_BelsadexCartographicPolygon_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);
        /// <summary>
        /// enabled crosses as one byte in both directions rather than as bool, for the fixed-width
        /// reason given on the equality delegates.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate byte BelsadexForUnity_BelsadexCartographicPolygon_Property_get_enabledType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexCartographicPolygon_Property_set_enabledType(IntPtr thiz, byte value, IntPtr* reinteropException);
        /// <summary>
        /// gameObject and transform come back as handles to other objects, not as copies of their
        /// data.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexCartographicPolygon_Property_get_gameObjectType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexCartographicPolygon_Property_get_transformType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexCartographicPolygon_Property_get_nameType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate HideFlags BelsadexForUnity_BelsadexCartographicPolygon_Property_get_hideFlagsType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The signature carries no type argument, so which component is fetched is fixed per
        /// delegate rather than chosen by the caller; nint and IntPtr are the same runtime type, so
        /// this return matches the IntPtr returns elsewhere.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate nint BelsadexForUnity_BelsadexCartographicPolygon_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexCartographicPolygon_Property_set_hideFlagsType(IntPtr thiz, HideFlags value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexCartographicPolygon_Property_set_nameType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// Both the routine argument and the result are handles; the callee receives the routine by
        /// handle, not by value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate nint BelsadexForUnity_BelsadexCartographicPolygon_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType(IntPtr thiz, IntPtr routine, IntPtr* reinteropException);
        /// <summary>
        /// Builds a credit component from two handles (text and link) and a 32-bit imageId; the
        /// three arguments must be passed in this order, since cdecl matches them by position, not
        /// by name.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexCreditComponent_Construct_hnJK39H7_p9CsaJF5ySJ5QType(IntPtr text, IntPtr link, int imageId, IntPtr* reinteropException);
        /// <summary>
        /// Returns IntPtr where the CartographicPolygon version returns nint; the two are
        /// interchangeable at the boundary.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexCreditSystem_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Like the other get_NativeImplementation delegates, this one takes only thiz and has no
        /// exception slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexCreditSystem_Property_get_NativeImplementationType(IntPtr thiz);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate byte BelsadexForUnity_BelsadexCreditSystem_Property_get_enabledType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexCreditSystem_Property_set_enabledType(IntPtr thiz, byte value, IntPtr* reinteropException);
        /// <summary>
        /// Takes no arguments beyond thiz and returns nothing, so a caller sees only whether the
        /// exception slot was written.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexCreditSystem_CallBroadcastCreditsUpdate_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate byte BelsadexForUnity_BelsadexCreditSystem_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexCreditSystem_Property_get_gameObjectType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexCreditSystem_Property_get_transformType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate HideFlags BelsadexForUnity_BelsadexCreditSystem_Property_get_hideFlagsType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexCreditSystem_Property_set_hideFlagsType(IntPtr thiz, HideFlags value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexCreditSystem_Property_get_nameType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexCreditSystem_Property_set_nameType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate int BelsadexForUnity_BelsadexCreditSystem_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The count crosses as a 32-bit int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate int BelsadexForUnity_BelsadexCreditSystem_CallGetNumberOfLoadingImages_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexCreditSystem_Property_get_imagesType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The url arrives as a handle and the result is a handle as well, so neither the string
        /// nor the result's contents are marshaled here.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexCreditSystem_CallLoadImage_i4__FgVIR5VYHO4KBzPBwNQType(IntPtr thiz, IntPtr url, IntPtr* reinteropException);
        /// <summary>
        /// onScreenCredits and popupCredits are separate getters returning separate handles.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexCreditSystem_Property_get_onScreenCreditsType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexCreditSystem_Property_get_popupCreditsType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate byte BelsadexForUnity_BelsadexCreditSystem_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);
        /// <summary>
        /// Has no thiz, so it is a static call; it returns a handle to an instance.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate nint BelsadexForUnity_BelsadexCreditSystem_CallGetDefaultCreditSystem_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate nint BelsadexForUnity_BelsadexCreditSystem_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType(IntPtr thiz, IntPtr routine, IntPtr* reinteropException);
        /// <summary>
        /// Credit has two constructors, each with its own delegate: one with no arguments and one
        /// taking a components handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexCredit_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate nint BelsadexForUnity_BelsadexCredit_Construct_qXRB_eg5WNz__5KHXUesADwType(IntPtr components, IntPtr* reinteropException);
        /// <summary>
        /// Returns a handle, not a copy of the components.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexCredit_Property_get_componentsType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The FeatureIdAttribute group has the same construct, Dispose and long-valued properties
        /// as FeatureIdSet, plus a status property.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexFeatureIdAttribute_CallDispose_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexFeatureIdAttribute_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexFeatureIdAttribute_Property_get_NativeImplementationType(IntPtr thiz);
        /// <summary>
        /// The count, null id and table index getters all return 64-bit values.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate long BelsadexForUnity_BelsadexFeatureIdAttribute_Property_get_featureCountType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexFeatureIdAttribute_Property_get_labelType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate long BelsadexForUnity_BelsadexFeatureIdAttribute_Property_get_nullFeatureIdType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate long BelsadexForUnity_BelsadexFeatureIdAttribute_Property_get_propertyTableIndexType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// BelsadexFeatureIdAttributeStatus crosses the boundary as its underlying integer. The
        /// native enum must mirror its values exactly.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate BelsadexForUnity.BelsadexFeatureIdAttributeStatus BelsadexForUnity_BelsadexFeatureIdAttribute_Property_get_statusType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexFeatureIdAttribute_Property_set_featureCountType(IntPtr thiz, long value, IntPtr* reinteropException);
        /// <summary>
        /// The label setter passes the new value as a handle, the same as the getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexFeatureIdAttribute_Property_set_labelType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexFeatureIdAttribute_Property_set_nullFeatureIdType(IntPtr thiz, long value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexFeatureIdAttribute_Property_set_propertyTableIndexType(IntPtr thiz, long value, IntPtr* reinteropException);
        /// <summary>
        /// Pairs with the status getter; because a C# enum accepts any value of its underlying
        /// type, an integer with no matching named member passes through this setter without an
        /// error.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexFeatureIdAttribute_Property_set_statusType(IntPtr thiz, BelsadexForUnity.BelsadexFeatureIdAttributeStatus value, IntPtr* reinteropException);
        /// <summary>
        /// FeatureIdTexture exposes only Dispose and a parameterless constructor here; both follow
        /// the shape of the other types' equivalents.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexFeatureIdTexture_CallDispose_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexFeatureIdTexture_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr* reinteropException);
        /// <summary>
        /// No pointer parameters, so this delegate is declared without unsafe; like the other
        /// NativeImplementation getters it has no exception slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate IntPtr BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_NativeImplementationType(IntPtr thiz);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate byte BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_enabledType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_enabledType(IntPtr thiz, byte value, IntPtr* reinteropException);
        /// <summary>
        /// AddToTileset and RemoveFromTileset take only thiz and return nothing, so their outcome
        /// reaches the caller only through the exception slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_gameObjectType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_transformType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_nameType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate HideFlags BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_hideFlagsType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate nint BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate int BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_hideFlagsType(IntPtr thiz, HideFlags value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_nameType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// materialKey crosses as a handle in both the getter and the setter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate IntPtr BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_materialKeyType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_materialKeyType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// maximumScreenSpaceError is a 32-bit float on both sides; a native double parameter would
        /// misread the bits.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate float BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_maximumScreenSpaceErrorType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_maximumScreenSpaceErrorType(IntPtr thiz, float value, IntPtr* reinteropException);
        /// <summary>
        /// maximumSimultaneousTileLoads and maximumTextureSize are 32-bit ints, so values above
        /// 2,147,483,647 cannot be passed.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate int BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_maximumSimultaneousTileLoadsType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_maximumSimultaneousTileLoadsType(IntPtr thiz, int value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate int BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_maximumTextureSizeType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_maximumTextureSizeType(IntPtr thiz, int value, IntPtr* reinteropException);
        /// <summary>
        /// showCreditsOnScreen uses the same one-byte encoding as the enabled properties.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate byte BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_showCreditsOnScreenType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_showCreditsOnScreenType(IntPtr thiz, byte value, IntPtr* reinteropException);
        /// <summary>
        /// subTileCacheBytes is 64-bit, so a size such as 8 GiB (8,589,934,592 bytes) fits; it
        /// would overflow a 32-bit int, whose maximum is 2,147,483,647.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate long BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_subTileCacheBytesType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate void BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_subTileCacheBytesType(IntPtr thiz, long value, IntPtr* reinteropException);
        /// <summary>
        /// The equality and inequality operators for this type take x and y handles with no thiz,
        /// and each returns one byte.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate byte BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate byte BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);
        /// <summary>
        /// Same shape as the other StartCoroutine delegates: thiz and routine handles in, a handle
        /// out, with the exception slot last.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private unsafe delegate nint BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType(IntPtr thiz, IntPtr routine, IntPtr* reinteropException);
    }
}
