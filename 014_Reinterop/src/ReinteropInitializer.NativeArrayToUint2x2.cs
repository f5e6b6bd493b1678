/*
 * Exposes static entry points that native code calls to build and query Unity NativeArray values
 * and Unity.Mathematics vectors and matrices. NativeArray values cross the boundary as opaque
 * IntPtr handles made and resolved by ObjectHandleUtility, while the math structs travel by
 * pointer, with results written into memory the caller supplies. Every entry point uses one error
 * protocol: it catches any exception, wraps it in a handle, stores that handle through the
 * reinteropException pointer and returns a default value. A caller must therefore pass a writable
 * exception pointer on every call and check it before trusting the result.
 */
using System;
using Unity.Collections;
using Unity.Mathematics;

namespace Reinterop {
    unsafe partial class ReinteropInitializer {
        /// <summary>
        /// Creates a NativeArray&lt;int&gt; with the parameterless struct constructor and returns a
        /// handle to it. That default value has no allocated buffer and a Length of 0. The
        /// attribute names the delegate type native code uses for this callback, which AOT runtimes
        /// require before a static managed method can be called from unmanaged code.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Collections_NativeArraytbwVrS8ju1pEiVysliZsJA_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        static global::System.IntPtr Unity_Collections_NativeArraytbwVrS8ju1pEiVysliZsJA_Construct_1B2M2Y8AsgTpgAmY7PhCfg(global::System.IntPtr* reinteropException) {
            try {
                return global::Reinterop.ObjectHandleUtility.CreateHandle(new global::Unity.Collections.NativeArray<int>());
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                // default for IntPtr is IntPtr.Zero, so a failed construction hands back a zero
                // handle together with the exception handle.
                return default;
            }
        }
        /// <summary>
        /// Allocates a NativeArray&lt;int&gt; of the given length, using the given allocator and
        /// options, and returns a handle to it. The options decide whether the new elements are
        /// zeroed or left uninitialized. All three arguments pass straight to Unity's constructor,
        /// so any argument it rejects ends up in the exception slot with a zero handle instead of
        /// an array.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Collections_NativeArraytbwVrS8ju1pEiVysliZsJA_Construct_fyLz0cEPCtnsPNSt__omZwQType))]
        static global::System.IntPtr Unity_Collections_NativeArraytbwVrS8ju1pEiVysliZsJA_Construct_fyLz0cEPCtnsPNSt__omZwQ(int length, global::Unity.Collections.Allocator allocator, global::Unity.Collections.NativeArrayOptions options, global::System.IntPtr* reinteropException) {
            try {
                // The buffer is allocated here and not released in this method. The only reference
                // this code keeps to it is the struct stored under the returned handle.
                return global::Reinterop.ObjectHandleUtility.CreateHandle(new global::Unity.Collections.NativeArray<int>(length, allocator, options));
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        /// <summary>
        /// Tests two NativeArray&lt;ushort&gt; handles for equality and answers 1 or 0. Each
        /// handle's object is unboxed to a struct and compared with NativeArray's own == operator.
        /// The answer depends on the two struct values, not on whether left and right are the same
        /// IntPtr, so two distinct handles can compare equal.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Collections_NativeArrayYAIddHPxvLNUfgMxRDxChw_Callop_Equality_V583jKrqBJAPH29Lt9agWAType))]
        static byte Unity_Collections_NativeArrayYAIddHPxvLNUfgMxRDxChw_Callop_Equality_V583jKrqBJAPH29Lt9agWA(global::System.IntPtr left, global::System.IntPtr right, global::System.IntPtr* reinteropException) {
            try {
                // The bool becomes a byte of 1 or 0, giving the native side a fixed one-byte
                // value. If either handle resolves to something other than a NativeArray<ushort>,
                // the unboxing cast throws, and the returned 0 then looks like "not equal" unless
                // the slot is checked.
                return ((global::Unity.Collections.NativeArray<ushort>)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(left) == (global::Unity.Collections.NativeArray<ushort>)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(right)) ? (byte)1 : (byte)0;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        /// <summary>
        /// Inequality counterpart for NativeArray&lt;ushort&gt; handles. It returns 1 when the !=
        /// operator reports the unboxed structs differ and 0 otherwise. Because a failed call also
        /// returns 0, which reads as "equal", the exception slot must be inspected first.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Collections_NativeArrayYAIddHPxvLNUfgMxRDxChw_Callop_Inequality_V583jKrqBJAPH29Lt9agWAType))]
        static byte Unity_Collections_NativeArrayYAIddHPxvLNUfgMxRDxChw_Callop_Inequality_V583jKrqBJAPH29Lt9agWA(global::System.IntPtr left, global::System.IntPtr right, global::System.IntPtr* reinteropException) {
            try {
                return ((global::Unity.Collections.NativeArray<ushort>)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(left) != (global::Unity.Collections.NativeArray<ushort>)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(right)) ? (byte)1 : (byte)0;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        /// <summary>
        /// Returns the Length of the NativeArray&lt;ushort&gt; stored behind a handle. Length is an
        /// element count, not a byte size.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Collections_NativeArrayYAIddHPxvLNUfgMxRDxChw_Property_get_LengthType))]
        static int Unity_Collections_NativeArrayYAIddHPxvLNUfgMxRDxChw_Property_get_Length(global::System.IntPtr thiz, global::System.IntPtr* reinteropException) {
            try {
                // The cast unboxes a copy of the stored struct, so members are read on this local
                // copy, not on the object inside the handle.
                var thizObject = (global::Unity.Collections.NativeArray<ushort>)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz);
                var returnValue = thizObject.Length;
                // The local copy is stored back under the same handle before returning. Any state
                // a member call changed on the copy would otherwise never reach the handle's
                // object. For a plain Length read, the struct written back is unchanged.
                global::Reinterop.ObjectHandleUtility.ResetHandleObject(thiz, thizObject);
                return returnValue;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                // A failure, such as a handle whose object is not a NativeArray<ushort>, returns
                // 0. That is also the valid length of an empty array, so only the exception slot
                // tells the two apart.
                return default;
            }
        }
        /// <summary>
        /// Same handle-based equality test as for ushort arrays, but both objects are unboxed as
        /// NativeArray&lt;uint&gt;. Unboxing needs the exact type, so a handle holding an array of
        /// a different element type makes the call fail instead of comparing unequal.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Collections_NativeArrayCe46szGfJ6vmevqnTM9T9A_Callop_Equality_Mjak7jxj5GQBeCOOhOuHAwType))]
        static byte Unity_Collections_NativeArrayCe46szGfJ6vmevqnTM9T9A_Callop_Equality_Mjak7jxj5GQBeCOOhOuHAw(global::System.IntPtr left, global::System.IntPtr right, global::System.IntPtr* reinteropException) {
            try {
                return ((global::Unity.Collections.NativeArray<uint>)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(left) == (global::Unity.Collections.NativeArray<uint>)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(right)) ? (byte)1 : (byte)0;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        /// <summary>
        /// Returns 1 when the two unboxed NativeArray&lt;uint&gt; values differ under the !=
        /// operator and 0 otherwise. A type mismatch on either handle goes through the exception
        /// slot.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Collections_NativeArrayCe46szGfJ6vmevqnTM9T9A_Callop_Inequality_Mjak7jxj5GQBeCOOhOuHAwType))]
        static byte Unity_Collections_NativeArrayCe46szGfJ6vmevqnTM9T9A_Callop_Inequality_Mjak7jxj5GQBeCOOhOuHAw(global::System.IntPtr left, global::System.IntPtr right, global::System.IntPtr* reinteropException) {
            try {
                return ((global::Unity.Collections.NativeArray<uint>)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(left) != (global::Unity.Collections.NativeArray<uint>)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(right)) ? (byte)1 : (byte)0;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        /// <summary>
        /// Reads the element count of a NativeArray&lt;uint&gt; handle. For example, an array of 10
        /// uint elements reports 10, although it spans 40 bytes.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Collections_NativeArrayCe46szGfJ6vmevqnTM9T9A_Property_get_LengthType))]
        static int Unity_Collections_NativeArrayCe46szGfJ6vmevqnTM9T9A_Property_get_Length(global::System.IntPtr thiz, global::System.IntPtr* reinteropException) {
            try {
                var thizObject = (global::Unity.Collections.NativeArray<uint>)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz);
                var returnValue = thizObject.Length;
                // Writes the unboxed copy back under the handle, as every handle-based member read
                // in this class does.
                global::Reinterop.ObjectHandleUtility.ResetHandleObject(thiz, thizObject);
                return returnValue;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        /// <summary>
        /// Equality test for two NativeArray&lt;byte&gt; handles. It returns 1 when NativeArray's
        /// == operator matches the unboxed structs and 0 when it does not or when the call fails.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Collections_NativeArrayz79ECk55IqLfMIqXBYg_8w_Callop_Equality___ZFbUbDYmnqRGnwegIjKPwType))]
        static byte Unity_Collections_NativeArrayz79ECk55IqLfMIqXBYg_8w_Callop_Equality___ZFbUbDYmnqRGnwegIjKPw(global::System.IntPtr left, global::System.IntPtr right, global::System.IntPtr* reinteropException) {
            try {
                return ((global::Unity.Collections.NativeArray<byte>)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(left) == (global::Unity.Collections.NativeArray<byte>)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(right)) ? (byte)1 : (byte)0;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        /// <summary>
        /// Inequality test for two NativeArray&lt;byte&gt; handles. It returns 1 when != reports a
        /// difference. A 0 after a failure is indistinguishable from "equal" without the slot.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Collections_NativeArrayz79ECk55IqLfMIqXBYg_8w_Callop_Inequality___ZFbUbDYmnqRGnwegIjKPwType))]
        static byte Unity_Collections_NativeArrayz79ECk55IqLfMIqXBYg_8w_Callop_Inequality___ZFbUbDYmnqRGnwegIjKPw(global::System.IntPtr left, global::System.IntPtr right, global::System.IntPtr* reinteropException) {
            try {
                return ((global::Unity.Collections.NativeArray<byte>)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(left) != (global::Unity.Collections.NativeArray<byte>)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(right)) ? (byte)1 : (byte)0;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        /// <summary>
        /// Allocates a NativeArray&lt;byte&gt; from length, allocator and options and returns a
        /// handle to it. For example, a length of 16 with the clearing option yields 16 zero bytes.
        /// A length of 0 gives an empty array whose Length entry point reports 0.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Collections_NativeArrayz79ECk55IqLfMIqXBYg_8w_Construct_fyLz0cEPCtnsPNSt__omZwQType))]
        static global::System.IntPtr Unity_Collections_NativeArrayz79ECk55IqLfMIqXBYg_8w_Construct_fyLz0cEPCtnsPNSt__omZwQ(int length, global::Unity.Collections.Allocator allocator, global::Unity.Collections.NativeArrayOptions options, global::System.IntPtr* reinteropException) {
            try {
                // As with the int variant, the allocation is not released here. Its lifetime
                // follows whatever happens to the returned handle.
                return global::Reinterop.ObjectHandleUtility.CreateHandle(new global::Unity.Collections.NativeArray<byte>(length, allocator, options));
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        /// <summary>
        /// Returns the element count of the NativeArray&lt;byte&gt; behind a handle, which for
        /// bytes equals its size in bytes.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Collections_NativeArrayz79ECk55IqLfMIqXBYg_8w_Property_get_LengthType))]
        static int Unity_Collections_NativeArrayz79ECk55IqLfMIqXBYg_8w_Property_get_Length(global::System.IntPtr thiz, global::System.IntPtr* reinteropException) {
            try {
                // The cast unboxes a copy. The handle's stored object is replaced with it again
                // just below.
                var thizObject = (global::Unity.Collections.NativeArray<byte>)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz);
                var returnValue = thizObject.Length;
                global::Reinterop.ObjectHandleUtility.ResetHandleObject(thiz, thizObject);
                return returnValue;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        /// <summary>
        /// Builds a double2 from x and y and writes it into the caller's memory through
        /// pReturnValue instead of returning it. For example, x = 1.5 and y = -2 produce (1.5, -2).
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_double2_Construct_8gQZlbVINFTIoHYsENgIlAType))]
        static void Unity_Mathematics_double2_Construct_8gQZlbVINFTIoHYsENgIlA(double x, double y, global::Unity.Mathematics.double2* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                // The value is built in a local first and copied out in one assignment.
                // pReturnValue is therefore written only after construction succeeds, and on
                // failure the caller's buffer keeps its earlier contents.
                var returnValue = new global::Unity.Mathematics.double2(x, y);
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Reads one component of a double2 that the caller passes by pointer. Index 0 is x and 1
        /// is y, so (3, 4) at index 1 gives 4.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_double2_Property_get_ItemType))]
        static double Unity_Mathematics_double2_Property_get_Item(global::Unity.Mathematics.double2* thiz, int index, global::System.IntPtr* reinteropException) {
            try {
                // Dereferencing copies the caller's struct, so the caller's memory is only read,
                // never written. No write-back step is needed, unlike the handle-based NativeArray
                // entry points.
                var thizObject = *thiz;
                var returnValue = thizObject[index];
                return returnValue;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                // Failure returns 0.0, which is also a legitimate component value, so the
                // exception slot is the only failure signal.
                return default;
            }
        }
        /// <summary>
        /// Builds a double2x2 from two columns read through the c0 and c1 pointers, since
        /// Unity.Mathematics matrices are column-major. For example, c0 = (1, 2) and c1 = (3, 4)
        /// give a matrix whose first row is (1, 3). Both pointers must reference valid double2
        /// values.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_double2x2_Construct_N2UNoIlt5DjPRS7f8weqIAType))]
        static void Unity_Mathematics_double2x2_Construct_N2UNoIlt5DjPRS7f8weqIA(global::Unity.Mathematics.double2* c0, global::Unity.Mathematics.double2* c1, global::Unity.Mathematics.double2x2* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var returnValue = new global::Unity.Mathematics.double2x2(*c0, *c1);
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Returns one column of a double2x2, not a row, into pReturnValue. With columns (1, 2) and
        /// (3, 4), index 1 writes (3, 4).
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_double2x2_Property_get_ItemType))]
        static void Unity_Mathematics_double2x2_Property_get_Item(global::Unity.Mathematics.double2x2* thiz, int index, global::Unity.Mathematics.double2* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var thizObject = *thiz;
                // The indexer refers into the local copy thizObject, and the assignment below
                // copies that column out, so the caller's matrix is left unchanged.
                var returnValue = thizObject[index];
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Writes a default double3 into pReturnValue. Default struct construction sets all three
        /// components to 0.0, and this overload takes no other input.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_double3_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        static void Unity_Mathematics_double3_Construct_1B2M2Y8AsgTpgAmY7PhCfg(global::Unity.Mathematics.double3* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var returnValue = new global::Unity.Mathematics.double3();
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Builds a double3 from x, y and z and copies it to pReturnValue only if construction
        /// completes.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_double3_Construct_vFScQRRHVnKCy1ZblYgxigType))]
        static void Unity_Mathematics_double3_Construct_vFScQRRHVnKCy1ZblYgxig(double x, double y, double z, global::Unity.Mathematics.double3* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var returnValue = new global::Unity.Mathematics.double3(x, y, z);
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Reads component 0, 1 or 2 of a double3 passed by pointer. For example, (5, 6, 7) at
        /// index 2 returns 7. Any exception the indexer raises is reported through the slot with
        /// 0.0 returned.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_double3_Property_get_ItemType))]
        static double Unity_Mathematics_double3_Property_get_Item(global::Unity.Mathematics.double3* thiz, int index, global::System.IntPtr* reinteropException) {
            try {
                var thizObject = *thiz;
                var returnValue = thizObject[index];
                return returnValue;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        /// <summary>
        /// Builds a double3x3 from three column vectors passed by pointer. c0 becomes the first
        /// column, so its x, y and z fill the first entry of each row.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_double3x3_Construct_qgf8OQh32bnPxjj_codUtgType))]
        static void Unity_Mathematics_double3x3_Construct_qgf8OQh32bnPxjj_codUtg(global::Unity.Mathematics.double3* c0, global::Unity.Mathematics.double3* c1, global::Unity.Mathematics.double3* c2, global::Unity.Mathematics.double3x3* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var returnValue = new global::Unity.Mathematics.double3x3(*c0, *c1, *c2);
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Copies column index of a double3x3 into pReturnValue. Valid indices are 0 to 2.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_double3x3_Property_get_ItemType))]
        static void Unity_Mathematics_double3x3_Property_get_Item(global::Unity.Mathematics.double3x3* thiz, int index, global::Unity.Mathematics.double3* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var thizObject = *thiz;
                var returnValue = thizObject[index];
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Builds a double4 from x, y, z and w and writes it through pReturnValue. The output
        /// buffer is untouched if an exception is caught.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_double4_Construct_vGP51u8UcgYZVrSmxERqcwType))]
        static void Unity_Mathematics_double4_Construct_vGP51u8UcgYZVrSmxERqcw(double x, double y, double z, double w, global::Unity.Mathematics.double4* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var returnValue = new global::Unity.Mathematics.double4(x, y, z, w);
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Reads component 0 to 3 of a double4 passed by pointer. For example, (1, 2, 3, 4) at
        /// index 3 returns 4.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_double4_Property_get_ItemType))]
        static double Unity_Mathematics_double4_Property_get_Item(global::Unity.Mathematics.double4* thiz, int index, global::System.IntPtr* reinteropException) {
            try {
                var thizObject = *thiz;
                var returnValue = thizObject[index];
                return returnValue;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        /// <summary>
        /// Writes a default double4x4 into pReturnValue. Every element is 0.0, so this is the zero
        /// matrix, not the identity.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_double4x4_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        static void Unity_Mathematics_double4x4_Construct_1B2M2Y8AsgTpgAmY7PhCfg(global::Unity.Mathematics.double4x4* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var returnValue = new global::Unity.Mathematics.double4x4();
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Builds a double4x4 from four column vectors c0 to c3 read through pointers. For example,
        /// with c3 = (10, 20, 30, 0), the last column holds 10, 20, 30 and 0.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_double4x4_Construct_Y_Piywi9K91QLK9aeVlq1wType))]
        static void Unity_Mathematics_double4x4_Construct_Y_Piywi9K91QLK9aeVlq1w(global::Unity.Mathematics.double4* c0, global::Unity.Mathematics.double4* c1, global::Unity.Mathematics.double4* c2, global::Unity.Mathematics.double4* c3, global::Unity.Mathematics.double4x4* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var returnValue = new global::Unity.Mathematics.double4x4(*c0, *c1, *c2, *c3);
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Copies column index of a double4x4 into a caller-supplied double4. The source matrix is
        /// read through a copy and never modified.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_double4x4_Property_get_ItemType))]
        static void Unity_Mathematics_double4x4_Property_get_Item(global::Unity.Mathematics.double4x4* thiz, int index, global::Unity.Mathematics.double4* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var thizObject = *thiz;
                var returnValue = thizObject[index];
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Builds a float2 from single-precision x and y. The values are stored as given and
        /// written through pReturnValue.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_float2_Construct_aHAAcVLY3x5GFF0HQijktQType))]
        static void Unity_Mathematics_float2_Construct_aHAAcVLY3x5GFF0HQijktQ(float x, float y, global::Unity.Mathematics.float2* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var returnValue = new global::Unity.Mathematics.float2(x, y);
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Reads component 0 or 1 of a float2 passed by pointer. On failure it returns 0f with the
        /// exception handle set.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_float2_Property_get_ItemType))]
        static float Unity_Mathematics_float2_Property_get_Item(global::Unity.Mathematics.float2* thiz, int index, global::System.IntPtr* reinteropException) {
            try {
                var thizObject = *thiz;
                var returnValue = thizObject[index];
                return returnValue;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        /// <summary>
        /// Builds a float2x2 from two float2 columns passed by pointer, using the same column-major
        /// layout as the double variants.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_float2x2_Construct_nD6FhZgoOnVALNm4NoUCeQType))]
        static void Unity_Mathematics_float2x2_Construct_nD6FhZgoOnVALNm4NoUCeQ(global::Unity.Mathematics.float2* c0, global::Unity.Mathematics.float2* c1, global::Unity.Mathematics.float2x2* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var returnValue = new global::Unity.Mathematics.float2x2(*c0, *c1);
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Writes one float2 column of a float2x2 into pReturnValue. Index 0 yields c0 and index 1
        /// yields c1.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_float2x2_Property_get_ItemType))]
        static void Unity_Mathematics_float2x2_Property_get_Item(global::Unity.Mathematics.float2x2* thiz, int index, global::Unity.Mathematics.float2* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var thizObject = *thiz;
                var returnValue = thizObject[index];
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Builds a float3 from x, y and z and copies it to pReturnValue on success.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_float3_Construct_LB__scTJntm1swre2IwXuIwType))]
        static void Unity_Mathematics_float3_Construct_LB__scTJntm1swre2IwXuIw(float x, float y, float z, global::Unity.Mathematics.float3* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var returnValue = new global::Unity.Mathematics.float3(x, y, z);
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Reads one float3 component through a copied struct. For example, (0.5, 1, 2) at index 0
        /// returns 0.5.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_float3_Property_get_ItemType))]
        static float Unity_Mathematics_float3_Property_get_Item(global::Unity.Mathematics.float3* thiz, int index, global::System.IntPtr* reinteropException) {
            try {
                var thizObject = *thiz;
                var returnValue = thizObject[index];
                return returnValue;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        /// <summary>
        /// Builds a float3x3 whose columns are the three float3 values behind c0, c1 and c2.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_float3x3_Construct_xZgBbnocutib2NGrHT9kpAType))]
        static void Unity_Mathematics_float3x3_Construct_xZgBbnocutib2NGrHT9kpA(global::Unity.Mathematics.float3* c0, global::Unity.Mathematics.float3* c1, global::Unity.Mathematics.float3* c2, global::Unity.Mathematics.float3x3* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var returnValue = new global::Unity.Mathematics.float3x3(*c0, *c1, *c2);
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Copies column index of a float3x3 into pReturnValue without altering the matrix the
        /// caller passed.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_float3x3_Property_get_ItemType))]
        static void Unity_Mathematics_float3x3_Property_get_Item(global::Unity.Mathematics.float3x3* thiz, int index, global::Unity.Mathematics.float3* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var thizObject = *thiz;
                var returnValue = thizObject[index];
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Builds a float4 from x, y, z and w and writes it through pReturnValue.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_float4_Construct_HRdOMAw1wcknBRlYiWJ61QType))]
        static void Unity_Mathematics_float4_Construct_HRdOMAw1wcknBRlYiWJ61Q(float x, float y, float z, float w, global::Unity.Mathematics.float4* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var returnValue = new global::Unity.Mathematics.float4(x, y, z, w);
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Reads component 0 to 3 of a float4 passed by pointer. On failure, 0f comes back
        /// alongside the exception handle.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_float4_Property_get_ItemType))]
        static float Unity_Mathematics_float4_Property_get_Item(global::Unity.Mathematics.float4* thiz, int index, global::System.IntPtr* reinteropException) {
            try {
                var thizObject = *thiz;
                var returnValue = thizObject[index];
                return returnValue;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }
        /// <summary>
        /// Builds a float4x4 from four float4 columns passed by pointer. For example, an identity
        /// matrix needs c0 = (1, 0, 0, 0), c1 = (0, 1, 0, 0) and so on.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_float4x4_Construct_40mXKMXvvkbHdnVEuqJdswType))]
        static void Unity_Mathematics_float4x4_Construct_40mXKMXvvkbHdnVEuqJdsw(global::Unity.Mathematics.float4* c0, global::Unity.Mathematics.float4* c1, global::Unity.Mathematics.float4* c2, global::Unity.Mathematics.float4* c3, global::Unity.Mathematics.float4x4* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var returnValue = new global::Unity.Mathematics.float4x4(*c0, *c1, *c2, *c3);
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Copies column index of a float4x4 into a caller-supplied float4, using the same
        /// read-through-copy pattern as the double4x4 entry point.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_float4x4_Property_get_ItemType))]
        static void Unity_Mathematics_float4x4_Property_get_Item(global::Unity.Mathematics.float4x4* thiz, int index, global::Unity.Mathematics.float4* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var thizObject = *thiz;
                var returnValue = thizObject[index];
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Builds an int2 from x and y and writes it through pReturnValue.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_int2_Construct_CSSfw_WOk6__K5__v8pO4eLwType))]
        static void Unity_Mathematics_int2_Construct_CSSfw_WOk6__K5__v8pO4eLw(int x, int y, global::Unity.Mathematics.int2* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var returnValue = new global::Unity.Mathematics.int2(x, y);
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Builds an int2x2 from two int2 columns. For example, c0 = (1, 0) and c1 = (0, 1) produce
        /// the integer identity.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_int2x2_Construct_mnOQ_opjj2StriajDwrD9gType))]
        static void Unity_Mathematics_int2x2_Construct_mnOQ_opjj2StriajDwrD9g(global::Unity.Mathematics.int2* c0, global::Unity.Mathematics.int2* c1, global::Unity.Mathematics.int2x2* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var returnValue = new global::Unity.Mathematics.int2x2(*c0, *c1);
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Builds an int3 from x, y and z and copies it to the caller's buffer after construction.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_int3_Construct_2lzDmp63Mfw__oFMy0HdgWwType))]
        static void Unity_Mathematics_int3_Construct_2lzDmp63Mfw__oFMy0HdgWw(int x, int y, int z, global::Unity.Mathematics.int3* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var returnValue = new global::Unity.Mathematics.int3(x, y, z);
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Builds an int3x3 from three int3 columns read through pointers.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_int3x3_Construct_A__Tj4TB5T_s22Xd4RW46FgType))]
        static void Unity_Mathematics_int3x3_Construct_A__Tj4TB5T_s22Xd4RW46Fg(global::Unity.Mathematics.int3* c0, global::Unity.Mathematics.int3* c1, global::Unity.Mathematics.int3* c2, global::Unity.Mathematics.int3x3* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var returnValue = new global::Unity.Mathematics.int3x3(*c0, *c1, *c2);
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Builds an int4 from x, y, z and w and writes it through pReturnValue.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_int4_Construct_ima1GH0lko9R2DnR_aRPywType))]
        static void Unity_Mathematics_int4_Construct_ima1GH0lko9R2DnR_aRPyw(int x, int y, int z, int w, global::Unity.Mathematics.int4* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var returnValue = new global::Unity.Mathematics.int4(x, y, z, w);
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Builds an int4x4 from four int4 columns passed by pointer. c0 to c3 fill the columns in
        /// order.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_int4x4_Construct___u7bLaYK7NsvS7W3VaLQcwType))]
        static void Unity_Mathematics_int4x4_Construct___u7bLaYK7NsvS7W3VaLQcw(global::Unity.Mathematics.int4* c0, global::Unity.Mathematics.int4* c1, global::Unity.Mathematics.int4* c2, global::Unity.Mathematics.int4* c3, global::Unity.Mathematics.int4x4* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var returnValue = new global::Unity.Mathematics.int4x4(*c0, *c1, *c2, *c3);
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Builds a uint2 from two unsigned components and writes it through pReturnValue. Each
        /// component covers 0 to 4294967295 and is taken unchanged from the native arguments.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_uint2_Construct_41DRfMZ91WmKUsGkzEnbPwType))]
        static void Unity_Mathematics_uint2_Construct_41DRfMZ91WmKUsGkzEnbPw(uint x, uint y, global::Unity.Mathematics.uint2* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var returnValue = new global::Unity.Mathematics.uint2(x, y);
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
        /// <summary>
        /// Builds a uint2x2 from two uint2 columns read through pointers. For example, c0 = (1, 2)
        /// and c1 = (3, 4) give a first row of (1, 3). The result reaches pReturnValue only if no
        /// exception is caught.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_uint2x2_Construct_P1cAnApbSLA3Xc3DztNMzwType))]
        static void Unity_Mathematics_uint2x2_Construct_P1cAnApbSLA3Xc3DztNMzw(global::Unity.Mathematics.uint2* c0, global::Unity.Mathematics.uint2* c1, global::Unity.Mathematics.uint2x2* pReturnValue, global::System.IntPtr* reinteropException) {
            try {
                var returnValue = new global::Unity.Mathematics.uint2x2(*c0, *c1);
                *pReturnValue = returnValue;
                return;
            } catch (Exception e) {
                *reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
                return;
            }
        }
    }
}
