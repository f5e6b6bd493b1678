/*
 * Declares the native call signatures for a fixed set of UnityEngine members on Camera, Component,
 * Debug, GameObject and Material, each as a cdecl delegate type nested in the partial
 * ReinteropInitializer class. Instance members take the object as a leading System.IntPtr thiz,
 * the equality operators take x and y, and static members and constructors take no object at all.
 * Every signature ends with a System.IntPtr* reinteropException parameter, so each call has a
 * pointer slot for reporting an exception instead of throwing across the boundary. The types hold
 * no state and run no code; they only fix the exact parameter and return layout, which the native
 * side must match.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
namespace Reinterop
{
    internal unsafe partial class ReinteropInitializer
    {
        /// <summary>
        /// The Cdecl attribute fixes the calling convention that the marshaller uses for a function
        /// pointer of this shape; on 32-bit Windows the default would be Winapi (StdCall), and a
        /// mismatch there corrupts the stack. Object handles, including thiz, cross as
        /// System.IntPtr, so no managed reference is passed. If a function pointer is made from an
        /// instance of this or any delegate here, that instance must stay referenced for as long as
        /// native code may call it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int UnityEngine_Camera_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        /// <summary>
        /// The Matrix4x4 result is not returned by value: the return type is void and the caller
        /// supplies pReturnValue, which must point at writable storage for one Matrix4x4 (16
        /// floats, 64 bytes) for the whole call. Writing through a pointer keeps the struct layout
        /// the same on every ABI instead of depending on how each platform returns large structs.
        /// The StereoscopicEye enum crosses as its underlying integer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Camera_CallGetStereoViewMatrix_tC0__sPPwO7__M2RD5oQtqigType(
            System.IntPtr thiz,
            UnityEngine.Camera.StereoscopicEye eye,
            UnityEngine.Matrix4x4* pReturnValue,
            System.IntPtr* reinteropException);
        /// <summary>
        /// The boolean result crosses as a byte rather than bool, which avoids the default
        /// four-byte marshalling of bool in delegate signatures; both sides must therefore agree on
        /// a single byte. Neither operand is a thiz handle: x and y are both plain object handles,
        /// which lets a null handle appear on either side.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_Camera_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(
            System.IntPtr x,
            System.IntPtr y,
            System.IntPtr* reinteropException);
        /// <summary>
        /// Same parameter list and suffix as the op_Equality type just above, yet a separate type;
        /// C# delegate types with matching signatures are still not convertible to each other, so
        /// the two cannot be swapped or merged without changing every place that names them.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_Camera_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(
            System.IntPtr x,
            System.IntPtr y,
            System.IntPtr* reinteropException);
        /// <summary>
        /// float is blittable, so the value crosses unchanged with no marshalling step.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate float UnityEngine_Camera_Property_get_aspectType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        /// <summary>
        /// Reads a bool as a byte; the matching setter further down takes a byte value, so reads
        /// and writes use the same one-byte encoding.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_Camera_Property_get_enabledType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate float UnityEngine_Camera_Property_get_fieldOfViewType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        /// <summary>
        /// Returns another object as a System.IntPtr handle instead of a managed reference; turning
        /// that handle back into an object is left to the caller.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_Camera_Property_get_gameObjectType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        /// <summary>
        /// HideFlags crosses as the enum itself, which marshals as its underlying integer type; the
        /// native side must use an integer of that same width, so changing the enum's underlying
        /// type would change this signature.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate UnityEngine.HideFlags UnityEngine_Camera_Property_get_hideFlagsType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        /// <summary>
        /// The only delegate in the Camera group without a thiz parameter, so the call is made with
        /// nothing but the exception slot; the returned camera comes back as a handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_Camera_Property_get_mainType(System.IntPtr* reinteropException);
        /// <summary>
        /// The name comes back as a System.IntPtr, not a string, so no string marshalling or
        /// copying happens at the boundary and the caller has to interpret the pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_Camera_Property_get_nameType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        /// <summary>
        /// Listed before the orthographic getter because the names are in plain alphabetical order;
        /// orthographicSize is a float while orthographic is a byte-encoded bool, so the two are
        /// not interchangeable despite the shared prefix.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate float UnityEngine_Camera_Property_get_orthographicSizeType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_Camera_Property_get_orthographicType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        /// <summary>
        /// pixelHeight and pixelWidth both return a plain int, passed with no conversion.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int UnityEngine_Camera_Property_get_pixelHeightType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int UnityEngine_Camera_Property_get_pixelWidthType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        /// <summary>
        /// The transform is returned as a handle, like gameObject above.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_Camera_Property_get_transformType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        /// <summary>
        /// Setters in this file all share one shape: thiz, then the new value in its blittable or
        /// handle form, then the exception slot, with a void return.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Camera_Property_set_aspectType(
            System.IntPtr thiz,
            float value,
            System.IntPtr* reinteropException);
        /// <summary>
        /// The bool value is sent as a byte, the same encoding the enabled getter returns.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Camera_Property_set_enabledType(
            System.IntPtr thiz,
            byte value,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Camera_Property_set_fieldOfViewType(
            System.IntPtr thiz,
            float value,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Camera_Property_set_hideFlagsType(
            System.IntPtr thiz,
            UnityEngine.HideFlags value,
            System.IntPtr* reinteropException);
        /// <summary>
        /// The new name is a System.IntPtr, so whatever it points to must stay valid for the
        /// duration of the call; no string is copied by the marshaller.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Camera_Property_set_nameType(
            System.IntPtr thiz,
            System.IntPtr value,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Camera_Property_set_orthographicSizeType(
            System.IntPtr thiz,
            float value,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Camera_Property_set_orthographicType(
            System.IntPtr thiz,
            byte value,
            System.IntPtr* reinteropException);
        /// <summary>
        /// Takes only thiz and returns a handle; the signature names no component type, so the
        /// suffix in the type name is the only thing separating this from other GetComponent types
        /// with the same shape.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_Component_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        /// <summary>
        /// The Component group repeats several Camera signatures exactly (GetInstanceID, the
        /// operators, gameObject, hideFlags, name, transform) as distinct types, so a delegate made
        /// for a Camera member cannot be assigned to the Component type or the reverse.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int UnityEngine_Component_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_Component_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(
            System.IntPtr x,
            System.IntPtr y,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_Component_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(
            System.IntPtr x,
            System.IntPtr y,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_Component_Property_get_gameObjectType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate UnityEngine.HideFlags UnityEngine_Component_Property_get_hideFlagsType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_Component_Property_get_nameType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_Component_Property_get_transformType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Component_Property_set_hideFlagsType(
            System.IntPtr thiz,
            UnityEngine.HideFlags value,
            System.IntPtr* reinteropException);
        /// <summary>
        /// Same handle-typed value as the Camera and GameObject name setters; the pointee must
        /// remain valid until the call returns.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Component_Property_set_nameType(
            System.IntPtr thiz,
            System.IntPtr value,
            System.IntPtr* reinteropException);
        /// <summary>
        /// The three Debug types take only a message handle and the exception slot, with no thiz,
        /// and return nothing; they differ only in the level word in the name, and all three share
        /// the same suffix.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Debug_CallLogError_FA05wu8x__otZNsgdHTnU9AType(
            System.IntPtr message,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Debug_CallLogWarning_FA05wu8x__otZNsgdHTnU9AType(
            System.IntPtr message,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Debug_CallLog_FA05wu8x__otZNsgdHTnU9AType(
            System.IntPtr message,
            System.IntPtr* reinteropException);
        /// <summary>
        /// This is the first of ten AddComponent types, all with the identical (thiz, exception) to
        /// IntPtr shape; they differ only in suffix, so choosing the wrong type name yields a
        /// function pointer of the correct shape that still targets a different member.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallAddComponent_9Dl3F62kv4jRdRrSCaAhWgType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallAddComponent_NF_PuZoAY7qn_PtfB0gOuAType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallAddComponent_NuZsWWrRz5eMwjHbcVsVwAType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallAddComponent_PYIqvoB6xIJFucZLpuXW4gType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallAddComponent_bqVePTBqqV2QqVo4ESth7QType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallAddComponent_cgILpkZPip9MNREZc7j5sAType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallAddComponent_jKezPd1C5klHWmgOl3TpSgType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallAddComponent_kHO1FlHzBtTx__KiumABg0gType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallAddComponent_rQkkHgP4S0DBS3JoaG7KAwType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallAddComponent_z_rdtaHehbYFGG7_o6BG8AType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        /// <summary>
        /// Static, so tag takes the place of thiz; the result, although conceptually a collection,
        /// crosses as a single System.IntPtr handle, and reading its elements is up to the
        /// receiver.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallFindGameObjectsWithTag_X3GzO_w9lbBwSL5__E4yHEAType(
            System.IntPtr tag,
            System.IntPtr* reinteropException);
        /// <summary>
        /// Two GetComponentInParent types, each reusing a suffix that also appears on an
        /// AddComponent and a GetComponent type; a suffix therefore does not identify a type on its
        /// own, only the full name does.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponentInParent_bqVePTBqqV2QqVo4ESth7QType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponentInParent_cgILpkZPip9MNREZc7j5sAType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        /// <summary>
        /// This is the first of nineteen GetComponent types in the GameObject group, all with the
        /// same shape; several suffixes here also appear in the AddComponent list, and the
        /// rQkkHgP4S0DBS3JoaG7KAw suffix appears on Component's GetComponent as well.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponent_0EgxpGTzCG1YTfWqwgLniwType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponent_6Whoj_6qM2__sUah3I8fbaAType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponent_BAtcoWNWVoAVplmna6OgsQType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponent_D9Lae__zo_r27FE__dPPON_QType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponent_H1UZCBm__Pf6NnqpE7xQ8NQType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponent_Is4miIX63ogCDpU56JfOjwType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponent_NF_PuZoAY7qn_PtfB0gOuAType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponent_PYIqvoB6xIJFucZLpuXW4gType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponent_a430lQ0omIr32Y9qAs_ZdwType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponent_bqVePTBqqV2QqVo4ESth7QType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponent_ceANxxBRdEpPcfCIAtIDbwType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponent_cgILpkZPip9MNREZc7j5sAType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponent_h3Dg1fHhPAsIOJVZ_EBQ0QType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponent_kHO1FlHzBtTx__KiumABg0gType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponent_xszYH1Pc7IFeB_VsZOpLAgType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponent_xv03rkZpw_Znk_k8us1wKwType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponent_zSXCS__EpLjNvbypxgiLwTwType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponent_z_rdtaHehbYFGG7_o6BG8AType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponentsInChildren_0EgxpGTzCG1YTfWqwgLniwType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        /// <summary>
        /// The only GetComponentsInChildren variant with an extra argument: includeInactive is a
        /// byte-encoded bool placed between thiz and the exception slot, so its suffix differs from
        /// the two shorter variants.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponentsInChildren_STJODArO5i8B0kejx7otTAType(
            System.IntPtr thiz,
            byte includeInactive,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponentsInChildren_z_rdtaHehbYFGG7_o6BG8AType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        /// <summary>
        /// GetComponentsInParent and GetComponents both return a single handle for the whole
        /// result, like GetComponentsInChildren.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponentsInParent_5cYXJenC2831by5N6skAPwType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_CallGetComponents_H1UZCBm__Pf6NnqpE7xQ8NQType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int UnityEngine_GameObject_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        /// <summary>
        /// SetActive's value is a byte-encoded bool; this is a method call, not a property setter,
        /// but the parameter layout matches the setters.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_GameObject_CallSetActive_5DHWh79LLGX72UsSrgy12QType(
            System.IntPtr thiz,
            byte value,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_GameObject_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(
            System.IntPtr x,
            System.IntPtr y,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_GameObject_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(
            System.IntPtr x,
            System.IntPtr y,
            System.IntPtr* reinteropException);
        /// <summary>
        /// Both constructor types take no thiz, since no object exists yet, and return the new
        /// object's handle; the second adds a name handle before the exception slot, which is why
        /// their suffixes differ.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_Construct_wfPSjxsETIcebv8un8PGZwType(
            System.IntPtr name,
            System.IntPtr* reinteropException);
        /// <summary>
        /// activeInHierarchy has a getter only here, returned as a byte-encoded bool.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_GameObject_Property_get_activeInHierarchyType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate UnityEngine.HideFlags UnityEngine_GameObject_Property_get_hideFlagsType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        /// <summary>
        /// layer is read and written as a plain int; the getter and the setter further down use the
        /// same width.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int UnityEngine_GameObject_Property_get_layerType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_Property_get_nameType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_GameObject_Property_get_transformType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_GameObject_Property_set_hideFlagsType(
            System.IntPtr thiz,
            UnityEngine.HideFlags value,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_GameObject_Property_set_layerType(
            System.IntPtr thiz,
            int value,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_GameObject_Property_set_nameType(
            System.IntPtr thiz,
            System.IntPtr value,
            System.IntPtr* reinteropException);
        /// <summary>
        /// ComputeCRC returns an int computed on the far side; nothing on this side takes part in
        /// it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int UnityEngine_Material_CallComputeCRC_1B2M2Y8AsgTpgAmY7PhCfgType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        /// <summary>
        /// DisableKeyword and EnableKeyword share a suffix and a (thiz, keyword, exception) shape;
        /// the keyword handle must stay valid for the duration of the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Material_CallDisableKeyword_OjhTXlNYqXjpgz6Nd_41__AType(
            System.IntPtr thiz,
            System.IntPtr keyword,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Material_CallEnableKeyword_OjhTXlNYqXjpgz6Nd_41__AType(
            System.IntPtr thiz,
            System.IntPtr keyword,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int UnityEngine_Material_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        /// <summary>
        /// Returns void: the results are delivered into the object referenced by outNames, which
        /// the caller must create and pass in, rather than being returned as a new handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Material_CallGetTexturePropertyNameIDs_HlbsadfaizcXlyyoqQEA3QType(
            System.IntPtr thiz,
            System.IntPtr outNames,
            System.IntPtr* reinteropException);
        /// <summary>
        /// Textures are looked up by an int nameID rather than by a name string, and the texture
        /// comes back as a handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_Material_CallGetTexture_FH4N7HzmeU2VNRINVzNxBQType(
            System.IntPtr thiz,
            int nameID,
            System.IntPtr* reinteropException);
        /// <summary>
        /// nameID comes before the value, and both are blittable, so this call needs no pointers
        /// apart from the exception slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Material_CallSetFloat_D__nDm70ZmOnS4ff1jXmV2gType(
            System.IntPtr thiz,
            int nameID,
            float value,
            System.IntPtr* reinteropException);
        /// <summary>
        /// The Vector2 is passed by pointer rather than by value; the caller must keep the
        /// pointed-to two floats alive until the call returns. SetTextureScale below has the
        /// identical shape and suffix.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Material_CallSetTextureOffset_ZCDR2hJmAGOF0Xsc__aBBJAType(
            System.IntPtr thiz,
            int nameID,
            UnityEngine.Vector2* value,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Material_CallSetTextureScale_ZCDR2hJmAGOF0Xsc__aBBJAType(
            System.IntPtr thiz,
            int nameID,
            UnityEngine.Vector2* value,
            System.IntPtr* reinteropException);
        /// <summary>
        /// Unlike the vector setters, the texture is passed as a handle, not as a pointer to a
        /// struct.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Material_CallSetTexture_RautZzWeb93ejEP2lTHyaQType(
            System.IntPtr thiz,
            int nameID,
            System.IntPtr value,
            System.IntPtr* reinteropException);
        /// <summary>
        /// Same by-pointer pattern as the Vector2 setters, but the pointee is a Vector4 of four
        /// floats.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Material_CallSetVector_O_6hMsPoe8Mxh6B7ktm1dwType(
            System.IntPtr thiz,
            int nameID,
            UnityEngine.Vector4* value,
            System.IntPtr* reinteropException);
        /// <summary>
        /// Material's operators repeat the byte-result, x and y shape of the other groups as
        /// separate types.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_Material_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(
            System.IntPtr x,
            System.IntPtr y,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_Material_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(
            System.IntPtr x,
            System.IntPtr y,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate UnityEngine.HideFlags UnityEngine_Material_Property_get_hideFlagsType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_Material_Property_get_nameType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        /// <summary>
        /// shaderKeywords crosses as one handle in both directions; the matching setter further
        /// down takes the same handle form.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_Material_Property_get_shaderKeywordsType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        /// <summary>
        /// shader is read and written as an object handle, consistent with the other object-valued
        /// properties here.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate System.IntPtr UnityEngine_Material_Property_get_shaderType(
            System.IntPtr thiz,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Material_Property_set_hideFlagsType(
            System.IntPtr thiz,
            UnityEngine.HideFlags value,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Material_Property_set_nameType(
            System.IntPtr thiz,
            System.IntPtr value,
            System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Material_Property_set_shaderKeywordsType(
            System.IntPtr thiz,
            System.IntPtr value,
            System.IntPtr* reinteropException);
        /// <summary>
        /// Last entry: the setter for shader follows the common setter layout with a handle value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Material_Property_set_shaderType(
            System.IntPtr thiz,
            System.IntPtr value,
            System.IntPtr* reinteropException);
    }
}
