/*
 * Declares the unmanaged-callable signatures for the members of three raster overlay component
 * types: the URL template overlay, the web map service overlay and the web map tile service
 * overlay, with one private delegate type per property accessor or method. Most signatures take
 * the component as an IntPtr handle named thiz, then any argument, then an IntPtr* slot named
 * reinteropException. Return values and arguments use fixed-width forms: flag-like members such as
 * enabled use byte, numbers and enums are passed as themselves, and values such as templateUrl,
 * gameObject or transform are passed as IntPtr handles. UnmanagedFunctionPointer fixes the stdcall
 * convention used whenever an instance of one of these types is marshaled to a function pointer.
 * Only delegate types are declared here, with no instances or bodies.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Debug = UnityEngine.Debug;

namespace Reinterop {
    internal unsafe partial class ReinteropInitializer {
        /// <summary>
        /// Property getters follow this shape: the component handle, then a pointer to an IntPtr
        /// slot named reinteropException, with the property value as the return. The rectangle
        /// edges come back as double, the same width as the matching setters below, so the value is
        /// not narrowed in either direction.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate double BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_rectangleEastType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Same getter shape as rectangleEast. Any change to a return type here must be mirrored by
        /// the function pointer type the other side expects, or the returned value is read with the
        /// wrong width.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate double BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_rectangleNorthType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate double BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_rectangleSouthType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The four rectangle getters (east, north, south and west) share one signature and differ
        /// only in the accessor they stand for.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate double BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_rectangleWestType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// requestHeaders crosses as an opaque IntPtr handle, not as a marshaled collection, so the
        /// receiving side must know how to resolve that handle back into a value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate IntPtr BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_requestHeadersType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// rootTilesX and rootTilesY are plain 32-bit ints and need no conversion when they cross
        /// the boundary.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_rootTilesXType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_rootTilesYType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Flags use byte and not bool. A bool in a delegate signature marshals by default as a
        /// four-byte Win32 BOOL, while byte keeps the slot one byte wide and identical on both
        /// sides.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate byte BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_showCreditsOnScreenType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// specifyTilingScheme uses the same one-byte flag encoding as showCreditsOnScreen.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate byte BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_specifyTilingSchemeType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// subTileCacheBytes is a 64-bit long, so sizes above int.MaxValue (2,147,483,647) still
        /// fit. For example, 4 GiB is 4,294,967,296, which would overflow an int but is returned
        /// intact here.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate long BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_subTileCacheBytesType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// templateUrl comes back as an IntPtr handle and not as a marshaled string. Turning the
        /// handle back into text is left to whoever consumes it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate IntPtr BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_templateUrlType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// tileHeight and tileWidth are separate int getters with identical signatures, so a
        /// transposed pointer between the two would not be caught by the type system.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_tileHeightType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_tileWidthType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// transform is returned as an IntPtr handle to the component's Transform object, in the
        /// same way as other object-valued members.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate IntPtr BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_get_transformType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Property setters follow this shape: the component handle, the new value, then the
        /// reinteropException slot, with a void return. The enabled flag is passed as a one-byte
        /// value, matching the width of its getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_enabledType(IntPtr thiz, byte value, IntPtr* reinteropException);
        /// <summary>
        /// HideFlags is passed directly as the Unity enum, which marshals as its underlying integer
        /// type. Both sides must agree on that width.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_hideFlagsType(IntPtr thiz, UnityEngine.HideFlags value, IntPtr* reinteropException);
        /// <summary>
        /// materialKey is set by handle, in the same way its getter returns it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_materialKeyType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// The level setters (maximumLevel here and minimumLevel below) take 32-bit ints. Any range
        /// check on the value is up to the setter that is called, not to this signature.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_maximumLevelType(IntPtr thiz, int value, IntPtr* reinteropException);
        /// <summary>
        /// maximumScreenSpaceError is a float (four bytes), unlike the double rectangle values.
        /// Declaring it as double would shift the reinteropException argument on the stack.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_maximumScreenSpaceErrorType(IntPtr thiz, float value, IntPtr* reinteropException);
        /// <summary>
        /// maximumSimultaneousTileLoads and maximumTextureSize are int setters with the same shape
        /// as maximumLevel.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_maximumSimultaneousTileLoadsType(IntPtr thiz, int value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_maximumTextureSizeType(IntPtr thiz, int value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_minimumLevelType(IntPtr thiz, int value, IntPtr* reinteropException);
        /// <summary>
        /// name is set from an IntPtr handle, matching the handle-based get_name signatures
        /// declared for the other overlays.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_nameType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// The projection is passed as the BelsadexUrlTemplateRasterOverlayProjection enum by
        /// value. The URL template overlay has its own projection enum, separate from the one used
        /// by the tile service overlay below.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_projectionType(IntPtr thiz, BelsadexForUnity.BelsadexUrlTemplateRasterOverlayProjection value, IntPtr* reinteropException);
        /// <summary>
        /// The rectangle edge setters mirror the double getters above, so a value written and then
        /// read back keeps full double precision.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_rectangleEastType(IntPtr thiz, double value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_rectangleNorthType(IntPtr thiz, double value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_rectangleSouthType(IntPtr thiz, double value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_rectangleWestType(IntPtr thiz, double value, IntPtr* reinteropException);
        /// <summary>
        /// requestHeaders is replaced by passing a handle. Its ownership and lifetime are governed
        /// by whatever created the handle, not by this signature.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_requestHeadersType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// rootTilesX and rootTilesY setters take ints, matching their getters.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_rootTilesXType(IntPtr thiz, int value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_rootTilesYType(IntPtr thiz, int value, IntPtr* reinteropException);
        /// <summary>
        /// One-byte flag setter, matching the byte getter for the same property.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_showCreditsOnScreenType(IntPtr thiz, byte value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_specifyTilingSchemeType(IntPtr thiz, byte value, IntPtr* reinteropException);
        /// <summary>
        /// 64-bit setter for the cache size, so any long value crosses without narrowing.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_subTileCacheBytesType(IntPtr thiz, long value, IntPtr* reinteropException);
        /// <summary>
        /// templateUrl is set by handle, the counterpart of its IntPtr getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_templateUrlType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// Same int setter shape as tileWidth below. The two differ only in the property they
        /// address.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_tileHeightType(IntPtr thiz, int value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexUrlTemplateRasterOverlay_Property_set_tileWidthType(IntPtr thiz, int value, IntPtr* reinteropException);
        /// <summary>
        /// Method wrappers for the web map service overlay start here. They follow the same
        /// handle-plus-exception-slot shape as the property accessors, and the text after the
        /// method name is part of the type name as it stands. This one takes no argument and
        /// returns nothing.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// GetComponent returns the found component as an IntPtr handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate IntPtr BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// GetInstanceID returns the plain int id, so no handle conversion is needed.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// RemoveFromTileset has the same parameterless void shape as AddToTileset.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// StartCoroutine takes the routine as a handle argument placed between thiz and the
        /// exception slot, and returns another handle for the started coroutine.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate IntPtr BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType(IntPtr thiz, IntPtr routine, IntPtr* reinteropException);
        /// <summary>
        /// The equality operator is static, so there is no thiz. Both operands arrive as handles x
        /// and y, and the result is a one-byte flag.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate byte BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);
        /// <summary>
        /// Inequality has exactly the same signature as equality. Only the member it wraps differs.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate byte BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);
        /// <summary>
        /// Unlike its neighbours, this getter has no reinteropException parameter and takes only
        /// the handle. Under stdcall the callee pops a fixed number of argument bytes, so a caller
        /// that passed a third argument would leave the stack out of balance.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate IntPtr BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_NativeImplementationType(IntPtr thiz);
        /// <summary>
        /// The web map service property getters start here and mirror the URL template overlay's
        /// shape. baseUrl is returned as a handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate IntPtr BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_baseUrlType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// enabled is read back as a one-byte flag, matching the byte-valued set_enabled
        /// signatures.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate byte BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_enabledType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// gameObject is returned as a handle to the owning object.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate IntPtr BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_gameObjectType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// HideFlags returns the Unity enum directly, with the same integer width as its setter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate UnityEngine.HideFlags BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_hideFlagsType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// layers is returned as a handle. The web map tile service overlay below has a singular
        /// layer member instead, so the two types do not share this signature by name.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate IntPtr BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_layersType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate IntPtr BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_materialKeyType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The level, error, load and texture getters below keep the same widths as their setters:
        /// int for counts and levels, and float for screen-space error.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_maximumLevelType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// float, not double: it must stay four bytes to match set_maximumScreenSpaceError.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate float BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_maximumScreenSpaceErrorType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_maximumSimultaneousTileLoadsType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_maximumTextureSizeType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_minimumLevelType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// name is returned as an IntPtr handle, consistent with the other getters that return
        /// handles.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate IntPtr BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_nameType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// One-byte flag, as for the URL template overlay.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate byte BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_showCreditsOnScreenType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// 64-bit cache size, so values above 2,147,483,647 survive the round trip.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate long BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_subTileCacheBytesType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// tileHeight and tileWidth getters are int, the same as their setters at the end of this
        /// block.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_tileHeightType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_tileWidthType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// transform handle, the same shape as the URL template overlay's get_transform.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate IntPtr BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_get_transformType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The web map service setters start here. baseUrl is written by handle, the counterpart of
        /// its getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_baseUrlType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// One-byte flag in and void out. The value has the same width as the byte returned by
        /// get_enabled.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_enabledType(IntPtr thiz, byte value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_hideFlagsType(IntPtr thiz, UnityEngine.HideFlags value, IntPtr* reinteropException);
        /// <summary>
        /// layers is set by handle, matching the handle returned by get_layers.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_layersType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_materialKeyType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_maximumLevelType(IntPtr thiz, int value, IntPtr* reinteropException);
        /// <summary>
        /// float setter, paired with the float getter, so no precision is lost converting between
        /// the two.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_maximumScreenSpaceErrorType(IntPtr thiz, float value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_maximumSimultaneousTileLoadsType(IntPtr thiz, int value, IntPtr* reinteropException);
        /// <summary>
        /// int setter for texture size. Whether non-positive values are accepted depends on the
        /// setter that is called.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_maximumTextureSizeType(IntPtr thiz, int value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_minimumLevelType(IntPtr thiz, int value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_nameType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_showCreditsOnScreenType(IntPtr thiz, byte value, IntPtr* reinteropException);
        /// <summary>
        /// long setter, so the full 64-bit range is accepted.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_subTileCacheBytesType(IntPtr thiz, long value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_tileHeightType(IntPtr thiz, int value, IntPtr* reinteropException);
        /// <summary>
        /// Last web map service member: the int tileWidth setter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexWebMapServiceRasterOverlay_Property_set_tileWidthType(IntPtr thiz, int value, IntPtr* reinteropException);
        /// <summary>
        /// The web map tile service block repeats the web map service method set with the same
        /// signatures. Only the target type in the name changes.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// GetComponent returns a handle, as for the web map service overlay.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// GetInstanceID returns the int id directly.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// StartCoroutine takes and returns handles, with the routine placed before the exception
        /// slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType(IntPtr thiz, IntPtr routine, IntPtr* reinteropException);
        /// <summary>
        /// Static equality operator with handle operands x and y and a one-byte flag result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate byte BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);
        /// <summary>
        /// Inequality has the same signature as equality.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate byte BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(IntPtr x, IntPtr y, IntPtr* reinteropException);
        /// <summary>
        /// Like the web map service version, this getter takes only the handle and has no exception
        /// slot. The same stdcall argument-count rule applies.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_NativeImplementationType(IntPtr thiz);
        /// <summary>
        /// Property getters for the tile service overlay start here, beginning with baseUrl as a
        /// handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_baseUrlType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The enabled flag is returned as a byte.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate byte BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_enabledType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// format is specific to this overlay type and is returned as a handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_formatType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The gameObject handle, the same as for the other overlays.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_gameObjectType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// HideFlags returns the enum by value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate UnityEngine.HideFlags BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_hideFlagsType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// layer (singular) is returned as a handle. It is a different member from the web map
        /// service overlay's layers.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_layerType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The materialKey handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_materialKeyType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The level getters are 32-bit ints.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_maximumLevelType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// float getter, consistent with the four-byte screen-space error signatures elsewhere in
        /// this class.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate float BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_maximumScreenSpaceErrorType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_maximumSimultaneousTileLoadsType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// int texture size.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_maximumTextureSizeType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_minimumLevelType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// name handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_nameType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// projection is returned as this type's own
        /// BelsadexWebMapTileServiceRasterOverlayProjection enum, by value. It is not
        /// interchangeable with the URL template overlay's projection enum, even if the underlying
        /// widths match.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlayProjection BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_projectionType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The rectangle getters return double, the same shape as the URL template overlay's
        /// rectangle getters.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate double BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_rectangleEastType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The north edge, with the same double return and the exception slot as east.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate double BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_rectangleNorthType(IntPtr thiz, IntPtr* reinteropException);
    }
}
