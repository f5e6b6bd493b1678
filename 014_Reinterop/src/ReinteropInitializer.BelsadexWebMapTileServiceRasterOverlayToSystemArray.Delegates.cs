/*
 * Declares, inside the partial ReinteropInitializer class, delegate types for function pointers
 * exchanged with unmanaged code, each fixed to the cdecl calling convention. Parameters and
 * returns are primitives, IntPtr or value types such as UnityEngine.HideFlags, so objects, strings
 * and delegates cross the boundary as pointer-sized values rather than managed references.
 * Instance members take their target first, as an IntPtr named thiz, and setters put the new value
 * between that target and the last parameter. Most signatures end with an IntPtr* named
 * reinteropException, a slot the function can write an IntPtr into for the caller to read after
 * the call returns. The few without that slot have no pointer parameter and so are not marked
 * unsafe.
 */
using System;
using System.Runtime.InteropServices;
using Unity.Mathematics;
using Object = UnityEngine.Object;

namespace Reinterop
{
    internal partial class ReinteropInitializer
    {
        /// <summary>
        /// Cdecl makes the caller clean up the stack, which matters on 32-bit x86 where conventions
        /// differ; the native side must use the same convention or the stack is corrupted. The
        /// double comes back by value with no conversion, because double has the same layout on
        /// both sides.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate double BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_rectangleSouthType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate double BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_rectangleWestType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The tile counts come back as a 32-bit int; a native side that uses another width must
        /// convert before returning.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_rootTilesXType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_rootTilesYType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// These flag getters return a byte, whose one-byte layout is the same on both sides,
        /// whereas default interop marshaling of bool uses a four-byte value; the caller decides
        /// how a byte maps to true or false.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_showCreditsOnScreenType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_specifyTileMatrixSetLabelsType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_specifyTilingSchemeType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_specifyZoomLevelsType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// An IntPtr return carries a pointer-sized value, not a managed object; what it points at
        /// and who must release it is decided by the code that calls through this delegate.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_styleType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// A long keeps all 64 bits of a byte count, so sizes above int.MaxValue (2,147,483,647)
        /// are not cut off.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate long BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_subTileCacheBytesType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_tileHeightType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Like the other IntPtr getters, this returns an opaque pointer-sized value, so the caller
        /// must turn it back into something usable.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_tileMatrixSetIDType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_tileMatrixSetLabelPrefixType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_tileMatrixSetLabelsType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_tileWidthType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_transformType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Setter shape: the target first, then the new value, then the slot. Arguments are matched
        /// by position, so changing this order breaks any function pointer already bound to it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_baseUrlType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// The value is passed as a byte, mirroring the byte returned by the flag getters, so a set
        /// followed by a get moves the same one-byte value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_enabledType(IntPtr thiz, byte value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_formatType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// A Unity enum is passed as its underlying integer type, so both sides must agree on the
        /// numeric values of its members.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_hideFlagsType(IntPtr thiz, UnityEngine.HideFlags value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_layerType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_materialKeyType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_maximumLevelType(IntPtr thiz, int value, IntPtr* reinteropException);
        /// <summary>
        /// The screen-space error setter takes a 32-bit float, while the rectangle setters below
        /// take 64-bit doubles; a native side that swaps the two would read the wrong bytes.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_maximumScreenSpaceErrorType(IntPtr thiz, float value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_maximumSimultaneousTileLoadsType(IntPtr thiz, int value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_maximumTextureSizeType(IntPtr thiz, int value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_minimumLevelType(IntPtr thiz, int value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_nameType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// The projection value is passed by value as its declared type, so its layout must match
        /// what the native side expects.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_projectionType(IntPtr thiz, BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlayProjection value, IntPtr* reinteropException);
        /// <summary>
        /// The rectangle setters take double to match the double rectangle getters, so a value
        /// written and then read back keeps full precision.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_rectangleEastType(IntPtr thiz, double value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_rectangleNorthType(IntPtr thiz, double value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_rectangleSouthType(IntPtr thiz, double value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_rectangleWestType(IntPtr thiz, double value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_rootTilesXType(IntPtr thiz, int value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_rootTilesYType(IntPtr thiz, int value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_showCreditsOnScreenType(IntPtr thiz, byte value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_specifyTileMatrixSetLabelsType(IntPtr thiz, byte value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_specifyTilingSchemeType(IntPtr thiz, byte value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_specifyZoomLevelsType(IntPtr thiz, byte value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_styleType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// The setter takes a long, matching the 64-bit getter above, so a byte count can go
        /// through a set and a get without narrowing.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_subTileCacheBytesType(IntPtr thiz, long value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_tileHeightType(IntPtr thiz, int value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_tileMatrixSetIDType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_tileMatrixSetLabelPrefixType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_tileMatrixSetLabelsType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_tileWidthType(IntPtr thiz, int value, IntPtr* reinteropException);
        /// <summary>
        /// HeaderEntry's accessors are marked Field rather than Property in their names but have
        /// the same shape as the property accessors: a target, an optional value, and the slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_HeaderEntry_Field_get_NameType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_HeaderEntry_Field_get_ValueType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_HeaderEntry_Field_set_NameType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_HeaderEntry_Field_set_ValueType(IntPtr thiz, IntPtr value, IntPtr* reinteropException);
        /// <summary>
        /// No thiz parameter here: the call takes just a UnityEngine.RuntimePlatform value and
        /// returns an IntPtr, so no instance handle is involved.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_Helpers_CallToString__8pn__Nas4aiRxhf1NkpeKgType(UnityEngine.RuntimePlatform value, IntPtr* reinteropException);
        /// <summary>
        /// The return is an IntPtr, so the enumerator reaches the caller as a pointer-sized value,
        /// not a managed IEnumerator.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_NativeCoroutine_CallGetEnumerator_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// The constructor shape takes no thiz, only its arguments and the slot, and returns the
        /// new object as an IntPtr; here the one argument is itself a pointer-sized callback value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_NativeCoroutine_Construct_cIsazMJakk__Bsh3eD72HgQType(IntPtr callback, IntPtr* reinteropException);
        /// <summary>
        /// Disposal returns nothing, so any failure can be reported only through the slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_NativeDownloadHandler_CallDispose_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// A parameterless constructor takes only the slot and returns the new instance as an
        /// IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_NativeDownloadHandler_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr* reinteropException);
        /// <summary>
        /// This getter has no slot parameter and, having no pointer parameters, needs no unsafe
        /// modifier; it has no way to report a failure to its caller.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr BelsadexForUnity_NativeDownloadHandler_Property_get_NativeImplementationType(IntPtr thiz);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr BelsadexForUnity_TestGltfModel_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr BelsadexForUnity_TestGltfModel_Property_get_NativeImplementationType(IntPtr thiz);
        /// <summary>
        /// Takes only the slot, so the slot is the only output this call can produce.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_TestReinterop_CallThrowAnException_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr* reinteropException);
        /// <summary>
        /// The handle functions pass handles as IntPtr: copy takes an existing handle and returns
        /// another IntPtr, and create takes an object value as IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr Reinterop_ObjectHandleUtility_CallCopyHandle_Lk0gUmdC13dRVZ_MAT71egType(IntPtr handle, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr Reinterop_ObjectHandleUtility_CallCreateHandle_vjOnn8y5DjvqKs3467vAJQType(IntPtr o, IntPtr* reinteropException);
        /// <summary>
        /// Freeing returns nothing; errors can surface only through the slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void Reinterop_ObjectHandleUtility_CallFreeHandle_Lk0gUmdC13dRVZ_MAT71egType(IntPtr handle, IntPtr* reinteropException);
        /// <summary>
        /// The query comes back as a byte, like the other boolean-style returns in this file,
        /// rather than as a marshaled bool.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte Reinterop_ObjectHandleUtility_CallIsAppDomainFinalizingForUnload_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr* reinteropException);
        /// <summary>
        /// The message arrives as an IntPtr and the new instance is returned as an IntPtr,
        /// following the general constructor shape.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr Reinterop_ReinteropException_Construct_XwA9a8yCTL1RNh1m2OT3bAType(IntPtr message, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr Reinterop_ReinteropException_Property_get_MessageType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// Delegate-type bindings come as a set: invoke, two equality and two inequality
        /// comparisons, combine, create, dispose and remove. This set's invoke takes one extra
        /// IntPtr argument, named obj.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void System_ActionA2lFbwI_1jdffaYu1u_OZg_CallInvoke_GZtSECpzDV__dvLP8ujKEdAType(IntPtr thiz, IntPtr obj, IntPtr* reinteropException);
        /// <summary>
        /// The two equality signatures differ only in their name suffixes; both take two IntPtr
        /// operands and return the result as a byte.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte System_ActionA2lFbwI_1jdffaYu1u_OZg_Callop_Equality__iYzpyUo7S__gDd8L5jFzrgType(IntPtr d1, IntPtr d2, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte System_ActionA2lFbwI_1jdffaYu1u_OZg_Callop_Equality_a0RmOPC1vpOfulhhfnafBAType(IntPtr d1, IntPtr d2, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte System_ActionA2lFbwI_1jdffaYu1u_OZg_Callop_Inequality__iYzpyUo7S__gDd8L5jFzrgType(IntPtr d1, IntPtr d2, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte System_ActionA2lFbwI_1jdffaYu1u_OZg_Callop_Inequality_a0RmOPC1vpOfulhhfnafBAType(IntPtr d1, IntPtr d2, IntPtr* reinteropException);
        /// <summary>
        /// Combine, create, dispose and remove take no slot and are not unsafe; combine and remove
        /// take two IntPtr values and return a new IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr System_ActionA2lFbwI_1jdffaYu1u_OZg_CombineDelegatesType(IntPtr thiz, IntPtr rhs);
        /// <summary>
        /// Create takes a single IntPtr named callbackFunction and returns an IntPtr for the
        /// resulting delegate.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr System_ActionA2lFbwI_1jdffaYu1u_OZg_CreateDelegateType(IntPtr callbackFunction);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void System_ActionA2lFbwI_1jdffaYu1u_OZg_DisposeDelegateType(IntPtr thiz);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr System_ActionA2lFbwI_1jdffaYu1u_OZg_RemoveDelegateType(IntPtr thiz, IntPtr rhs);
        /// <summary>
        /// Same set of bindings as above, for an Action whose invoke takes only the target and the
        /// slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void System_Action_CallInvoke_1B2M2Y8AsgTpgAmY7PhCfgType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// As in the set above, equality and inequality each come in two signatures that differ
        /// only in their suffixes.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte System_Action_Callop_Equality__iYzpyUo7S__gDd8L5jFzrgType(IntPtr d1, IntPtr d2, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte System_Action_Callop_Equality_a0RmOPC1vpOfulhhfnafBAType(IntPtr d1, IntPtr d2, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte System_Action_Callop_Inequality__iYzpyUo7S__gDd8L5jFzrgType(IntPtr d1, IntPtr d2, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte System_Action_Callop_Inequality_a0RmOPC1vpOfulhhfnafBAType(IntPtr d1, IntPtr d2, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr System_Action_CombineDelegatesType(IntPtr thiz, IntPtr rhs);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr System_Action_CreateDelegateType(IntPtr callbackFunction);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void System_Action_DisposeDelegateType(IntPtr thiz);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr System_Action_RemoveDelegateType(IntPtr thiz, IntPtr rhs);
        /// <summary>
        /// Array bindings follow one pattern per element type: a size constructor, an indexed
        /// getter, a Length getter and an indexed setter. Only the getters take the slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr System_Array15eSlqDLksZG1Mz9C9wH0GQ_Constructor_SizeType(int size);
        /// <summary>
        /// The getter takes the target, an int index, and the slot, and returns the element in its
        /// native width, here IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate IntPtr System_Array15eSlqDLksZG1Mz9C9wH0GQ_Property_get_ItemType(IntPtr thiz, int index, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int System_Array15eSlqDLksZG1Mz9C9wH0GQ_Property_get_LengthType(IntPtr thiz, IntPtr* reinteropException);
        /// <summary>
        /// SetItem takes no slot and is not unsafe, so a bad index or value has no error channel
        /// through this signature.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void System_Array15eSlqDLksZG1Mz9C9wH0GQ_SetItemType(IntPtr thiz, int index, IntPtr value);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr System_Array1MBtBK1mXIBTNjX2x6wWB4A_Constructor_SizeType(int size);
        /// <summary>
        /// In this group the elements are double, so get_Item and SetItem both use double.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate double System_Array1MBtBK1mXIBTNjX2x6wWB4A_Property_get_ItemType(IntPtr thiz, int index, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int System_Array1MBtBK1mXIBTNjX2x6wWB4A_Property_get_LengthType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void System_Array1MBtBK1mXIBTNjX2x6wWB4A_SetItemType(IntPtr thiz, int index, double value);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr System_Array1YAIddHPxvLNUfgMxRDxChw_Constructor_SizeType(int size);
        /// <summary>
        /// In this group the elements are 16-bit unsigned values, so get_Item and SetItem both use
        /// ushort.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate ushort System_Array1YAIddHPxvLNUfgMxRDxChw_Property_get_ItemType(IntPtr thiz, int index, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int System_Array1YAIddHPxvLNUfgMxRDxChw_Property_get_LengthType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void System_Array1YAIddHPxvLNUfgMxRDxChw_SetItemType(IntPtr thiz, int index, ushort value);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr System_Array1pM548QZCUxI2wzfvPOLfWw_Constructor_SizeType(int size);
        /// <summary>
        /// In this group the elements are byte, so get_Item and SetItem both use byte.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte System_Array1pM548QZCUxI2wzfvPOLfWw_Property_get_ItemType(IntPtr thiz, int index, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int System_Array1pM548QZCUxI2wzfvPOLfWw_Property_get_LengthType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void System_Array1pM548QZCUxI2wzfvPOLfWw_SetItemType(IntPtr thiz, int index, byte value);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr System_Array1tbwVrS8ju1pEiVysliZsJA_Constructor_SizeType(int size);
        /// <summary>
        /// In this group the elements are int, so get_Item and SetItem both use int; get_Length
        /// also returns int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int System_Array1tbwVrS8ju1pEiVysliZsJA_Property_get_ItemType(IntPtr thiz, int index, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int System_Array1tbwVrS8ju1pEiVysliZsJA_Property_get_LengthType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void System_Array1tbwVrS8ju1pEiVysliZsJA_SetItemType(IntPtr thiz, int index, int value);
        /// <summary>
        /// This group declares a size constructor, a Length getter and a byte SetItem, but no
        /// indexed getter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr System_Array1z79ECk55IqLfMIqXBYg_8w_Constructor_SizeType(int size);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int System_Array1z79ECk55IqLfMIqXBYg_8w_Property_get_LengthType(IntPtr thiz, IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void System_Array1z79ECk55IqLfMIqXBYg_8w_SetItemType(IntPtr thiz, int index, byte value);
        /// <summary>
        /// This Length getter names no element type and takes only the target array as an IntPtr
        /// and the slot, returning the count as an int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int System_Array_Property_get_LengthType(IntPtr thiz, IntPtr* reinteropException);
    }
}
