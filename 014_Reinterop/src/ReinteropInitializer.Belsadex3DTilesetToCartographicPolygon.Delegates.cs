/*
 * Declares delegate types for native-callable entry points on the tileset, the two raster
 * overlays, the camera manager and the cartographic polygon, inside the partial
 * ReinteropInitializer class. Every delegate carries the cdecl attribute, so a function pointer
 * made from it uses the C calling convention. Apart from the two NativeImplementation getters,
 * every delegate has the same shape: the instance or operands first, then any argument, then a
 * trailing IntPtr* slot. Object and string values cross as IntPtr and flags cross as byte. Nothing
 * here executes; these lines only fix signatures, so the parameter order and the width of each
 * type must match the native side exactly.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using UnityEngine;
using AOT;
using BelsadexForUnity;
using Unity.Mathematics;

namespace Reinterop
{
    internal partial class ReinteropInitializer
    {
        /// <summary>
        /// The screen-space error crosses as a 4-byte float. As in every instance delegate here,
        /// the arguments go in the order thiz, value, trailing slot, and reordering them would
        /// misread the stack.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_maximumScreenSpaceErrorType(IntPtr thiz, float value, IntPtr* reinteropException);
        /// <summary>
        /// The tileset takes this limit as uint, while both overlays use int. If only one side's
        /// width changed, the same 32 bits would be read differently: 4294967295 as uint is -1 as
        /// int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_maximumSimultaneousTileLoadsType(IntPtr thiz, uint value, IntPtr* reinteropException);
        /// <summary>
        /// The name is passed as an IntPtr, not a string, so no automatic string marshaling
        /// happens. Conversion must happen wherever the delegate is invoked or implemented.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_nameType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// The material crosses as a single pointer-sized IntPtr, like every object reference in
        /// this file.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_opaqueMaterialType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// Flags cross as a byte rather than bool. This pins the width to one byte, because the
        /// default bool marshaling is four bytes.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_preloadAncestorsType(IntPtr thiz, byte value, IntPtr* reinteropException);
        /// <summary>
        /// Same one-byte flag shape as the ancestor preload setter above.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_preloadSiblingsType(IntPtr thiz, byte value, IntPtr* reinteropException);
        /// <summary>
        /// The saved suspend flag is a byte, like the live suspend flag set two delegates below.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_previousSuspendUpdateType(IntPtr thiz, byte value, IntPtr* reinteropException);
        /// <summary>
        /// Byte flag setter with the usual thiz, value, slot order.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_showCreditsOnScreenType(IntPtr thiz, byte value, IntPtr* reinteropException);
        /// <summary>
        /// Byte flag setter; a one-byte value keeps the layout independent of bool marshaling
        /// rules.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_showTilesInHierarchyType(IntPtr thiz, byte value, IntPtr* reinteropException);
        /// <summary>
        /// Byte flag setter for the live suspend state.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_suspendUpdateType(IntPtr thiz, byte value, IntPtr* reinteropException);
        /// <summary>
        /// The enum is passed by value as its underlying integer. Renumbering or reordering
        /// BelsadexDataSource members changes what the core receives unless the native enum changes
        /// in step.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_tilesetSourceType(IntPtr thiz, global::BelsadexForUnity.BelsadexDataSource value, IntPtr* reinteropException);
        /// <summary>
        /// Byte flag setter, same shape as the other tileset flags.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_updateInEditorType(IntPtr thiz, byte value, IntPtr* reinteropException);
        /// <summary>
        /// The URL string crosses as an IntPtr, the same way the name setter passes its string.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_urlType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// Takes no argument beyond the instance and returns void, so the trailing slot is its only
        /// output.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexAzureMapsRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Takes only the instance and the trailing slot and returns the component as a
        /// pointer-sized IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexAzureMapsRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The instance ID comes back as a plain int, with no pointer conversion needed.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexAzureMapsRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Same signature as the add call above, with no argument and a void return.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexAzureMapsRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The routine goes in as an IntPtr and the started coroutine comes back as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexAzureMapsRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType(IntPtr thiz, IntPtr routine, IntPtr* reinteropException);
        /// <summary>
        /// The operator is static, so there is no thiz. Both operands arrive as x and y, and the
        /// result is a one-byte value rather than bool.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);
        /// <summary>
        /// Same two-operand, byte-result shape as the equality delegate.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);
        /// <summary>
        /// This is one of only two delegates without the trailing IntPtr* parameter. Having no
        /// pointer type is why it is not marked unsafe, and it takes only thiz.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_NativeImplementationType(IntPtr thiz);
        /// <summary>
        /// The API version string is returned as an IntPtr, not a marshaled string.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_apiVersionType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The enabled state is returned as a byte, matching the byte taken by its setter below.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_enabledType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The owning game object is returned as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_gameObjectType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// HideFlags is returned by value as the enum type, so its underlying integer width must
        /// match the native return type.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate HideFlags BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_hideFlagsType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The key string is returned as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_keyType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The language string is returned as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_languageType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The material key string is returned as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_materialKeyType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Returns a float, matching the float taken by the corresponding setter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate float BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_maximumScreenSpaceErrorType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// For overlays this limit is an int, whereas the tileset setter uses uint.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_maximumSimultaneousTileLoadsType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The texture size is returned as a 32-bit int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_maximumTextureSizeType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The name is returned as an IntPtr, like every string getter here.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_nameType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Byte flag getter, paired with the byte setter further down.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_showCreditsOnScreenType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The cache size is a 64-bit long. A value such as 3 GiB, which is 3,221,225,472 bytes,
        /// exceeds int.MaxValue (2,147,483,647) and would not fit a 32-bit slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate long BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_subTileCacheBytesType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The tileset ID is returned by value as its own type, so its managed size and layout must
        /// match what the native side returns.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate global::BelsadexForUnity.AzureMapsTilesetId BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_tilesetIdType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The transform is returned as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_transformType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The view string is returned as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_get_viewType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Setter counterpart of the API version getter, taking the string as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_set_apiVersionType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// Takes the enabled state as a byte, mirroring its getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_set_enabledType(IntPtr thiz, byte value, IntPtr* reinteropException);
        /// <summary>
        /// Takes HideFlags by value, with the same width requirement as its getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_set_hideFlagsType(IntPtr thiz, HideFlags value, IntPtr* reinteropException);
        /// <summary>
        /// The key string is passed as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_set_keyType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// The language string is passed as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_set_languageType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// The material key string is passed as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_set_materialKeyType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// Takes a float, the same as the tileset's screen-space error setter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_set_maximumScreenSpaceErrorType(IntPtr thiz, float value, IntPtr* reinteropException);
        /// <summary>
        /// Takes an int, unlike the tileset's uint setter for the same-named property.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_set_maximumSimultaneousTileLoadsType(IntPtr thiz, int value, IntPtr* reinteropException);
        /// <summary>
        /// The texture size is passed as a 32-bit int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_set_maximumTextureSizeType(IntPtr thiz, int value, IntPtr* reinteropException);
        /// <summary>
        /// The name string is passed as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_set_nameType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// Byte flag setter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_set_showCreditsOnScreenType(IntPtr thiz, byte value, IntPtr* reinteropException);
        /// <summary>
        /// Takes a 64-bit long, so byte counts above 2,147,483,647 pass without truncation.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_set_subTileCacheBytesType(IntPtr thiz, long value, IntPtr* reinteropException);
        /// <summary>
        /// The tileset ID is passed by value, with the same layout requirement as its getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_set_tilesetIdType(IntPtr thiz, global::BelsadexForUnity.AzureMapsTilesetId value, IntPtr* reinteropException);
        /// <summary>
        /// The view string is passed as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexAzureMapsRasterOverlay_Property_set_viewType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// The Bing overlay group repeats the Azure overlay's signatures. It adds the key and map
        /// style, and it has no API version, language, view or tileset ID.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexBingMapsRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Same signature as the Azure overlay's component lookup.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexBingMapsRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Same signature as the Azure overlay's instance ID call, returning int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexBingMapsRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Same void, argument-free shape as the add call above.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexBingMapsRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The routine goes in as an IntPtr and the coroutine comes back as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexBingMapsRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType(IntPtr thiz, IntPtr routine, IntPtr* reinteropException);
        /// <summary>
        /// A static operator with x and y operands and a byte result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexBingMapsRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);
        /// <summary>
        /// Same shape as the equality delegate above.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexBingMapsRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);
        /// <summary>
        /// Like its Azure counterpart, this delegate lacks the trailing slot and the unsafe
        /// modifier.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_get_NativeImplementationType(IntPtr thiz);
        /// <summary>
        /// The Bing key string is returned as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_get_bingMapsKeyType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The enabled state is returned as a byte.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_get_enabledType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The game object is returned as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_get_gameObjectType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// HideFlags is returned by value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate HideFlags BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_get_hideFlagsType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// BingMapsStyle crosses by value as the enum type. The caveat on the tileset source setter
        /// therefore applies here too: its numbering must stay in step with the native enum.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate global::BelsadexForUnity.BingMapsStyle BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_get_mapStyleType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The material key string is returned as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_get_materialKeyType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Returns a float.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate float BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_get_maximumScreenSpaceErrorType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Returns an int, matching the Azure overlay rather than the tileset.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_get_maximumSimultaneousTileLoadsType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The texture size is returned as an int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_get_maximumTextureSizeType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The name is returned as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_get_nameType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Byte flag getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_get_showCreditsOnScreenType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Returns a 64-bit long, like the Azure overlay's cache size.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate long BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_get_subTileCacheBytesType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The transform is returned as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_get_transformType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The Bing key string is passed as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_bingMapsKeyType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// Byte flag setter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_enabledType(IntPtr thiz, byte value, IntPtr* reinteropException);
        /// <summary>
        /// HideFlags is passed by value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_hideFlagsType(IntPtr thiz, HideFlags value, IntPtr* reinteropException);
        /// <summary>
        /// BingMapsStyle is passed by value, so it carries the same numbering constraint as its
        /// getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_mapStyleType(IntPtr thiz, global::BelsadexForUnity.BingMapsStyle value, IntPtr* reinteropException);
        /// <summary>
        /// The material key string is passed as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_materialKeyType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// Takes a float.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_maximumScreenSpaceErrorType(IntPtr thiz, float value, IntPtr* reinteropException);
        /// <summary>
        /// Takes an int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_maximumSimultaneousTileLoadsType(IntPtr thiz, int value, IntPtr* reinteropException);
        /// <summary>
        /// Takes an int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_maximumTextureSizeType(IntPtr thiz, int value, IntPtr* reinteropException);
        /// <summary>
        /// The name string is passed as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_nameType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// Byte flag setter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_showCreditsOnScreenType(IntPtr thiz, byte value, IntPtr* reinteropException);
        /// <summary>
        /// Takes a 64-bit long.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexBingMapsRasterOverlay_Property_set_subTileCacheBytesType(IntPtr thiz, long value, IntPtr* reinteropException);
        /// <summary>
        /// The camera manager group has no add or remove calls, but it shares the component,
        /// instance ID, coroutine and operator shapes of the overlays.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexCameraManager_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Returns the instance ID as an int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexCameraManager_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// A static call: instead of thiz, the first parameter is the game object, passed as an
        /// IntPtr, and the result is an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexCameraManager_CallGetOrCreate__t6GMXW_JRJi50mec2n__dAType(IntPtr gameObject, IntPtr* reinteropException);
        /// <summary>
        /// The routine goes in as an IntPtr and the coroutine comes back as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexCameraManager_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType(IntPtr thiz, IntPtr routine, IntPtr* reinteropException);
        /// <summary>
        /// A static operator with x and y operands and a byte result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexCameraManager_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);
        /// <summary>
        /// Same shape as the equality delegate above.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexCameraManager_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);
        /// <summary>
        /// The whole collection comes back as one pointer-sized IntPtr, not as an array marshaled
        /// element by element.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexCameraManager_Property_get_additionalCamerasType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The enabled state is returned as a byte.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexCameraManager_Property_get_enabledType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The game object is returned as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexCameraManager_Property_get_gameObjectType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// HideFlags is returned by value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate HideFlags BelsadexForUnity_BelsadexCameraManager_Property_get_hideFlagsType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The name is returned as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexCameraManager_Property_get_nameType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The transform is returned as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexCameraManager_Property_get_transformType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Byte flag getter, paired with the byte setter below.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexCameraManager_Property_get_useMainCameraType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Byte flag getter, paired with the byte setter below.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexCameraManager_Property_get_useSceneViewCameraInEditorType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Takes the enabled state as a byte.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexCameraManager_Property_set_enabledType(IntPtr thiz, byte value, IntPtr* reinteropException);
        /// <summary>
        /// Takes HideFlags by value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexCameraManager_Property_set_hideFlagsType(IntPtr thiz, HideFlags value, IntPtr* reinteropException);
        /// <summary>
        /// The name string is passed as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexCameraManager_Property_set_nameType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// Byte flag setter, the counterpart of the main-camera getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexCameraManager_Property_set_useMainCameraType(IntPtr thiz, byte value, IntPtr* reinteropException);
        /// <summary>
        /// Byte flag setter, the counterpart of the scene-view getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexCameraManager_Property_set_useSceneViewCameraInEditorType(IntPtr thiz, byte value, IntPtr* reinteropException);
        /// <summary>
        /// The matrix is passed by address as a Matrix4x4*, not copied by value. Its 16 floats
        /// total 64 bytes, so the caller must keep that memory in place for the whole call, for
        /// example a local or a fixed field. The resulting points come back as a single IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexCartographicPolygon_CallGetCartographicPoints_3PzhCLUvxkK__aqlAOgTXoAType(IntPtr thiz, Matrix4x4* worldToTileset, IntPtr* reinteropException);
    }
}
