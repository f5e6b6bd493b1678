/*
 * Declares the delegate signatures that ReinteropInitializer uses to exchange function pointers
 * with native code for property accessors, constructors, operators and method calls, from
 * BelsadexPolygonRasterOverlay through BelsadexSampleHeightResult in ordinal order of their names.
 * Each is a private nested type marked Cdecl, so a delegate of that type turned into a function
 * pointer uses the C calling convention, where the caller cleans the stack. Managed objects,
 * strings and collections cross only as IntPtr handles, booleans as single bytes, and struct
 * values through pointers, while enums and numbers go by value. All but one signature end with an
 * IntPtr* slot named for exceptions, which the callee can write through alongside or instead of
 * its return value.
 */
namespace Reinterop
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    internal partial class ReinteropInitializer
    {
        /// <summary>
        /// thiz is an untyped IntPtr, so nothing in the signature ties it to a
        /// BelsadexPolygonRasterOverlay, and the marshaller will not reject a handle to another
        /// type. The Int32 value is blittable and is copied as is, with no conversion on either
        /// side.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_maximumTextureSizeType(System.IntPtr thiz, System.Int32 value, System.IntPtr* reinteropException);

        /// <summary>
        /// The new name arrives as an IntPtr handle rather than a string, so the runtime does no
        /// string marshalling here. Whatever the handle refers to is read by the code on each side,
        /// not by the interop layer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_nameType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        /// <summary>
        /// The polygons value is a handle to an object, not an inline array, so the signature stays
        /// fixed no matter how many polygons the object holds.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_polygonsType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        /// <summary>
        /// The flag is a System.Byte rather than bool. bool is not blittable, and its default
        /// interop size differs between contexts, while a single byte gives both sides one fixed
        /// layout.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_showCreditsOnScreenType(System.IntPtr thiz, System.Byte value, System.IntPtr* reinteropException);

        /// <summary>
        /// The cache size is a 64-bit value, so a size past Int32.MaxValue, such as 4294967296
        /// bytes, passes without truncation. The matching getter on BelsadexRasterOverlay further
        /// down uses the same width.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_subTileCacheBytesType(System.IntPtr thiz, System.Int64 value, System.IntPtr* reinteropException);

        /// <summary>
        /// Only the instance handle is passed and there is no type argument, so whichever component
        /// type is fetched is fixed by the function this delegate targets, not chosen at the call.
        /// The component comes back as a handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexPrimitiveFeatures_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// The instance ID comes back by value as a 32-bit integer, so no handle has to be resolved
        /// to read it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.Int32 BelsadexForUnity_BelsadexPrimitiveFeatures_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// The routine goes in and the started coroutine comes out, both as IntPtr handles, and
        /// neither is a typed reference that the marshaller could check.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexPrimitiveFeatures_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType(System.IntPtr thiz, System.IntPtr routine, System.IntPtr* reinteropException);

        /// <summary>
        /// There is no thiz, and x and y are both handles, which matches a static operator. The
        /// result is a Byte for the same blittability reason as the boolean setters.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.Byte BelsadexForUnity_BelsadexPrimitiveFeatures_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException);

        /// <summary>
        /// Has exactly the same parameter list as the equality delegate but is a separate delegate
        /// type, so each operator is bound to its own function pointer and the two cannot be mixed
        /// up by type.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.Byte BelsadexForUnity_BelsadexPrimitiveFeatures_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException);

        /// <summary>
        /// Getter counterpart of the enabled setter further down, returning the flag as a single
        /// byte.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.Byte BelsadexForUnity_BelsadexPrimitiveFeatures_Property_get_enabledType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// The feature ID sets come back as a handle to an object, not as a count or an inline
        /// array.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexPrimitiveFeatures_Property_get_featureIdSetsType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Unity objects such as the GameObject cross only as handles, so the native side never
        /// holds a managed reference directly.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexPrimitiveFeatures_Property_get_gameObjectType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// UnityEngine.HideFlags is returned by value as an enum, so its underlying integer size
        /// and values have to agree with what the native side reads.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate global::UnityEngine.HideFlags BelsadexForUnity_BelsadexPrimitiveFeatures_Property_get_hideFlagsType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Unlike the name setters, which take a handle, this getter returns one. What the handle
        /// refers to and how long it stays valid are not fixed by the signature.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexPrimitiveFeatures_Property_get_nameType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Returns the transform as a handle, with the same shape as the gameObject getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexPrimitiveFeatures_Property_get_transformType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Mirrors get_enabled: the new state goes in as one byte.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPrimitiveFeatures_Property_set_enabledType(System.IntPtr thiz, System.Byte value, System.IntPtr* reinteropException);

        /// <summary>
        /// Takes the feature ID sets as a handle, so replacing them passes a reference to an
        /// object, not element data.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPrimitiveFeatures_Property_set_featureIdSetsType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        /// <summary>
        /// Passes HideFlags by value, the mirror of the getter above.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPrimitiveFeatures_Property_set_hideFlagsType(System.IntPtr thiz, global::UnityEngine.HideFlags value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPrimitiveFeatures_Property_set_nameType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        /// <summary>
        /// Takes nothing but the exception slot, which matches a parameterless constructor, and the
        /// new BelsadexPropertyArray comes back as an IntPtr handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexPropertyArray_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(System.IntPtr* reinteropException);

        /// <summary>
        /// The BelsadexMetadataValueType getter writes its result through pReturnValue and returns
        /// void. The setter at line 82 also receives the value through a pointer. The struct goes
        /// through a pointer in both directions, unlike the enums and primitives elsewhere in this
        /// file, which are passed directly.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPropertyArray_Property_get_elementValueTypeType(System.IntPtr thiz, global::BelsadexForUnity.BelsadexMetadataValueType* pReturnValue, System.IntPtr* reinteropException);

        /// <summary>
        /// The values come back as an IntPtr handle, while the struct-typed elementValueType beside
        /// it needs a caller-supplied pReturnValue buffer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexPropertyArray_Property_get_valuesType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// The callee reads the struct through value during the call, so the pointer has to refer
        /// to initialized, readable memory until the call returns.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPropertyArray_Property_set_elementValueTypeType(System.IntPtr thiz, global::BelsadexForUnity.BelsadexMetadataValueType* value, System.IntPtr* reinteropException);

        /// <summary>
        /// Replaces the array contents by handle. The elementValueType setter is separate, so the
        /// two can be set in either order through these signatures.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPropertyArray_Property_set_valuesType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        /// <summary>
        /// Parameterless constructor shape again: only the exception slot goes in, and a handle to
        /// the new BelsadexPropertyTableProperty comes out.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexPropertyTableProperty_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(System.IntPtr* reinteropException);

        /// <summary>
        /// The only signature here without the exception slot, and so the only one without unsafe,
        /// which is needed only for pointer parameters. The returned IntPtr is the callee's only
        /// output.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate System.IntPtr BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_NativeImplementationType(System.IntPtr thiz);

        /// <summary>
        /// Array size is a signed 64-bit count and is returned by value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.Int64 BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_arraySizeType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// defaultValue, max, min, noData, offset and scale all return IntPtr handles rather than
        /// numbers, so none of these signatures fixes a numeric element type. The contents depend
        /// on the object behind the handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_defaultValueType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// isNormalized crosses as one byte, the same encoding used for the enabled and
        /// showCreditsOnScreen flags.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.Byte BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_isNormalizedType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Same handle shape as defaultValue, so a caller cannot tell from the signature which
        /// numeric type the maximum holds.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_maxType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_minType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_noDataType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_offsetType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_scaleType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Size is a signed 64-bit value, matching the width of arraySize and of the table count.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.Int64 BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_sizeType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// BelsadexPropertyTablePropertyStatus is passed by value as an enum. Its integer values have
        /// to match the native enum one for one.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate global::BelsadexForUnity.BelsadexPropertyTablePropertyStatus BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_statusType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Same pointer-return shape as the elementValueType getter. The caller supplies the
        /// storage that pReturnValue points to, and it must stay writable for the whole call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_valueTypeType(System.IntPtr thiz, global::BelsadexForUnity.BelsadexMetadataValueType* pReturnValue, System.IntPtr* reinteropException);

        /// <summary>
        /// Width matches the arraySize getter, so a value read and written back round-trips without
        /// narrowing.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_arraySizeType(System.IntPtr thiz, System.Int64 value, System.IntPtr* reinteropException);

        /// <summary>
        /// Each handle-valued setter from here to scale takes the new value as an object handle,
        /// which is the mirror of the getters above.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_defaultValueType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_isNormalizedType(System.IntPtr thiz, System.Byte value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_maxType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_minType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_noDataType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_offsetType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_scaleType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        /// <summary>
        /// Takes the size as Int64, so any value the getter returns can be written back unchanged.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_sizeType(System.IntPtr thiz, System.Int64 value, System.IntPtr* reinteropException);

        /// <summary>
        /// The status enum is passed by value. Its integer values have to match the native enum, as
        /// they do for the getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_statusType(System.IntPtr thiz, global::BelsadexForUnity.BelsadexPropertyTablePropertyStatus value, System.IntPtr* reinteropException);

        /// <summary>
        /// Passes the struct by pointer, as the BelsadexPropertyArray setter does, so the
        /// pointed-to value must be initialized before the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_valueTypeType(System.IntPtr thiz, global::BelsadexForUnity.BelsadexMetadataValueType* value, System.IntPtr* reinteropException);

        /// <summary>
        /// Returns nothing and takes only the instance, so any failure during disposal can surface
        /// only through the exception slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPropertyTable_CallDisposeProperties_1B2M2Y8AsgTpgAmY7PhCfgType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Parameterless constructor for BelsadexPropertyTable, returning a handle to the new
        /// table.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexPropertyTable_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(System.IntPtr* reinteropException);

        /// <summary>
        /// The property count is a signed 64-bit value, the same width as the property size and
        /// arraySize.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.Int64 BelsadexForUnity_BelsadexPropertyTable_Property_get_countType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexPropertyTable_Property_get_nameType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// The property collection comes back as one handle, and its length is not part of the
        /// signature.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexPropertyTable_Property_get_propertiesType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// BelsadexPropertyTableStatus is a different enum type from the property-level status, so
        /// the two cannot be substituted for each other in these signatures.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate global::BelsadexForUnity.BelsadexPropertyTableStatus BelsadexForUnity_BelsadexPropertyTable_Property_get_statusType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPropertyTable_Property_set_countType(System.IntPtr thiz, System.Int64 value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPropertyTable_Property_set_nameType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPropertyTable_Property_set_propertiesType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexPropertyTable_Property_set_statusType(System.IntPtr thiz, global::BelsadexForUnity.BelsadexPropertyTableStatus value, System.IntPtr* reinteropException);

        /// <summary>
        /// Takes the failing overlay and the message as handles, the load type as an enum by value
        /// and the HTTP status as Int64. An HTTP status such as 404 crosses as the Int64 404.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexRasterOverlayLoadFailureDetails_Construct___R__AqUOiZnUHIgxRnspXXwType(System.IntPtr overlay, global::BelsadexForUnity.BelsadexRasterOverlayLoadType type, System.Int64 httpStatusCode, System.IntPtr message, System.IntPtr* reinteropException);

        /// <summary>
        /// Takes only the instance and returns nothing, so the call acts purely by side effect.
        /// RemoveFromTileset below has the identical shape.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfgType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// No thiz, so this targets a static method. The details arrive as the same IntPtr handle
        /// shape that the failure-details constructor above returns.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexRasterOverlay_CallBroadcastBelsadexRasterOverlayLoadFailure_wzyCuVNVqUYPXthsoxKvywType(System.IntPtr details, System.IntPtr* reinteropException);

        /// <summary>
        /// Same shape as the BelsadexPrimitiveFeatures GetComponent delegate. The component type is
        /// not an argument.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.Int32 BelsadexForUnity_BelsadexRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Identical signature to AddToTileset, so only the bound target distinguishes the two
        /// function pointers.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfgType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Routine in and coroutine out, both as handles, the same as on BelsadexPrimitiveFeatures.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType(System.IntPtr thiz, System.IntPtr routine, System.IntPtr* reinteropException);

        /// <summary>
        /// Static operator shape: two operand handles, no instance, and the result as a byte.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.Byte BelsadexForUnity_BelsadexRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.Byte BelsadexForUnity_BelsadexRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.Byte BelsadexForUnity_BelsadexRasterOverlay_Property_get_enabledType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexRasterOverlay_Property_get_gameObjectType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate global::UnityEngine.HideFlags BelsadexForUnity_BelsadexRasterOverlay_Property_get_hideFlagsType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// The material key is returned as a handle, not as a string or number, so its
        /// representation depends on the object behind it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexRasterOverlay_Property_get_materialKeyType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// The screen-space error crosses as a 32-bit float by value, so a value with more
        /// precision than float holds is already rounded before it gets here.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.Single BelsadexForUnity_BelsadexRasterOverlay_Property_get_maximumScreenSpaceErrorType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// The simultaneous tile load limit is a 32-bit integer by value. Nothing in the signature
        /// bounds it, so a negative number passes through unchanged.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.Int32 BelsadexForUnity_BelsadexRasterOverlay_Property_get_maximumSimultaneousTileLoadsType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.Int32 BelsadexForUnity_BelsadexRasterOverlay_Property_get_maximumTextureSizeType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexRasterOverlay_Property_get_nameType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.Byte BelsadexForUnity_BelsadexRasterOverlay_Property_get_showCreditsOnScreenType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Reads back the 64-bit cache size that the setter below writes, so values past
        /// Int32.MaxValue round-trip.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.Int64 BelsadexForUnity_BelsadexRasterOverlay_Property_get_subTileCacheBytesType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexRasterOverlay_Property_get_transformType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexRasterOverlay_Property_set_enabledType(System.IntPtr thiz, System.Byte value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexRasterOverlay_Property_set_hideFlagsType(System.IntPtr thiz, global::UnityEngine.HideFlags value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexRasterOverlay_Property_set_materialKeyType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        /// <summary>
        /// Setter mirror of the float getter. A double argument has to be narrowed to Single before
        /// the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexRasterOverlay_Property_set_maximumScreenSpaceErrorType(System.IntPtr thiz, System.Single value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexRasterOverlay_Property_set_maximumSimultaneousTileLoadsType(System.IntPtr thiz, System.Int32 value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexRasterOverlay_Property_set_maximumTextureSizeType(System.IntPtr thiz, System.Int32 value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexRasterOverlay_Property_set_nameType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexRasterOverlay_Property_set_showCreditsOnScreenType(System.IntPtr thiz, System.Byte value, System.IntPtr* reinteropException);

        /// <summary>
        /// Uses the same width as the BelsadexPolygonRasterOverlay setter at the top, so both
        /// overlay types accept sizes past four gigabytes.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexRasterOverlay_Property_set_subTileCacheBytesType(System.IntPtr thiz, System.Int64 value, System.IntPtr* reinteropException);

        /// <summary>
        /// BelsadexRuntimeSettings gets the instance ID and operators but none of the component
        /// accessors, which matches what its delegates here expose.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.Int32 BelsadexForUnity_BelsadexRuntimeSettings_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.Byte BelsadexForUnity_BelsadexRuntimeSettings_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.Byte BelsadexForUnity_BelsadexRuntimeSettings_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate global::UnityEngine.HideFlags BelsadexForUnity_BelsadexRuntimeSettings_Property_get_hideFlagsType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// No thiz, so this reads a static property, and the result is unsigned 64-bit. A value of
        /// 2^63 or more reads correctly only as unsigned, not through a signed Int64.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.UInt64 BelsadexForUnity_BelsadexRuntimeSettings_Property_get_maxItemsType(System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexRuntimeSettings_Property_get_nameType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Another static getter with only the exception slot, returning a signed 32-bit count.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.Int32 BelsadexForUnity_BelsadexRuntimeSettings_Property_get_requestsPerCachePruneType(System.IntPtr* reinteropException);

        /// <summary>
        /// Instance setter for hideFlags, passing the enum by value like the other hideFlags
        /// setters.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexRuntimeSettings_Property_set_hideFlagsType(System.IntPtr thiz, global::UnityEngine.HideFlags value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexRuntimeSettings_Property_set_nameType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        /// <summary>
        /// Parameterless constructor for BelsadexSampleHeightResult, returning a handle to the new
        /// result object.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexSampleHeightResult_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(System.IntPtr* reinteropException);

        /// <summary>
        /// The positions come back as one handle, so the number of sampled positions is not visible
        /// in the signature.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexSampleHeightResult_Property_get_longitudeLatitudeHeightPositionsType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Returns an IntPtr handle, not the byte used for single flags elsewhere, so this value is
        /// an object and not one boolean.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexSampleHeightResult_Property_get_sampleSuccessType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// The warnings come back as an object handle, in the same shape as the other result
        /// getters.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexSampleHeightResult_Property_get_warningsType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Replaces the positions by handle, the mirror of the getter above.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexSampleHeightResult_Property_set_longitudeLatitudeHeightPositionsType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        /// <summary>
        /// Takes an object handle, matching the getter's handle rather than a byte flag.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexSampleHeightResult_Property_set_sampleSuccessType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        /// <summary>
        /// Replaces the warnings by handle, completing the get and set pairs for the three result
        /// properties.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexSampleHeightResult_Property_set_warningsType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);
    }
}
