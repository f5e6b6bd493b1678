/*
 * Declares delegate signatures through which members of the .NET and Unity libraries can be
 * reached as raw function pointers. These members include collections, strings, tasks, delegates,
 * Application and Behaviour. Each delegate carries UnmanagedFunctionPointer with Cdecl, so a
 * function pointer made from it uses the cdecl calling convention. Object arguments and results
 * cross as pointer-sized nint handles, so a handle one delegate returns can become the thiz of
 * another. For example, the result of get_OSVersion feeds get_VersionString, and the result of
 * GetEnumerator feeds MoveNext and get_Current. bool crosses as byte, enums by value, and larger
 * structs through pointers to caller memory; delegates with no pointer parameter omit the unsafe
 * modifier.
 */
using System;
using System.Runtime.InteropServices;

#pragma warning disable 0105 // disable warnings about duplicate 'using' directives
using UnityEngine;
using BelsadexForUnity;
using cs_unityengine_vector3 = global::UnityEngine.Vector3;
using cs_unityengine_hideflags = global::UnityEngine.HideFlags;
using cs_unityengine_bounds = global::UnityEngine.Bounds;
using cs_unityengine_runtimeplatform = global::UnityEngine.RuntimePlatform;
#pragma warning restore

namespace Reinterop
{
    internal partial class ReinteropInitializer
    {
        /// <summary>
        /// Key and value both cross as handles. Dictionary.Add throws when the key is already
        /// present, so adding the same key twice fails instead of overwriting the first value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void System_Collections_Generic_Dictionary227A0NLbEhbVVskMcLTa3g_CallAdd_zclURTnfSFbfrVxWQq_LWQType(nint thiz, nint key, nint value, nint* reinteropException);

        /// <summary>
        /// capacity only presizes the table: 0 yields an empty dictionary that grows on demand,
        /// while a negative capacity makes the Dictionary constructor throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_Collections_Generic_Dictionary227A0NLbEhbVVskMcLTa3g_Construct_WGe5Irde9C7cSq7hDUfI5QType(int capacity, nint* reinteropException);

        /// <summary>
        /// The returned handle is an enumerator. Under the .NET enumerator rules, MoveNext must
        /// return true before Current is read, and changing the dictionary afterwards invalidates
        /// the enumerator.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_Collections_Generic_Dictionary5Hx6c0Eu2sl__zevLSSpjKA_CallGetEnumerator_1B2M2Y8AsgTpgAmY7PhCfgType(nint thiz, nint* reinteropException);

        /// <summary>
        /// MoveNext's bool result is carried as a single byte rather than bool, because default
        /// bool marshaling uses four bytes. A zero byte means the sequence is exhausted.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte System_Collections_Generic_Enumerator1B2M2Y8AsgTpgAmY7PhCfg_CallMoveNext_1B2M2Y8AsgTpgAmY7PhCfgType(nint thiz, nint* reinteropException);

        /// <summary>
        /// Current is only meaningful after a MoveNext that returned a nonzero byte. The pair
        /// handle returned here is what the Key and Value getters below take as thiz.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_Collections_Generic_Enumerator1B2M2Y8AsgTpgAmY7PhCfg_Property_get_CurrentType(nint thiz, nint* reinteropException);

        /// <summary>
        /// Key and Value are read separately from the same pair handle, so one enumeration step
        /// costs two crossings after get_Current.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_Collections_Generic_KeyValuePair5Hx6c0Eu2sl__zevLSSpjKA_Property_get_KeyType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_Collections_Generic_KeyValuePair5Hx6c0Eu2sl__zevLSSpjKA_Property_get_ValueType(nint thiz, nint* reinteropException);

        /// <summary>
        /// The Count getter bounds the index for the matching get_Item. With Count 3, valid indexes
        /// are 0, 1 and 2, and index 3 makes List throw ArgumentOutOfRangeException.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int System_Collections_Generic_List09sj53qcXFlTfdrA__eu4oA_Property_get_CountType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_Collections_Generic_List09sj53qcXFlTfdrA__eu4oA_Property_get_ItemType(nint thiz, int index, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int System_Collections_Generic_List2UGDbez_rTpdMcwOczhuyQ_Property_get_CountType(nint thiz, nint* reinteropException);

        /// <summary>
        /// Add appends at index Count, so after Clear the next Add lands at index 0.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void System_Collections_Generic_List5eSlqDLksZG1Mz9C9wH0GQ_CallAdd_LRSjiXmrvb5pgfbcZ_Nv7wType(nint thiz, nint item, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void System_Collections_Generic_List5eSlqDLksZG1Mz9C9wH0GQ_CallClear_1B2M2Y8AsgTpgAmY7PhCfgType(nint thiz, nint* reinteropException);

        /// <summary>
        /// List.ToArray copies the elements into a new array, so an Add or Clear after this call
        /// does not change the array behind the returned handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_Collections_Generic_List5eSlqDLksZG1Mz9C9wH0GQ_CallToArray_1B2M2Y8AsgTpgAmY7PhCfgType(nint thiz, nint* reinteropException);

        /// <summary>
        /// This constructor takes no arguments besides the trailing reinteropException slot, and it
        /// returns the new list as a handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_Collections_Generic_List5eSlqDLksZG1Mz9C9wH0GQ_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int System_Collections_Generic_List5eSlqDLksZG1Mz9C9wH0GQ_Property_get_CountType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_Collections_Generic_List5eSlqDLksZG1Mz9C9wH0GQ_Property_get_ItemType(nint thiz, int index, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_Collections_Generic_List_7MJ2sj4tGWP8xSmYz3gvQ_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int System_Collections_Generic_List_7MJ2sj4tGWP8xSmYz3gvQ_Property_get_CountType(nint thiz, nint* reinteropException);

        /// <summary>
        /// The element is returned directly as a BelsadexForUnity.GoogleMapTilesLayerType value
        /// instead of as a handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate BelsadexForUnity.GoogleMapTilesLayerType System_Collections_Generic_List_7MJ2sj4tGWP8xSmYz3gvQ_Property_get_ItemType(nint thiz, int index, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int System_Collections_Generic_List__IeBZNnUE1xfot7vk9SRqw_Property_get_CountType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_Collections_Generic_List__IeBZNnUE1xfot7vk9SRqw_Property_get_ItemType(nint thiz, int index, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int System_Collections_Generic_Lista430lQ0omIr32Y9qAs_Zdw_Property_get_CountType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_Collections_Generic_Lista430lQ0omIr32Y9qAs_Zdw_Property_get_ItemType(nint thiz, int index, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void System_Collections_Generic_Listal1jU8i4_p9qU9bIkHjewQ_CallAdd_VqNpQ4Sqmxp7DzXSAQsehQType(nint thiz, nint item, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_Collections_Generic_Listal1jU8i4_p9qU9bIkHjewQ_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int System_Collections_Generic_Listal1jU8i4_p9qU9bIkHjewQ_Property_get_CountType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void System_Collections_Generic_ListgbVGRTwuOX_YuKC0g8eeeQ_CallAdd_DnUt__NGf__FxtU__keZH5GegType(nint thiz, nint item, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void System_Collections_Generic_ListgbVGRTwuOX_YuKC0g8eeeQ_CallClear_1B2M2Y8AsgTpgAmY7PhCfgType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int System_Collections_Generic_ListnPoMiF2H8lIXRFuQ0T2Ufw_Property_get_CountType(nint thiz, nint* reinteropException);

        /// <summary>
        /// A double2 holds two doubles, so it is written into 16 bytes of caller-supplied memory at
        /// pReturnValue rather than returned by value. The caller must provide that space before
        /// the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void System_Collections_Generic_ListnPoMiF2H8lIXRFuQ0T2Ufw_Property_get_ItemType(nint thiz, int index, Unity.Mathematics.double2* pReturnValue, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_Collections_Generic_ListtbwVrS8ju1pEiVysliZsJA_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int System_Collections_Generic_ListtbwVrS8ju1pEiVysliZsJA_Property_get_CountType(nint thiz, nint* reinteropException);

        /// <summary>
        /// Here the element is a plain int, so it comes back directly as the return value and needs
        /// no handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int System_Collections_Generic_ListtbwVrS8ju1pEiVysliZsJA_Property_get_ItemType(nint thiz, int index, nint* reinteropException);

        /// <summary>
        /// Delegate equality takes both operands as handles and reports the result as a byte.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte System_Delegate_Callop_Equality_a0RmOPC1vpOfulhhfnafBAType(nint d1, nint d2, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte System_Delegate_Callop_Inequality_a0RmOPC1vpOfulhhfnafBAType(nint d1, nint d2, nint* reinteropException);

        /// <summary>
        /// The OperatingSystem handle returned here is the thiz expected by get_VersionString,
        /// declared further down.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_Environment_Property_get_OSVersionType(nint* reinteropException);

        /// <summary>
        /// The message crosses as a string handle. The resulting exception handle is the kind of
        /// value that SetException, declared further down, accepts.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_Exception_Construct_XwA9a8yCTL1RNh1m2OT3bAType(nint message, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_Exception_Property_get_MessageType(nint thiz, nint* reinteropException);

        /// <summary>
        /// Invoke passes one argument handle and returns the function's result as a handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_Funcu__stcAS3lXeZrStajZs7AA_CallInvoke_lYA9p9IAgcAW1UlWV_LvhAType(nint thiz, nint arg, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte System_Funcu__stcAS3lXeZrStajZs7AA_Callop_Equality__iYzpyUo7S__gDd8L5jFzrgType(nint d1, nint d2, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte System_Funcu__stcAS3lXeZrStajZs7AA_Callop_Equality_a0RmOPC1vpOfulhhfnafBAType(nint d1, nint d2, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte System_Funcu__stcAS3lXeZrStajZs7AA_Callop_Inequality__iYzpyUo7S__gDd8L5jFzrgType(nint d1, nint d2, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte System_Funcu__stcAS3lXeZrStajZs7AA_Callop_Inequality_a0RmOPC1vpOfulhhfnafBAType(nint d1, nint d2, nint* reinteropException);

        /// <summary>
        /// This delegate and the next three have no reinteropException slot and no pointers. They
        /// therefore give no signature-level channel for reporting a failure, and they need no
        /// unsafe modifier.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate nint System_Funcu__stcAS3lXeZrStajZs7AA_CombineDelegatesType(nint thiz, nint rhs);

        /// <summary>
        /// callbackFunction is passed as a raw nint, and a handle is returned in exchange.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate nint System_Funcu__stcAS3lXeZrStajZs7AA_CreateDelegateType(nint callbackFunction);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void System_Funcu__stcAS3lXeZrStajZs7AA_DisposeDelegateType(nint thiz);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate nint System_Funcu__stcAS3lXeZrStajZs7AA_RemoveDelegateType(nint thiz, nint rhs);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte System_MulticastDelegate_Callop_Equality__iYzpyUo7S__gDd8L5jFzrgType(nint d1, nint d2, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte System_MulticastDelegate_Callop_Equality_a0RmOPC1vpOfulhhfnafBAType(nint d1, nint d2, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte System_MulticastDelegate_Callop_Inequality__iYzpyUo7S__gDd8L5jFzrgType(nint d1, nint d2, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte System_MulticastDelegate_Callop_Inequality_a0RmOPC1vpOfulhhfnafBAType(nint d1, nint d2, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_Object_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_OperatingSystem_Property_get_VersionStringType(nint thiz, nint* reinteropException);

        /// <summary>
        /// Memory from StringToCoTaskMemUTF8 must be released with FreeCoTaskMem, so these two are
        /// used as a pair.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void System_Runtime_InteropServices_Marshal_CallFreeCoTaskMem_eF5IwSJe_WM3IuDxcegQFgType(nint ptr, nint* reinteropException);

        /// <summary>
        /// StringToCoTaskMemUTF8 returns a NUL-terminated UTF-8 copy in COM task memory, or a zero
        /// pointer when the string is null.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_Runtime_InteropServices_Marshal_CallStringToCoTaskMemUTF8_ga80EVd9gqZ4YlhSP8iRzgType(nint s, nint* reinteropException);

        /// <summary>
        /// String.Concat treats a null operand as empty, so concatenating null with "a" yields "a".
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_String_CallConcat_OM9SoWVFMTHXvbepMyUchwType(nint str0, nint str1, nint* reinteropException);

        /// <summary>
        /// For "  ", IsNullOrEmpty reports false while IsNullOrWhiteSpace, declared next, reports
        /// true; both report true for null and "".
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte System_String_CallIsNullOrEmpty_ZOWEGUlscki07yVzH4i4wwType(nint value, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte System_String_CallIsNullOrWhiteSpace_ZOWEGUlscki07yVzH4i4wwType(nint value, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_String_CallJoin_ZMypEy2QfaUCbJCXuGMgzgType(nint separator, nint value, nint* reinteropException);

        /// <summary>
        /// String equality is ordinal, and two null handles compare equal.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte System_String_Callop_Equality_46DLRq__QwpwCx8Uf20Cl7AType(nint a, nint b, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte System_String_Callop_Inequality_46DLRq__QwpwCx8Uf20Cl7AType(nint a, nint b, nint* reinteropException);

        /// <summary>
        /// Length counts UTF-16 code units, so a character outside the Basic Multilingual Plane
        /// counts as 2.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int System_String_Property_get_LengthType(nint thiz, nint* reinteropException);

        /// <summary>
        /// bytes must point to at least byteCount readable bytes; for three bytes the count is 3.
        /// The encoding instance comes as thiz, such as the handle from get_UTF8.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_Text_Encoding_CallGetString_J_gIxYGOW0ecDuybXJZsCwType(nint thiz, byte* bytes, int byteCount, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_Text_Encoding_Property_get_UTF8Type(nint* reinteropException);

        /// <summary>
        /// A TaskCompletionSource completes only once, so a call to SetException or SetResult after
        /// the task has already completed throws InvalidOperationException.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void System_Threading_Tasks_TaskCompletionSourceNvaN0FsRgzcVubkY1MnqbA_CallSetException_VrvSHSzTF_R2DRLTwid8jgType(nint thiz, nint exception, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void System_Threading_Tasks_TaskCompletionSourceNvaN0FsRgzcVubkY1MnqbA_CallSetResult_DgnA9fh8lXZZ0ttkGvLh0wType(nint thiz, nint result, nint* reinteropException);

        /// <summary>
        /// This delegate is the usual first step of a sequence: construct, read Task and hand it
        /// out, then complete it through SetResult or SetException.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_Threading_Tasks_TaskCompletionSourceNvaN0FsRgzcVubkY1MnqbA_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_Threading_Tasks_TaskCompletionSourceNvaN0FsRgzcVubkY1MnqbA_Property_get_TaskType(nint thiz, nint* reinteropException);

        /// <summary>
        /// The action handle is queued to the thread pool, and the returned handle is the Task that
        /// tracks it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint System_Threading_Tasks_Task_CallRun_uG3jiSYLEmrwe0pJoPtxoAType(nint action, nint* reinteropException);

        /// <summary>
        /// A byte stands in for bool, the same as for the other boolean results in this file.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_Application_Property_get_isEditorType(nint* reinteropException);

        /// <summary>
        /// RuntimePlatform is an enum, so it is returned by value like an integer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate cs_unityengine_runtimeplatform UnityEngine_Application_Property_get_platformType(nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Application_Property_get_productNameType(nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Application_Property_get_temporaryCachePathType(nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Application_Property_get_unityVersionType(nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Application_Property_get_versionType(nint* reinteropException);

        /// <summary>
        /// Array construction takes only the element count and has no reinteropException slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate nint UnityEngine_Array1CcRtyDsaO9gu7QeRMIJauw_Constructor_SizeType(int size);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Array1CcRtyDsaO9gu7QeRMIJauw_Property_get_ItemType(nint thiz, int index, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int UnityEngine_Array1CcRtyDsaO9gu7QeRMIJauw_Property_get_LengthType(nint thiz, nint* reinteropException);

        /// <summary>
        /// SetItem writes a handle at index, and it has no reinteropException slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void UnityEngine_Array1CcRtyDsaO9gu7QeRMIJauw_SetItemType(nint thiz, int index, nint value);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate nint UnityEngine_Array1XDw9u3uBYHFd9hQrqwP7mA_Constructor_SizeType(int size);

        /// <summary>
        /// Vector3 elements leave through pReturnValue, which must point to caller memory for one
        /// Vector3.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Array1XDw9u3uBYHFd9hQrqwP7mA_Property_get_ItemType(nint thiz, int index, cs_unityengine_vector3* pReturnValue, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int UnityEngine_Array1XDw9u3uBYHFd9hQrqwP7mA_Property_get_LengthType(nint thiz, nint* reinteropException);

        /// <summary>
        /// The value arrives by pointer rather than by value, and this signature has no
        /// reinteropException slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Array1XDw9u3uBYHFd9hQrqwP7mA_SetItemType(nint thiz, int index, cs_unityengine_vector3* value);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate nint UnityEngine_Array1dDHsbbMuLz3SLJ303fZnvQ_Constructor_SizeType(int size);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Array1dDHsbbMuLz3SLJ303fZnvQ_Property_get_ItemType(nint thiz, int index, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int UnityEngine_Array1dDHsbbMuLz3SLJ303fZnvQ_Property_get_LengthType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void UnityEngine_Array1dDHsbbMuLz3SLJ303fZnvQ_SetItemType(nint thiz, int index, nint value);

        /// <summary>
        /// The value handle is the callback delegate. Event removal only succeeds when it is given
        /// a delegate equal to one added earlier, so remove_completed needs the same delegate.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_AsyncOperation_Calladd_completed_89b__Riirtgd1Q5mmRzPojAType(nint thiz, nint value, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_AsyncOperation_Callremove_completed_89b__Riirtgd1Q5mmRzPojAType(nint thiz, nint value, nint* reinteropException);

        /// <summary>
        /// The signature carries no type argument, so the component type is set by the delegate
        /// itself rather than chosen at call time.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Behaviour_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int UnityEngine_Behaviour_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(nint thiz, nint* reinteropException);

        /// <summary>
        /// Unity's equality operator on UnityEngine.Object treats a destroyed object as equal to
        /// null, so this result can differ from a plain handle comparison.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_Behaviour_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(nint x, nint y, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_Behaviour_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(nint x, nint y, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_Behaviour_Property_get_enabledType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Behaviour_Property_get_gameObjectType(nint thiz, nint* reinteropException);

        /// <summary>
        /// HideFlags is an enum, so it crosses by value both here and in set_hideFlags.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate cs_unityengine_hideflags UnityEngine_Behaviour_Property_get_hideFlagsType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Behaviour_Property_get_nameType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Behaviour_Property_get_transformType(nint thiz, nint* reinteropException);

        /// <summary>
        /// The new enabled state arrives as a byte in place of bool.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Behaviour_Property_set_enabledType(nint thiz, byte value, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Behaviour_Property_set_hideFlagsType(nint thiz, cs_unityengine_hideflags value, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Behaviour_Property_set_nameType(nint thiz, nint value, nint* reinteropException);

        /// <summary>
        /// center and size are read through pointers, and the Bounds is written to pReturnValue.
        /// Bounds halves the size into extents, so a size of (2, 4, 6) gives extents (1, 2, 3).
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Bounds_Construct_Qy9aU2ShAPtxkIq6r1DXbAType(cs_unityengine_vector3* center, cs_unityengine_vector3* size, cs_unityengine_bounds* pReturnValue, nint* reinteropException);

        /// <summary>
        /// Like the Behaviour version, the only input is thiz, and the component is returned as a
        /// handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Camera_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(nint thiz, nint* reinteropException);
    }
}
