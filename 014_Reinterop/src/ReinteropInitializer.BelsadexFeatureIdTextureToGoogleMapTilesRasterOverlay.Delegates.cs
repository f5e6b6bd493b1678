/*
 * Declares private delegate types nested in ReinteropInitializer, each describing the exact native
 * calling shape of one getter, setter, method call, operator or constructor of several
 * BelsadexForUnity types. Every type uses the Cdecl convention and passes only blittable data:
 * pointer-sized handles, fixed-width numbers, enums, bytes, and pointers to structs. Nearly every
 * signature ends with an IntPtr* slot named reinteropException; only the NativeImplementation
 * getters leave it out. Struct results come back through a caller-supplied pointer rather than the
 * return value, and struct arguments go in by address. The types only declare signatures, and
 * nothing in this part of the class invokes them.
 */
using System;
using System.Runtime.InteropServices;

namespace Reinterop
{
    internal partial class ReinteropInitializer
    {
        /// <summary>
        /// UnmanagedFunctionPointer with Cdecl tells the marshaller how a function pointer built
        /// from or wrapped in this delegate is called: the caller removes the arguments from the
        /// stack. The convention must match the native side exactly, or on 32-bit x86 the stack is
        /// left unbalanced after the call. This getter takes only the instance handle and, having
        /// no reinteropException slot, gives the callee no output channel besides its IntPtr
        /// result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexFeatureIdTexture_Property_get_NativeImplementationType(System.IntPtr thiz);

        /// <summary>
        /// thiz is the handle of the instance whose member is accessed and comes first in every
        /// instance-member signature here. Counts travel as long, a 64-bit signed integer, so the
        /// other side must use a 64-bit type too; a 32-bit int there would misread the value
        /// returned in registers.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate long BelsadexForUnity_BelsadexFeatureIdTexture_Property_get_featureCountType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// The label comes back as a plain IntPtr rather than string, so no automatic string
        /// marshalling happens on this call; turning the handle into text is up to the code that
        /// holds the delegate.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexFeatureIdTexture_Property_get_labelType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// A long is returned by value in registers under Cdecl, so no out pointer is needed,
        /// unlike the struct results further down.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate long BelsadexForUnity_BelsadexFeatureIdTexture_Property_get_nullFeatureIdType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Same 64-bit getter shape as the feature count; changing the width on one side alone
        /// would corrupt the value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate long BelsadexForUnity_BelsadexFeatureIdTexture_Property_get_propertyTableIndexType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Enums such as BelsadexFeatureIdTextureStatus are passed by value using their underlying
        /// integer type. Reordering or renumbering the enum members changes the meaning of values
        /// already agreed with native code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate BelsadexForUnity.BelsadexFeatureIdTextureStatus BelsadexForUnity_BelsadexFeatureIdTexture_Property_get_statusType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Setters mirror the getters: instance handle first, new value second, exception slot
        /// last. The value type matches the matching getter's return type (long here), so a value
        /// read and written back keeps its width.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexFeatureIdTexture_Property_set_featureCountType(System.IntPtr thiz, long value, System.IntPtr* reinteropException);

        /// <summary>
        /// The new label is passed as a handle, not a managed string, so the caller is responsible
        /// for producing it; the signature does not say which side releases it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexFeatureIdTexture_Property_set_labelType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexFeatureIdTexture_Property_set_nullFeatureIdType(System.IntPtr thiz, long value, System.IntPtr* reinteropException);

        /// <summary>
        /// Another long setter; the index keeps the same 64-bit width as its getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexFeatureIdTexture_Property_set_propertyTableIndexType(System.IntPtr thiz, long value, System.IntPtr* reinteropException);

        /// <summary>
        /// The status enum goes in by value as its underlying integer, the same rule the getter's
        /// comment states, so the enum numbering is part of this signature too.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexFeatureIdTexture_Property_set_statusType(System.IntPtr thiz, BelsadexForUnity.BelsadexFeatureIdTextureStatus value, System.IntPtr* reinteropException);

        /// <summary>
        /// A constructor has no thiz because there is no instance yet; its only parameter is the
        /// exception slot, and the result comes back as an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexFeature_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(System.IntPtr* reinteropException);

        /// <summary>
        /// Same shape as the other NativeImplementation getter: instance handle in, IntPtr out, no
        /// exception slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexFeature_Property_get_NativeImplementationType(System.IntPtr thiz);

        /// <summary>
        /// String-valued members such as className return IntPtr handles, so no marshalling
        /// conversion is applied at the boundary.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexFeature_Property_get_classNameType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexFeature_Property_get_featureTableNameType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// The properties value is returned as a single IntPtr handle, whatever the collection
        /// holds.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexFeature_Property_get_propertiesType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexFeature_Property_set_classNameType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexFeature_Property_set_featureTableNameType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        /// <summary>
        /// The setter takes the replacement properties value as a handle, with the same
        /// pointer-sized layout as the getter's result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexFeature_Property_set_propertiesType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        /// <summary>
        /// This method call takes nothing beyond the instance handle, and its result comes back as
        /// an IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexGeoreference_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// GetInstanceID returns int, a 32-bit value, unlike the 64-bit longs used for counts
        /// above; mixing the two widths would truncate or misread the result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexGeoreference_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// A void call with no arguments besides the instance, so the reinteropException slot is
        /// its only output channel.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGeoreference_CallMoveOrigin_1B2M2Y8AsgTpgAmY7PhCfgType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Both the routine argument and the result are handles, so the signature carries no
        /// information about the types behind them.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexGeoreference_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType(System.IntPtr thiz, System.IntPtr routine, System.IntPtr* reinteropException);

        /// <summary>
        /// Subscribing and unsubscribing are separate calls, add_changed here and remove_changed
        /// below, each passing the handler as an IntPtr value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGeoreference_Calladd_changed_lHaT5LN6vSYwmLLE2__7bOwType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        /// <summary>
        /// Operators are static, so they take two operand handles x and y instead of thiz. The
        /// result is a byte rather than bool: a byte stays a single blittable byte, whereas bool in
        /// a delegate signature is marshalled by default as a four-byte value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexGeoreference_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException);

        /// <summary>
        /// Inequality has its own delegate type with the same shape as equality; the two are not
        /// derived from each other here.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexGeoreference_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGeoreference_Callremove_changed_lHaT5LN6vSYwmLLE2__7bOwType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexGeoreference_Property_get_NativeImplementationType(System.IntPtr thiz);

        /// <summary>
        /// A double4x4 is sixteen doubles, 128 bytes, so instead of returning it by value the
        /// callee writes it through pReturnValue into storage the caller provides. The return type
        /// is void and the matrix arrives only through that pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGeoreference_Property_get_ecefToLocalMatrixType(System.IntPtr thiz, global::Unity.Mathematics.double4x4* pReturnValue, System.IntPtr* reinteropException);

        /// <summary>
        /// Scalar doubles such as the ECEF components are returned by value, so a single double
        /// crosses with no pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate double BelsadexForUnity_BelsadexGeoreference_Property_get_ecefXType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate double BelsadexForUnity_BelsadexGeoreference_Property_get_ecefYType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate double BelsadexForUnity_BelsadexGeoreference_Property_get_ecefZType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexGeoreference_Property_get_ellipsoidType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// The enabled state crosses as a byte for the same blittability reason as the operator
        /// results.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexGeoreference_Property_get_enabledType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexGeoreference_Property_get_gameObjectType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate double BelsadexForUnity_BelsadexGeoreference_Property_get_heightType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// HideFlags, a Unity enum, is passed as its underlying integer in the same way as the
        /// Belsadex enums.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate UnityEngine.HideFlags BelsadexForUnity_BelsadexGeoreference_Property_get_hideFlagsType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate double BelsadexForUnity_BelsadexGeoreference_Property_get_latitudeType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate double BelsadexForUnity_BelsadexGeoreference_Property_get_longitudeType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexGeoreference_Property_get_nameType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// The origin authority enum's numeric values are part of this signature, so renumbering
        /// its members changes what each side reads.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate BelsadexForUnity.BelsadexGeoreferenceOriginAuthority BelsadexForUnity_BelsadexGeoreference_Property_get_originAuthorityType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Same enum-by-value rule as the origin authority getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate BelsadexForUnity.BelsadexGeoreferenceOriginPlacement BelsadexForUnity_BelsadexGeoreference_Property_get_originPlacementType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate double BelsadexForUnity_BelsadexGeoreference_Property_get_scaleType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexGeoreference_Property_get_transformType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// ECEF setters take the new component as a double by value, matching the getters' width.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGeoreference_Property_set_ecefXType(System.IntPtr thiz, double value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGeoreference_Property_set_ecefYType(System.IntPtr thiz, double value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGeoreference_Property_set_ecefZType(System.IntPtr thiz, double value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGeoreference_Property_set_ellipsoidType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        /// <summary>
        /// The enabled setter takes a byte, matching the getter's byte result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGeoreference_Property_set_enabledType(System.IntPtr thiz, byte value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGeoreference_Property_set_heightType(System.IntPtr thiz, double value, System.IntPtr* reinteropException);

        /// <summary>
        /// HideFlags is written back by value as its underlying integer, matching the getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGeoreference_Property_set_hideFlagsType(System.IntPtr thiz, UnityEngine.HideFlags value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGeoreference_Property_set_latitudeType(System.IntPtr thiz, double value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGeoreference_Property_set_longitudeType(System.IntPtr thiz, double value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGeoreference_Property_set_nameType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        /// <summary>
        /// Enum setters pass the value as its underlying integer, so both sides must agree on the
        /// enum numbering.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGeoreference_Property_set_originAuthorityType(System.IntPtr thiz, BelsadexForUnity.BelsadexGeoreferenceOriginAuthority value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGeoreference_Property_set_originPlacementType(System.IntPtr thiz, BelsadexForUnity.BelsadexGeoreferenceOriginPlacement value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGeoreference_Property_set_scaleType(System.IntPtr thiz, double value, System.IntPtr* reinteropException);

        /// <summary>
        /// GlobeAnchor repeats the method-call shapes declared for BelsadexGeoreference, each as
        /// its own delegate type.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexGlobeAnchor_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexGlobeAnchor_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexGlobeAnchor_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType(System.IntPtr thiz, System.IntPtr routine, System.IntPtr* reinteropException);

        /// <summary>
        /// Another argument-less void call; only the exception slot can carry anything back.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGlobeAnchor_CallUpdateGeoreferenceIfNecessary_1B2M2Y8AsgTpgAmY7PhCfgType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Static operator shape again: two operand handles, a byte result, and no thiz.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexGlobeAnchor_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexGlobeAnchor_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException);

        /// <summary>
        /// Field accessors use the same shapes as property accessors: handle in, then a value or
        /// out pointer, with the exception slot last.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexGlobeAnchor_Field_get__georeferenceType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Unlike the other struct getters, this one both returns a byte and writes a double3
        /// through pReturnValue, so a caller has two outputs to read; the signature itself does not
        /// give the byte a meaning.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexGlobeAnchor_Field_get__lastEllipsoidRadiiType(System.IntPtr thiz, global::Unity.Mathematics.double3* pReturnValue, System.IntPtr* reinteropException);

        /// <summary>
        /// A Vector3 is three floats, 12 bytes, written into caller storage through pReturnValue,
        /// the same pattern as the double-precision structs.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGlobeAnchor_Field_get__lastLocalPositionType(System.IntPtr thiz, global::UnityEngine.Vector3* pReturnValue, System.IntPtr* reinteropException);

        /// <summary>
        /// A Quaternion is four floats, 16 bytes, returned through pReturnValue in the same way.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGlobeAnchor_Field_get__lastLocalRotationType(System.IntPtr thiz, global::UnityEngine.Quaternion* pReturnValue, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGlobeAnchor_Field_get__lastLocalScaleType(System.IntPtr thiz, global::UnityEngine.Vector3* pReturnValue, System.IntPtr* reinteropException);

        /// <summary>
        /// Byte-typed field getter; the value crosses as one blittable byte.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexGlobeAnchor_Field_get__lastLocalsAreValidType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexGlobeAnchor_Field_get__localToGlobeFixedMatrixIsValidType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Field getter for the matrix, with the same 128-byte out-pointer pattern as the property
        /// getter further down; the two are separate delegate types.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGlobeAnchor_Field_get__localToGlobeFixedMatrixType(System.IntPtr thiz, global::Unity.Mathematics.double4x4* pReturnValue, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGlobeAnchor_Field_set__georeferenceType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        /// <summary>
        /// Struct arguments go in by address: the callee reads the double3, three doubles or 24
        /// bytes, from caller memory, so the pointer has to stay valid until the call returns.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGlobeAnchor_Field_set__lastEllipsoidRadiiType(System.IntPtr thiz, global::Unity.Mathematics.double3* value, System.IntPtr* reinteropException);

        /// <summary>
        /// The Vector3 is passed by pointer rather than copied into the argument list.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGlobeAnchor_Field_set__lastLocalPositionType(System.IntPtr thiz, global::UnityEngine.Vector3* value, System.IntPtr* reinteropException);

        /// <summary>
        /// The Quaternion setter uses the same pointer-in pattern as the Vector3 setters.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGlobeAnchor_Field_set__lastLocalRotationType(System.IntPtr thiz, global::UnityEngine.Quaternion* value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGlobeAnchor_Field_set__lastLocalScaleType(System.IntPtr thiz, global::UnityEngine.Vector3* value, System.IntPtr* reinteropException);

        /// <summary>
        /// Byte-typed field setter, matching its getter's single-byte layout.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGlobeAnchor_Field_set__lastLocalsAreValidType(System.IntPtr thiz, byte value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGlobeAnchor_Field_set__localToGlobeFixedMatrixIsValidType(System.IntPtr thiz, byte value, System.IntPtr* reinteropException);

        /// <summary>
        /// The 128-byte matrix is passed by pointer; the callee reads it from caller memory during
        /// the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGlobeAnchor_Field_set__localToGlobeFixedMatrixType(System.IntPtr thiz, global::Unity.Mathematics.double4x4* value, System.IntPtr* reinteropException);

        /// <summary>
        /// Property getters returning a byte follow the same one-byte convention as the fields.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexGlobeAnchor_Property_get_adjustOrientationForGlobeWhenMovingType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexGlobeAnchor_Property_get_detectTransformChangesType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexGlobeAnchor_Property_get_enabledType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// The game object comes back as an IntPtr handle, like the other reference-type results.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexGlobeAnchor_Property_get_gameObjectType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate UnityEngine.HideFlags BelsadexForUnity_BelsadexGlobeAnchor_Property_get_hideFlagsType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Property counterpart to the matrix field getter, with its own distinct delegate type and
        /// the same out-pointer layout.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGlobeAnchor_Property_get_localToGlobeFixedMatrixType(System.IntPtr thiz, global::Unity.Mathematics.double4x4* pReturnValue, System.IntPtr* reinteropException);

        /// <summary>
        /// The three coordinates arrive packed in one double3 written through pReturnValue rather
        /// than as three separate calls.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGlobeAnchor_Property_get_longitudeLatitudeHeightType(System.IntPtr thiz, global::Unity.Mathematics.double3* pReturnValue, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexGlobeAnchor_Property_get_nameType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Same double3 out-pointer pattern as the longitude/latitude/height getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGlobeAnchor_Property_get_positionGlobeFixedType(System.IntPtr thiz, global::Unity.Mathematics.double3* pReturnValue, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexGlobeAnchor_Property_get_transformType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Byte setter mirroring the byte getter above.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGlobeAnchor_Property_set_adjustOrientationForGlobeWhenMovingType(System.IntPtr thiz, byte value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGlobeAnchor_Property_set_detectTransformChangesType(System.IntPtr thiz, byte value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGlobeAnchor_Property_set_enabledType(System.IntPtr thiz, byte value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGlobeAnchor_Property_set_hideFlagsType(System.IntPtr thiz, UnityEngine.HideFlags value, System.IntPtr* reinteropException);

        /// <summary>
        /// The matrix setter takes a pointer to caller-owned storage, mirroring the getter's out
        /// pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGlobeAnchor_Property_set_localToGlobeFixedMatrixType(System.IntPtr thiz, global::Unity.Mathematics.double4x4* value, System.IntPtr* reinteropException);

        /// <summary>
        /// The double3 is read from caller memory through the value pointer during the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGlobeAnchor_Property_set_longitudeLatitudeHeightType(System.IntPtr thiz, global::Unity.Mathematics.double3* value, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGlobeAnchor_Property_set_nameType(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException);

        /// <summary>
        /// Same double3 pointer-in setter shape as the longitude/latitude/height setter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGlobeAnchor_Property_set_positionGlobeFixedType(System.IntPtr thiz, global::Unity.Mathematics.double3* value, System.IntPtr* reinteropException);

        /// <summary>
        /// The overlay's tileset calls take only the instance handle and return nothing, so the
        /// exception slot is their only output.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfgType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(System.IntPtr thiz, System.IntPtr* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Same argument-less void shape as AddToTileset.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfgType(System.IntPtr thiz, System.IntPtr* reinteropException);

        /// <summary>
        /// Same handle-in, handle-out shape as the StartCoroutine delegates declared for the other
        /// types.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType(System.IntPtr thiz, System.IntPtr routine, System.IntPtr* reinteropException);

        /// <summary>
        /// Static equality for the overlay type: two operand handles and a byte result, like the
        /// other operator delegates.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException);
    }
}
