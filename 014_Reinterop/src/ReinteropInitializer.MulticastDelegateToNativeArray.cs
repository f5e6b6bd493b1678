/*
 * Exposes static callbacks that native code invokes to run single .NET and Unity members on
 * managed objects it knows only as IntPtr handles. Each callback turns its handle arguments back
 * into objects with ObjectHandleUtility.GetObjectFromHandle and a cast, calls one member, and
 * returns a primitive, a raw pointer, or a fresh handle from ObjectHandleUtility.CreateHandle.
 * Booleans cross as a byte of 1 or 0. Any exception becomes a handle written through the trailing
 * reinteropException pointer, and the return value falls back to its default. NativeArray values
 * are structs boxed behind handles, so calls on one write the copy back with
 * ObjectHandleUtility.ResetHandleObject. Some callbacks form sequences the caller must keep: copy
 * a string to UTF-8 then free it; build a TaskCompletionSource, fetch its Task, then complete it
 * once; construct a NativeArray, read its buffer pointer, then dispose it.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using AOT;

namespace Reinterop
{
    internal partial class ReinteropInitializer
    {
        /// <summary>
        /// Tells the native caller whether two delegates differ, as 1 or 0. The casts to
        /// System.Delegate make the delegate inequality operator do the comparison, and it compares
        /// targets and methods rather than object identity, so two separate delegate objects built
        /// for the same method and target yield 0. A handle to anything other than a delegate fails
        /// the cast and is reported through reinteropException.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.System_MulticastDelegate_Callop_Inequality_a0RmOPC1vpOfulhhfnafBAType))]
        private static unsafe System.Byte System_MulticastDelegate_Callop_Inequality_a0RmOPC1vpOfulhhfnafBA(System.IntPtr d1, System.IntPtr d2, System.IntPtr* reinteropException)
        {
            // Each callback wraps its work in try so that an exception does not propagate out of a
            // method invoked from native code; the catch turns it into a handle instead.
            try
            {
                // The bool result is narrowed to a byte of 1 or 0, the form every boolean callback
                // here returns.
                return ((System.Delegate)ObjectHandleUtility.GetObjectFromHandle(d1) != (System.Delegate)ObjectHandleUtility.GetObjectFromHandle(d2)) ? (byte)1 : (byte)0;
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                // The default is 0, which is also the "equal" answer, so only reinteropException
                // tells a failure from a real result. The slot is written only in this branch, so
                // it must hold a known value before the call.
                return default;
            }
        }


        /// <summary>
        /// Creates a new plain System.Object and returns a handle to it; each call yields a
        /// distinct object.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.System_Object_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe System.IntPtr System_Object_Construct_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(new System.Object());
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                // default(IntPtr) is IntPtr.Zero, so a zero handle is the failure value for every
                // handle-returning callback here.
                return default;
            }
        }


        /// <summary>
        /// Reads VersionString from the OperatingSystem object behind thiz and returns a new handle
        /// wrapping that string rather than raw characters; the native side can pass it on to the
        /// string callbacks below, for example the UTF-8 copy.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.System_OperatingSystem_Property_get_VersionStringType))]
        private static unsafe System.IntPtr System_OperatingSystem_Property_get_VersionString(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((global::System.OperatingSystem)ObjectHandleUtility.GetObjectFromHandle(thiz)).VersionString);
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Frees the memory at ptr with Marshal.FreeCoTaskMem. This is the release step for the
        /// buffer returned by the StringToCoTaskMemUTF8 callback, and ptr is a raw address, not an
        /// object handle; each such address must be passed here once.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.System_Runtime_InteropServices_Marshal_CallFreeCoTaskMem_eF5IwSJe_WM3IuDxcegQFgType))]
        private static unsafe void System_Runtime_InteropServices_Marshal_CallFreeCoTaskMem_eF5IwSJe_WM3IuDxcegQFg(System.IntPtr ptr, System.IntPtr* reinteropException)
        {
            try
            {
                global::System.Runtime.InteropServices.Marshal.FreeCoTaskMem(ptr);
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
            }
        }


        /// <summary>
        /// Copies the string behind handle s into unmanaged memory as null-terminated UTF-8 and
        /// returns the raw address, not a handle. For example, "héllo" takes 6 bytes (é is two
        /// bytes in UTF-8) plus the terminator, 7 in all. The memory stays allocated until the
        /// native side passes the address to the FreeCoTaskMem callback above.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.System_Runtime_InteropServices_Marshal_CallStringToCoTaskMemUTF8_ga80EVd9gqZ4YlhSP8iRzgType))]
        private static unsafe System.IntPtr System_Runtime_InteropServices_Marshal_CallStringToCoTaskMemUTF8_ga80EVd9gqZ4YlhSP8iRzg(System.IntPtr s, System.IntPtr* reinteropException)
        {
            try
            {
                return global::System.Runtime.InteropServices.Marshal.StringToCoTaskMemUTF8((string)ObjectHandleUtility.GetObjectFromHandle(s));
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Concatenates the strings behind str0 and str1 into a new string and returns a handle to
        /// it. The C# string + operator treats a null operand as empty, so if one handle resolves
        /// to null the result has the other string's contents: null + "ab" yields "ab".
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.System_String_CallConcat_OM9SoWVFMTHXvbepMyUchwType))]
        private static unsafe System.IntPtr System_String_CallConcat_OM9SoWVFMTHXvbepMyUchw(System.IntPtr str0, System.IntPtr str1, System.IntPtr* reinteropException)
        {
            try
            {
                // A handle whose object is not a string fails the cast with InvalidCastException,
                // which lands in the catch below.
                return ObjectHandleUtility.CreateHandle((string)ObjectHandleUtility.GetObjectFromHandle(str0) + (string)ObjectHandleUtility.GetObjectFromHandle(str1));
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Returns 1 when the string behind value is null or has length 0. "" gives 1, but " "
        /// gives 0 because a space still counts as a character.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.System_String_CallIsNullOrEmpty_ZOWEGUlscki07yVzH4i4wwType))]
        private static unsafe System.Byte System_String_CallIsNullOrEmpty_ZOWEGUlscki07yVzH4i4ww(System.IntPtr value, System.IntPtr* reinteropException)
        {
            try
            {
                return global::System.String.IsNullOrEmpty((string)ObjectHandleUtility.GetObjectFromHandle(value)) ? (byte)1 : (byte)0;
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Works like the IsNullOrEmpty callback but also returns 1 for strings made only of
        /// white-space characters. A string of a space and a tab gives 1, while " a " gives 0.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.System_String_CallIsNullOrWhiteSpace_ZOWEGUlscki07yVzH4i4wwType))]
        private static unsafe System.Byte System_String_CallIsNullOrWhiteSpace_ZOWEGUlscki07yVzH4i4ww(System.IntPtr value, System.IntPtr* reinteropException)
        {
            try
            {
                return global::System.String.IsNullOrWhiteSpace((string)ObjectHandleUtility.GetObjectFromHandle(value)) ? (byte)1 : (byte)0;
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Joins the elements of the string array behind value with the separator and returns a
        /// handle to the result. With ", " and a, b, c the result is "a, b, c". A null element
        /// contributes nothing, so "-" with a, null, c gives "a--c". value must resolve to a
        /// string[]: other arrays fail the cast, and a null array makes Join throw, both reported
        /// through reinteropException.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.System_String_CallJoin_ZMypEy2QfaUCbJCXuGMgzgType))]
        private static unsafe System.IntPtr System_String_CallJoin_ZMypEy2QfaUCbJCXuGMgzg(System.IntPtr separator, System.IntPtr value, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(global::System.String.Join((string)ObjectHandleUtility.GetObjectFromHandle(separator), (string[])ObjectHandleUtility.GetObjectFromHandle(value)));
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Compares the two strings by content with the string equality operator, which is ordinal
        /// and case-sensitive. "abc" against "abc" from different handles gives 1, "abc" against
        /// "ABC" gives 0, and two nulls give 1.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.System_String_Callop_Equality_46DLRq__QwpwCx8Uf20Cl7AType))]
        private static unsafe System.Byte System_String_Callop_Equality_46DLRq__QwpwCx8Uf20Cl7A(System.IntPtr a, System.IntPtr b, System.IntPtr* reinteropException)
        {
            try
            {
                return (string)ObjectHandleUtility.GetObjectFromHandle(a) == (string)ObjectHandleUtility.GetObjectFromHandle(b) ? (byte)1 : (byte)0;
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Returns the opposite of the equality callback above for the same pair. On failure both
        /// callbacks return 0, so their results are not always complementary.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.System_String_Callop_Inequality_46DLRq__QwpwCx8Uf20Cl7AType))]
        private static unsafe System.Byte System_String_Callop_Inequality_46DLRq__QwpwCx8Uf20Cl7A(System.IntPtr a, System.IntPtr b, System.IntPtr* reinteropException)
        {
            try
            {
                return (string)ObjectHandleUtility.GetObjectFromHandle(a) != (string)ObjectHandleUtility.GetObjectFromHandle(b) ? (byte)1 : (byte)0;
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Returns the string's Length, which counts UTF-16 code units: "héllo" gives 5, while one
        /// character outside the Basic Multilingual Plane counts as 2. A handle resolving to null
        /// throws NullReferenceException on the property access, which is reported with a return of
        /// 0.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.System_String_Property_get_LengthType))]
        private static unsafe System.Int32 System_String_Property_get_Length(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ((string)ObjectHandleUtility.GetObjectFromHandle(thiz)).Length;
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Decodes byteCount bytes starting at the native pointer bytes with the Encoding object
        /// behind thiz and returns a handle to the new string. The pointer is read directly, so it
        /// must stay valid for byteCount bytes during the call. Given the handle from the UTF8
        /// callback below, the 6 bytes of "héllo" decode to a 5-character string. A null pointer or
        /// a negative count makes GetString throw, which is reported through reinteropException.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.System_Text_Encoding_CallGetString_J_gIxYGOW0ecDuybXJZsCwType))]
        private static unsafe System.IntPtr System_Text_Encoding_CallGetString_J_gIxYGOW0ecDuybXJZsCw(System.IntPtr thiz, System.Byte* bytes, System.Int32 byteCount, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((global::System.Text.Encoding)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetString(bytes, byteCount));
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Returns a new handle to Encoding.UTF8, which the GetString callback above can take as
        /// thiz to decode UTF-8 bytes.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.System_Text_Encoding_Property_get_UTF8Type))]
        private static unsafe System.IntPtr System_Text_Encoding_Property_get_UTF8(System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(global::System.Text.Encoding.UTF8);
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Casts the object behind action to System.Action, schedules it with Task.Run on the
        /// thread pool and returns a handle to the Task at once; the action runs later on a pool
        /// thread, not on the calling thread. A delegate of another type fails the cast, and a null
        /// action makes Task.Run throw. Exceptions thrown by the action itself are not caught here;
        /// they are stored in the returned Task.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.System_Threading_Tasks_Task_CallRun_uG3jiSYLEmrwe0pJoPtxoAType))]
        private static unsafe System.IntPtr System_Threading_Tasks_Task_CallRun_uG3jiSYLEmrwe0pJoPtxoA(System.IntPtr action, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(global::System.Threading.Tasks.Task.Run((System.Action)ObjectHandleUtility.GetObjectFromHandle(action)));
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Completes the TaskCompletionSource behind thiz as faulted with the exception behind
        /// exception, so awaiters of its Task see that exception. A source can be completed only
        /// once: calling this after SetResult or an earlier SetException throws
        /// InvalidOperationException, and a null exception throws ArgumentNullException, both
        /// reported through reinteropException.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.System_Threading_Tasks_TaskCompletionSourceNvaN0FsRgzcVubkY1MnqbA_CallSetException_VrvSHSzTF_R2DRLTwid8jgType))]
        private static unsafe void System_Threading_Tasks_TaskCompletionSourceNvaN0FsRgzcVubkY1MnqbA_CallSetException_VrvSHSzTF_R2DRLTwid8jg(System.IntPtr thiz, System.IntPtr exception, System.IntPtr* reinteropException)
        {
            try
            {
                ((System.Threading.Tasks.TaskCompletionSource<BelsadexForUnity.BelsadexSampleHeightResult>)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetException((System.Exception)ObjectHandleUtility.GetObjectFromHandle(exception));
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
            }
        }


        /// <summary>
        /// Completes the same kind of source successfully with the object behind result. Like
        /// SetException, it succeeds only on a source not yet completed; a second completion throws
        /// InvalidOperationException and is reported, not ignored.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.System_Threading_Tasks_TaskCompletionSourceNvaN0FsRgzcVubkY1MnqbA_CallSetResult_DgnA9fh8lXZZ0ttkGvLh0wType))]
        private static unsafe void System_Threading_Tasks_TaskCompletionSourceNvaN0FsRgzcVubkY1MnqbA_CallSetResult_DgnA9fh8lXZZ0ttkGvLh0w(System.IntPtr thiz, System.IntPtr result, System.IntPtr* reinteropException)
        {
            try
            {
                ((System.Threading.Tasks.TaskCompletionSource<BelsadexForUnity.BelsadexSampleHeightResult>)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetResult((BelsadexForUnity.BelsadexSampleHeightResult)ObjectHandleUtility.GetObjectFromHandle(result));
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
            }
        }


        /// <summary>
        /// Creates a new, uncompleted TaskCompletionSource for the single result type that the
        /// SetResult and SetException callbacks above cast to, and returns its handle. The order
        /// that works is: construct, read Task through the next callback, hand that Task to
        /// awaiters, then complete the source exactly once.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.System_Threading_Tasks_TaskCompletionSourceNvaN0FsRgzcVubkY1MnqbA_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe System.IntPtr System_Threading_Tasks_TaskCompletionSourceNvaN0FsRgzcVubkY1MnqbA_Construct_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(new global::System.Threading.Tasks.TaskCompletionSource<BelsadexForUnity.BelsadexSampleHeightResult>());
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Returns a handle to the source's Task. A source keeps one Task for its whole life, so
        /// repeated calls wrap that same Task through separate CreateHandle calls, and its outcome
        /// follows whichever of SetResult or SetException runs first.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.System_Threading_Tasks_TaskCompletionSourceNvaN0FsRgzcVubkY1MnqbA_Property_get_TaskType))]
        private static unsafe System.IntPtr System_Threading_Tasks_TaskCompletionSourceNvaN0FsRgzcVubkY1MnqbA_Property_get_Task(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((global::System.Threading.Tasks.TaskCompletionSource<BelsadexForUnity.BelsadexSampleHeightResult>)ObjectHandleUtility.GetObjectFromHandle(thiz)).Task);
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Returns the raw address of the first element of a NativeArray&lt;ushort&gt;, with
        /// Unity's safety checks skipped. The unboxed array is a copy, but the copy refers to the
        /// same native buffer, so writes through the address reach the array the handle holds.
        /// Element i lies at byte offset 2*i. No bounds are enforced, and the address is valid only
        /// until the array is disposed.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.Unity_Collections_LowLevel_Unsafe_NativeArrayUnsafeUtility_CallGetUnsafeBufferPointerWithoutChecks_dODsb2EbtCXW9Y67cYH1sgType))]
        private static unsafe void* Unity_Collections_LowLevel_Unsafe_NativeArrayUnsafeUtility_CallGetUnsafeBufferPointerWithoutChecks_dODsb2EbtCXW9Y67cYH1sg(System.IntPtr nativeArray, System.IntPtr* reinteropException)
        {
            try
            {
                return global::Unity.Collections.LowLevel.Unsafe.NativeArrayUnsafeUtility.GetUnsafeBufferPointerWithoutChecks<System.UInt16>((global::Unity.Collections.NativeArray<System.UInt16>)ObjectHandleUtility.GetObjectFromHandle(nativeArray));
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                // default(void*) is null. A default-constructed array with no buffer also yields
                // null, so only reinteropException separates the two cases.
                return default;
            }
        }


        /// <summary>
        /// Same as the ushort version, for NativeArray&lt;uint&gt;: 4 bytes per element, so element
        /// 3 starts 12 bytes past the returned address.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.Unity_Collections_LowLevel_Unsafe_NativeArrayUnsafeUtility_CallGetUnsafeBufferPointerWithoutChecks_ExoUtqZSMWnuKvejW2dcYwType))]
        private static unsafe void* Unity_Collections_LowLevel_Unsafe_NativeArrayUnsafeUtility_CallGetUnsafeBufferPointerWithoutChecks_ExoUtqZSMWnuKvejW2dcYw(System.IntPtr nativeArray, System.IntPtr* reinteropException)
        {
            try
            {
                return global::Unity.Collections.LowLevel.Unsafe.NativeArrayUnsafeUtility.GetUnsafeBufferPointerWithoutChecks<System.UInt32>((global::Unity.Collections.NativeArray<System.UInt32>)ObjectHandleUtility.GetObjectFromHandle(nativeArray));
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Buffer address for NativeArray&lt;Vector2&gt;. Each Vector2 is two floats, 8 bytes, so a
        /// 4-element array spans 32 bytes from the returned address.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.Unity_Collections_LowLevel_Unsafe_NativeArrayUnsafeUtility_CallGetUnsafeBufferPointerWithoutChecks_iVtd6RQjrruzXGL_Bo80bwType))]
        private static unsafe void* Unity_Collections_LowLevel_Unsafe_NativeArrayUnsafeUtility_CallGetUnsafeBufferPointerWithoutChecks_iVtd6RQjrruzXGL_Bo80bw(System.IntPtr nativeArray, System.IntPtr* reinteropException)
        {
            try
            {
                return global::Unity.Collections.LowLevel.Unsafe.NativeArrayUnsafeUtility.GetUnsafeBufferPointerWithoutChecks<global::UnityEngine.Vector2>((global::Unity.Collections.NativeArray<global::UnityEngine.Vector2>)ObjectHandleUtility.GetObjectFromHandle(nativeArray));
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Buffer address for NativeArray&lt;int&gt;, 4 bytes per element. The cast must match the
        /// element type exactly: a handle holding a NativeArray&lt;uint&gt; is a different boxed
        /// type and fails with InvalidCastException, even though the element sizes match.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.Unity_Collections_LowLevel_Unsafe_NativeArrayUnsafeUtility_CallGetUnsafeBufferPointerWithoutChecks_Lv3zldnuDkcZt7Gk__iYidgType))]
        private static unsafe void* Unity_Collections_LowLevel_Unsafe_NativeArrayUnsafeUtility_CallGetUnsafeBufferPointerWithoutChecks_Lv3zldnuDkcZt7Gk__iYidg(System.IntPtr nativeArray, System.IntPtr* reinteropException)
        {
            try
            {
                return global::Unity.Collections.LowLevel.Unsafe.NativeArrayUnsafeUtility.GetUnsafeBufferPointerWithoutChecks<System.Int32>((global::Unity.Collections.NativeArray<System.Int32>)ObjectHandleUtility.GetObjectFromHandle(nativeArray));
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Buffer address for NativeArray&lt;byte&gt;. Offsets equal indices, so a length-100 array
        /// occupies bytes 0 through 99 from the address.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.Unity_Collections_LowLevel_Unsafe_NativeArrayUnsafeUtility_CallGetUnsafeBufferPointerWithoutChecks_QIjAavb5O6M1Tim2Rs2ohQType))]
        private static unsafe void* Unity_Collections_LowLevel_Unsafe_NativeArrayUnsafeUtility_CallGetUnsafeBufferPointerWithoutChecks_QIjAavb5O6M1Tim2Rs2ohQ(System.IntPtr nativeArray, System.IntPtr* reinteropException)
        {
            try
            {
                return global::Unity.Collections.LowLevel.Unsafe.NativeArrayUnsafeUtility.GetUnsafeBufferPointerWithoutChecks<System.Byte>((global::Unity.Collections.NativeArray<System.Byte>)ObjectHandleUtility.GetObjectFromHandle(nativeArray));
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Buffer address for NativeArray&lt;Vector3&gt;, three floats or 12 bytes per element:
        /// element 2 starts 24 bytes in, and a 10-element array covers 120 bytes.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.Unity_Collections_LowLevel_Unsafe_NativeArrayUnsafeUtility_CallGetUnsafeBufferPointerWithoutChecks_VYRTjxyHQQFS6luUIZqMHQType))]
        private static unsafe void* Unity_Collections_LowLevel_Unsafe_NativeArrayUnsafeUtility_CallGetUnsafeBufferPointerWithoutChecks_VYRTjxyHQQFS6luUIZqMHQ(System.IntPtr nativeArray, System.IntPtr* reinteropException)
        {
            try
            {
                return global::Unity.Collections.LowLevel.Unsafe.NativeArrayUnsafeUtility.GetUnsafeBufferPointerWithoutChecks<global::UnityEngine.Vector3>((global::Unity.Collections.NativeArray<global::UnityEngine.Vector3>)ObjectHandleUtility.GetObjectFromHandle(nativeArray));
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Disposes the NativeArray&lt;Vector2&gt; behind thiz, which releases its native buffer,
        /// then stores the disposed value back into the handle. Addresses obtained earlier from the
        /// Vector2 pointer callback are invalid afterwards.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.Unity_Collections_NativeArrayRqQQxZ2S70YCyvxB41wP5Q_CallDispose_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe void Unity_Collections_NativeArrayRqQQxZ2S70YCyvxB41wP5Q_CallDispose_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                // Unboxing yields a copy of the struct, so the Dispose below changes only t at
                // first.
                var t = (global::Unity.Collections.NativeArray<global::UnityEngine.Vector2>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                t.Dispose();
                // Writing t back makes the handle hold the post-Dispose state. Without this step
                // the handle would keep the earlier copy, which still refers to the released
                // buffer, and later pointer or Length calls would act on it.
                ObjectHandleUtility.ResetHandleObject(thiz, t);
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
            }
        }


        /// <summary>
        /// Compares two NativeArray&lt;Vector2&gt; values with the NativeArray equality operator,
        /// which looks at the underlying buffer and length rather than the boxes. Two handles
        /// holding copies of one array give 1; two separately allocated arrays with equal contents
        /// give 0.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.Unity_Collections_NativeArrayRqQQxZ2S70YCyvxB41wP5Q_Callop_Equality_upxAhiBTuli9tU8WNSSzEgType))]
        private static unsafe System.Byte Unity_Collections_NativeArrayRqQQxZ2S70YCyvxB41wP5Q_Callop_Equality_upxAhiBTuli9tU8WNSSzEg(System.IntPtr left, System.IntPtr right, System.IntPtr* reinteropException)
        {
            try
            {
                return ((global::Unity.Collections.NativeArray<global::UnityEngine.Vector2>)ObjectHandleUtility.GetObjectFromHandle(left) == (global::Unity.Collections.NativeArray<global::UnityEngine.Vector2>)ObjectHandleUtility.GetObjectFromHandle(right)) ? (byte)1 : (byte)0;
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Inverse of the equality callback above for the same element type; it also returns 0 on
        /// failure.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.Unity_Collections_NativeArrayRqQQxZ2S70YCyvxB41wP5Q_Callop_Inequality_upxAhiBTuli9tU8WNSSzEgType))]
        private static unsafe System.Byte Unity_Collections_NativeArrayRqQQxZ2S70YCyvxB41wP5Q_Callop_Inequality_upxAhiBTuli9tU8WNSSzEg(System.IntPtr left, System.IntPtr right, System.IntPtr* reinteropException)
        {
            try
            {
                return ((global::Unity.Collections.NativeArray<global::UnityEngine.Vector2>)ObjectHandleUtility.GetObjectFromHandle(left) != (global::Unity.Collections.NativeArray<global::UnityEngine.Vector2>)ObjectHandleUtility.GetObjectFromHandle(right)) ? (byte)1 : (byte)0;
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Returns a handle to a default NativeArray&lt;Vector2&gt;, which owns no buffer and has
        /// Length 0, so its buffer pointer is null.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.Unity_Collections_NativeArrayRqQQxZ2S70YCyvxB41wP5Q_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe System.IntPtr Unity_Collections_NativeArrayRqQQxZ2S70YCyvxB41wP5Q_Construct_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(new global::Unity.Collections.NativeArray<global::UnityEngine.Vector2>());
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Allocates a NativeArray&lt;Vector2&gt; of length elements with the given allocator and
        /// options, and returns a handle to the boxed struct. For length 4 the buffer holds 32
        /// bytes, and the options decide whether those bytes are zeroed. The buffer belongs to this
        /// array until the Dispose callback runs; arguments the constructor rejects throw and are
        /// reported through reinteropException.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.Unity_Collections_NativeArrayRqQQxZ2S70YCyvxB41wP5Q_Construct_fyLz0cEPCtnsPNSt__omZwQType))]
        private static unsafe System.IntPtr Unity_Collections_NativeArrayRqQQxZ2S70YCyvxB41wP5Q_Construct_fyLz0cEPCtnsPNSt__omZwQ(System.Int32 length, global::Unity.Collections.Allocator allocator, global::Unity.Collections.NativeArrayOptions options, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(new global::Unity.Collections.NativeArray<global::UnityEngine.Vector2>(length, allocator, options));
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Reads Length from the NativeArray&lt;Vector2&gt; behind thiz.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.Unity_Collections_NativeArrayRqQQxZ2S70YCyvxB41wP5Q_Property_get_LengthType))]
        private static unsafe System.Int32 Unity_Collections_NativeArrayRqQQxZ2S70YCyvxB41wP5Q_Property_get_Length(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                var t = (global::Unity.Collections.NativeArray<global::UnityEngine.Vector2>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                var __result = t.Length;
                // Length does not change t, but the copy is written back as after Dispose, so the
                // handle holds the struct value the last call left behind. The result was captured
                // in __result beforehand and is returned after the write-back.
                ObjectHandleUtility.ResetHandleObject(thiz, t);
                return __result;
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Same unbox, Dispose and write-back sequence as the Vector2 version, for
        /// NativeArray&lt;Vector3&gt;. Addresses from the Vector3 pointer callback become invalid
        /// once it runs.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.Unity_Collections_NativeArrayXDw9u3uBYHFd9hQrqwP7mA_CallDispose_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe void Unity_Collections_NativeArrayXDw9u3uBYHFd9hQrqwP7mA_CallDispose_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                var t = (global::Unity.Collections.NativeArray<global::UnityEngine.Vector3>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                t.Dispose();
                // Without this write-back the handle would keep the pre-Dispose copy that still
                // refers to the freed buffer.
                ObjectHandleUtility.ResetHandleObject(thiz, t);
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
            }
        }


        /// <summary>
        /// Buffer-and-length equality for NativeArray&lt;Vector3&gt;, as for Vector2 above. A
        /// handle holding a NativeArray of another element type fails the cast instead of comparing
        /// unequal.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.Unity_Collections_NativeArrayXDw9u3uBYHFd9hQrqwP7mA_Callop_Equality_vrdbfdWf_jNnpc3OykEL7AType))]
        private static unsafe System.Byte Unity_Collections_NativeArrayXDw9u3uBYHFd9hQrqwP7mA_Callop_Equality_vrdbfdWf_jNnpc3OykEL7A(System.IntPtr left, System.IntPtr right, System.IntPtr* reinteropException)
        {
            try
            {
                return ((global::Unity.Collections.NativeArray<global::UnityEngine.Vector3>)ObjectHandleUtility.GetObjectFromHandle(left) == (global::Unity.Collections.NativeArray<global::UnityEngine.Vector3>)ObjectHandleUtility.GetObjectFromHandle(right)) ? (byte)1 : (byte)0;
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Inequality counterpart for NativeArray&lt;Vector3&gt;; 0 means either equal or failed,
        /// so check reinteropException.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.Unity_Collections_NativeArrayXDw9u3uBYHFd9hQrqwP7mA_Callop_Inequality_vrdbfdWf_jNnpc3OykEL7AType))]
        private static unsafe System.Byte Unity_Collections_NativeArrayXDw9u3uBYHFd9hQrqwP7mA_Callop_Inequality_vrdbfdWf_jNnpc3OykEL7A(System.IntPtr left, System.IntPtr right, System.IntPtr* reinteropException)
        {
            try
            {
                return ((global::Unity.Collections.NativeArray<global::UnityEngine.Vector3>)ObjectHandleUtility.GetObjectFromHandle(left) != (global::Unity.Collections.NativeArray<global::UnityEngine.Vector3>)ObjectHandleUtility.GetObjectFromHandle(right)) ? (byte)1 : (byte)0;
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Returns a handle to a default NativeArray&lt;Vector3&gt; with no buffer and Length 0.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.Unity_Collections_NativeArrayXDw9u3uBYHFd9hQrqwP7mA_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe System.IntPtr Unity_Collections_NativeArrayXDw9u3uBYHFd9hQrqwP7mA_Construct_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(new global::Unity.Collections.NativeArray<global::UnityEngine.Vector3>());
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Allocating constructor for NativeArray&lt;Vector3&gt;: length 10 reserves 120 bytes, 12
        /// per element, owned until the matching Dispose callback.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.Unity_Collections_NativeArrayXDw9u3uBYHFd9hQrqwP7mA_Construct_fyLz0cEPCtnsPNSt__omZwQType))]
        private static unsafe System.IntPtr Unity_Collections_NativeArrayXDw9u3uBYHFd9hQrqwP7mA_Construct_fyLz0cEPCtnsPNSt__omZwQ(System.Int32 length, global::Unity.Collections.Allocator allocator, global::Unity.Collections.NativeArrayOptions options, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(new global::Unity.Collections.NativeArray<global::UnityEngine.Vector3>(length, allocator, options));
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        [MonoPInvokeCallback(typeof(ReinteropInitializer.Unity_Collections_NativeArrayXDw9u3uBYHFd9hQrqwP7mA_Property_get_LengthType))]
        private static unsafe System.Int32 Unity_Collections_NativeArrayXDw9u3uBYHFd9hQrqwP7mA_Property_get_Length(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                var t = (global::Unity.Collections.NativeArray<global::UnityEngine.Vector3>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                var __result = t.Length;
                // The copy is written back after reading Length, just as in the Vector2 version.
                ObjectHandleUtility.ResetHandleObject(thiz, t);
                return __result;
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Dispose for NativeArray&lt;int&gt;, in the same unbox, Dispose, write-back order.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.Unity_Collections_NativeArraytbwVrS8ju1pEiVysliZsJA_CallDispose_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe void Unity_Collections_NativeArraytbwVrS8ju1pEiVysliZsJA_CallDispose_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                var t = (global::Unity.Collections.NativeArray<System.Int32>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                t.Dispose();
                // This must come after Dispose: storing t earlier would save the copy before its
                // state changed.
                ObjectHandleUtility.ResetHandleObject(thiz, t);
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
            }
        }


        /// <summary>
        /// Equality for NativeArray&lt;int&gt;. Two default arrays compare equal and give 1, since
        /// both have no buffer and length 0.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.Unity_Collections_NativeArraytbwVrS8ju1pEiVysliZsJA_Callop_Equality_udAsXu_l5uh9odAsOsJXHQType))]
        private static unsafe System.Byte Unity_Collections_NativeArraytbwVrS8ju1pEiVysliZsJA_Callop_Equality_udAsXu_l5uh9odAsOsJXHQ(System.IntPtr left, System.IntPtr right, System.IntPtr* reinteropException)
        {
            try
            {
                return ((global::Unity.Collections.NativeArray<System.Int32>)ObjectHandleUtility.GetObjectFromHandle(left) == (global::Unity.Collections.NativeArray<System.Int32>)ObjectHandleUtility.GetObjectFromHandle(right)) ? (byte)1 : (byte)0;
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }


        /// <summary>
        /// Inequality for NativeArray&lt;int&gt;. It returns 0 both for equal arrays and on
        /// failure, so the caller tells them apart through reinteropException.
        /// </summary>
        [MonoPInvokeCallback(typeof(ReinteropInitializer.Unity_Collections_NativeArraytbwVrS8ju1pEiVysliZsJA_Callop_Inequality_udAsXu_l5uh9odAsOsJXHQType))]
        private static unsafe System.Byte Unity_Collections_NativeArraytbwVrS8ju1pEiVysliZsJA_Callop_Inequality_udAsXu_l5uh9odAsOsJXHQ(System.IntPtr left, System.IntPtr right, System.IntPtr* reinteropException)
        {
            try
            {
                return ((global::Unity.Collections.NativeArray<System.Int32>)ObjectHandleUtility.GetObjectFromHandle(left) != (global::Unity.Collections.NativeArray<System.Int32>)ObjectHandleUtility.GetObjectFromHandle(right)) ? (byte)1 : (byte)0;
            }
            catch (Exception __exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
                return default;
            }
        }
    }
}
