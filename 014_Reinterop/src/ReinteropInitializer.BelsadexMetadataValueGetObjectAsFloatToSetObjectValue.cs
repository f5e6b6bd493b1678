/*
 * Lets native code call into managed BelsadexMetadataValue through static callbacks that it can
 * invoke directly. Objects cross the boundary as IntPtr handles:
 * ObjectHandleUtility.GetObjectFromHandle resolves incoming handles, and CreateHandle wraps
 * outgoing objects, including strings and exceptions. The GetObjectAs* callbacks call static
 * readers and report a nullable result as a byte flag, with the value written through a pointer.
 * The Get* callbacks call instance readers with a caller-supplied default, and the SetObjectValue
 * callbacks each reach one overload chosen by argument type. Each callback catches exceptions,
 * stores them as a handle in *reinteropException, and returns zero or nothing instead.
 */
using AOT;
using BelsadexForUnity;
using System;
using Unity.Mathematics;

namespace Reinterop
{
    internal partial class ReinteropInitializer
    {
        /// <summary>
        /// Returns 1 after writing the matrix to *pReturnValue when GetObjectAsFloat4x4 produces a
        /// value, and 0 otherwise. A 0 means one of two things: the reader returned null, or it
        /// threw and the exception handle was stored. This method writes *reinteropException only
        /// on the throwing path. The native caller therefore has to clear that slot before the call
        /// and test it afterwards to tell the two cases apart.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsFloat4x4_AtRYgGwV_m_laH7E6OJuzQType))]
        private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsFloat4x4_AtRYgGwV_m_laH7E6OJuzQ(IntPtr inObject, float4x4* pReturnValue, IntPtr* reinteropException)
        {
            // Left unassigned on purpose. The compiler accepts the later read because the catch
            // block returns, so control reaches the null test only after the try has assigned a
            // value.
            float4x4? returnValue;
            try
            {
                // The handle is resolved inside the try. A failure during the lookup and a failure
                // inside GetObjectAsFloat4x4 are therefore reported the same way, through the
                // exception slot.
                returnValue = BelsadexForUnity.BelsadexMetadataValue.GetObjectAsFloat4x4((System.Object)ObjectHandleUtility.GetObjectFromHandle(inObject));
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                // On this path *pReturnValue is left untouched, so the caller must not read it.
                // reinteropException itself is dereferenced here, so it must point at writable
                // storage on every call, not only on calls expected to fail.
                return 0;
            }
            // For a nullable value type, comparing with null tests HasValue. Reading .Value is
            // reached only when a value exists, so it cannot throw here.
            if (returnValue != null)
            {
                *pReturnValue = returnValue.Value;
                // pReturnValue is dereferenced only on this path. It must still point at writable
                // float4x4 storage on every call, because the caller cannot know beforehand
                // whether a value will come back.
                return 1;
            }
            // A null result returns 0 and touches neither output pointer.
            return 0;
        }

        /// <summary>
        /// Uses the same flag-and-pointer protocol for a 16-bit signed result. Trace: if
        /// GetObjectAsInt16 returns 300, 300 is written to *pReturnValue and 1 is returned. If it
        /// returns null, 0 is returned and *pReturnValue keeps whatever the caller put there.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsInt16_AtRYgGwV_m_laH7E6OJuzQType))]
        private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsInt16_AtRYgGwV_m_laH7E6OJuzQ(IntPtr inObject, short* pReturnValue, IntPtr* reinteropException)
        {
            short? returnValue;
            try
            {
                // The resolved object is passed on as System.Object with no type check in this
                // wrapper. Whether a given object converts is decided entirely by
                // GetObjectAsInt16.
                returnValue = BelsadexForUnity.BelsadexMetadataValue.GetObjectAsInt16((System.Object)ObjectHandleUtility.GetObjectFromHandle(inObject));
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                // To the caller, returning 0 here looks the same as a null result. Only the
                // exception slot separates the two.
                return 0;
            }
            if (returnValue != null)
            {
                *pReturnValue = returnValue.Value;
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// This is the 32-bit variant. The value slot is a C# int of four bytes, so the native side
        /// must pass a pointer to a 32-bit integer.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsInt32_AtRYgGwV_m_laH7E6OJuzQType))]
        private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsInt32_AtRYgGwV_m_laH7E6OJuzQ(IntPtr inObject, int* pReturnValue, IntPtr* reinteropException)
        {
            int? returnValue;
            try
            {
                returnValue = BelsadexForUnity.BelsadexMetadataValue.GetObjectAsInt32((System.Object)ObjectHandleUtility.GetObjectFromHandle(inObject));
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return 0;
            }
            // The flag, not the written value, signals success. A result of 0 still takes this
            // branch, writes 0, and returns 1.
            if (returnValue != null)
            {
                *pReturnValue = returnValue.Value;
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// This is the 64-bit signed variant. A long occupies eight bytes, and pReturnValue must
        /// address that much writable memory.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsInt64_AtRYgGwV_m_laH7E6OJuzQType))]
        private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsInt64_AtRYgGwV_m_laH7E6OJuzQ(IntPtr inObject, long* pReturnValue, IntPtr* reinteropException)
        {
            long? returnValue;
            try
            {
                returnValue = BelsadexForUnity.BelsadexMetadataValue.GetObjectAsInt64((System.Object)ObjectHandleUtility.GetObjectFromHandle(inObject));
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return 0;
            }
            if (returnValue != null)
            {
                *pReturnValue = returnValue.Value;
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// This is the signed 8-bit variant. Because the flag is also a byte, a 0 in *pReturnValue
        /// after a return of 1 is a real zero. For example, if GetObjectAsSByte yields 0, the
        /// method writes 0 and returns 1. If it yields -128, the method writes -128 and also
        /// returns 1.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsSByte_AtRYgGwV_m_laH7E6OJuzQType))]
        private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsSByte_AtRYgGwV_m_laH7E6OJuzQ(IntPtr inObject, sbyte* pReturnValue, IntPtr* reinteropException)
        {
            sbyte? returnValue;
            try
            {
                returnValue = BelsadexForUnity.BelsadexMetadataValue.GetObjectAsSByte((System.Object)ObjectHandleUtility.GetObjectFromHandle(inObject));
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                // As with the other readers, an exception and a null result both return 0 here.
                return 0;
            }
            if (returnValue != null)
            {
                *pReturnValue = returnValue.Value;
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Unlike the numeric readers, the string result travels back as a returned handle, with no
        /// flag byte or value pointer. An exception returns IntPtr zero. Whether a null string also
        /// yields a zero handle depends on CreateHandle, so the exception slot is what separates a
        /// failure from a successful result.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsString_AtRYgGwV_m_laH7E6OJuzQType))]
        private static unsafe IntPtr BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsString_AtRYgGwV_m_laH7E6OJuzQ(IntPtr inObject, IntPtr* reinteropException)
        {
            try
            {
                // Two handle crossings happen in this one expression. inObject is resolved on the
                // way in, and the string result is wrapped in a handle by CreateHandle on the way
                // out. A throw in either step lands in the catch below.
                return ObjectHandleUtility.CreateHandle((System.Object)BelsadexForUnity.BelsadexMetadataValue.GetObjectAsString((System.Object)ObjectHandleUtility.GetObjectFromHandle(inObject)));
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return (IntPtr)0;
            }
        }

        /// <summary>
        /// This is the unsigned 16-bit variant of the flag-and-pointer reader. It handles null and
        /// exceptions exactly as the signed readers above do.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsUInt16_AtRYgGwV_m_laH7E6OJuzQType))]
        private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsUInt16_AtRYgGwV_m_laH7E6OJuzQ(IntPtr inObject, ushort* pReturnValue, IntPtr* reinteropException)
        {
            ushort? returnValue;
            try
            {
                returnValue = BelsadexForUnity.BelsadexMetadataValue.GetObjectAsUInt16((System.Object)ObjectHandleUtility.GetObjectFromHandle(inObject));
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return 0;
            }
            // For example, a result of 65535 is written unchanged into the ushort slot and 1 is
            // returned. No narrowing happens here because the nullable and the pointer share the
            // same type.
            if (returnValue != null)
            {
                *pReturnValue = returnValue.Value;
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// This is the unsigned 32-bit variant. pReturnValue must address a four-byte unsigned
        /// slot.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsUInt32_AtRYgGwV_m_laH7E6OJuzQType))]
        private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsUInt32_AtRYgGwV_m_laH7E6OJuzQ(IntPtr inObject, uint* pReturnValue, IntPtr* reinteropException)
        {
            uint? returnValue;
            try
            {
                returnValue = BelsadexForUnity.BelsadexMetadataValue.GetObjectAsUInt32((System.Object)ObjectHandleUtility.GetObjectFromHandle(inObject));
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return 0;
            }
            if (returnValue != null)
            {
                *pReturnValue = returnValue.Value;
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// This is the unsigned 64-bit variant. The full ulong range up to 18446744073709551615
        /// fits the slot, so no value is clipped between the reader and the caller.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsUInt64_AtRYgGwV_m_laH7E6OJuzQType))]
        private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsUInt64_AtRYgGwV_m_laH7E6OJuzQ(IntPtr inObject, ulong* pReturnValue, IntPtr* reinteropException)
        {
            ulong? returnValue;
            try
            {
                returnValue = BelsadexForUnity.BelsadexMetadataValue.GetObjectAsUInt64((System.Object)ObjectHandleUtility.GetObjectFromHandle(inObject));
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return 0;
            }
            if (returnValue != null)
            {
                *pReturnValue = returnValue.Value;
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// This is an instance reader with a fallback. GetSByte's result is returned directly, with
        /// no flag. On an exception it returns 0 rather than defaultValue. A caller that passes -1
        /// as the default and gets 0 back therefore cannot tell a genuine 0 from a failure without
        /// checking *reinteropException.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetSByte_u__Z7K16N77kyh7TEGfcD6wType))]
        private static unsafe sbyte BelsadexForUnity_BelsadexMetadataValue_CallGetSByte_u__Z7K16N77kyh7TEGfcD6w(IntPtr thiz, sbyte defaultValue, IntPtr* reinteropException)
        {
            try
            {
                // thiz must be a handle to a BelsadexMetadataValue; any other object makes the cast
                // throw, which surfaces as an exception handle.
                return ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetSByte(defaultValue);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                // The int literal 0 converts implicitly to sbyte because it is a constant within
                // range.
                return 0;
            }
        }

        /// <summary>
        /// Both the target and the default arrive as handles. The resolved default is cast to
        /// System.String, so a handle to any other type throws InvalidCastException inside the try.
        /// That failure is reported through the exception slot instead of escaping into native
        /// code.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetString_lQJ2w4ouvMx3GLqlEgEyGgType))]
        private static unsafe IntPtr BelsadexForUnity_BelsadexMetadataValue_CallGetString_lQJ2w4ouvMx3GLqlEgEyGg(IntPtr thiz, IntPtr defaultValue, IntPtr* reinteropException)
        {
            try
            {
                // Evaluation runs left to right. First thiz is resolved and cast, then
                // defaultValue is resolved and cast, then GetString runs, and finally its result
                // is wrapped in a new handle. A throw at any step skips the steps after it.
                return ObjectHandleUtility.CreateHandle((System.Object)((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetString((System.String)ObjectHandleUtility.GetObjectFromHandle(defaultValue)));
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                // A zero handle is the failure value here, mirroring the static string reader
                // above.
                return (IntPtr)0;
            }
        }

        /// <summary>
        /// This is the unsigned 16-bit reader with a default. A failure returns 0 even when
        /// defaultValue is, for example, 65535. A 0 result is therefore trustworthy only after the
        /// exception slot has been checked.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetUInt16_BrHiKvcj_xRGpq___J3u__uQType))]
        private static unsafe ushort BelsadexForUnity_BelsadexMetadataValue_CallGetUInt16_BrHiKvcj_xRGpq___J3u__uQ(IntPtr thiz, ushort defaultValue, IntPtr* reinteropException)
        {
            try
            {
                return ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetUInt16(defaultValue);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return 0;
            }
        }

        /// <summary>
        /// This is the unsigned 32-bit reader with a default. As above, a 0 return is ambiguous
        /// until *reinteropException has been read.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetUInt32_vwiv7sse1kaHlVcmj3cmhAType))]
        private static unsafe uint BelsadexForUnity_BelsadexMetadataValue_CallGetUInt32_vwiv7sse1kaHlVcmj3cmhA(IntPtr thiz, uint defaultValue, IntPtr* reinteropException)
        {
            try
            {
                return ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetUInt32(defaultValue);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return 0;
            }
        }

        /// <summary>
        /// This is the unsigned 64-bit reader with a default, following the same direct-return
        /// pattern and the same 0 on failure.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetUInt64_IoU0bf6YAddSM0L1le5WZwType))]
        private static unsafe ulong BelsadexForUnity_BelsadexMetadataValue_CallGetUInt64_IoU0bf6YAddSM0L1le5WZw(IntPtr thiz, ulong defaultValue, IntPtr* reinteropException)
        {
            try
            {
                return ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetUInt64(defaultValue);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return 0;
            }
        }

        /// <summary>
        /// Writes an sbyte. Overload resolution happens at compile time from the parameter's static
        /// type, so this callback reaches the sbyte overload of SetObjectValue. Changing the
        /// parameter type would route the call to a different overload without any error.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue___hk7qZfa8rr3GOj5LB___2wType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue___hk7qZfa8rr3GOj5LB___2w(IntPtr thiz, sbyte input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// Vector and matrix values arrive by pointer rather than by value. input is dereferenced
        /// inside the try, so it must point at a readable double2 for the whole call.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue___WBWu0KVcnlBoRHTz18iQgType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue___WBWu0KVcnlBoRHTz18iQg(IntPtr thiz, double2* input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(*input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// Passes a float3x3 by pointer under the same rule. The dereference is the only read of
        /// input, so the native buffer needs to stay valid only until this callback returns.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue__dwRw4SrC5dQwg9WXOVCWAType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue__dwRw4SrC5dQwg9WXOVCWA(IntPtr thiz, float3x3* input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(*input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// Passes a BelsadexIntVec3 by pointer. The dereferenced struct selects the overload that
        /// takes that type.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_0MPHAdrwN6Tw6ckL78VuSwType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_0MPHAdrwN6Tw6ckL78VuSw(IntPtr thiz, BelsadexIntVec3* input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(*input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// Passes a double3 by pointer. The pattern matches the double2 setter above, differing
        /// only in width.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_1dZuiOwXjOp7XXu7VmYFKgType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_1dZuiOwXjOp7XXu7VmYFKg(IntPtr thiz, double3* input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(*input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// Passes a BelsadexIntVec2 by pointer. Like every setter here, it returns nothing, so the
        /// exception slot is the only sign of failure.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_1WBg__LUjCHSaTnVxWpW9hgType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_1WBg__LUjCHSaTnVxWpW9hg(IntPtr thiz, BelsadexIntVec2* input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(*input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// A scalar double is passed by value. No pointer is involved, so only thiz and the
        /// exception slot need to be valid.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_2x5EigY7rzmfbErsKTGuwAType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_2x5EigY7rzmfbErsKTGuwA(IntPtr thiz, double input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// Passes a double3x3 by pointer. The dereference inside the try selects the double3x3
        /// overload.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_3NklrXK7mSsrFiAUMUIpHwType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_3NklrXK7mSsrFiAUMUIpHw(IntPtr thiz, double3x3* input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(*input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// Passes a BelsadexUintVec2 by pointer. Unsigned and signed vector types have separate
        /// callbacks because each one reaches its own overload.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_6IVxYw6_3__T__eM__j5WVcGAType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_6IVxYw6_3__T__eM__j5WVcGA(IntPtr thiz, BelsadexUintVec2* input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(*input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// Passes a float3 by pointer, following the same dereference-then-call pattern.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_9Xqzdq684P0z1H__FquaaBAType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_9Xqzdq684P0z1H__FquaaBA(IntPtr thiz, float3* input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(*input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// This is the plain byte setter. The value goes unchanged to the byte overload, so 255
        /// stays 255. Compare the callback further down that also takes a byte but stores a bool.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_AOHrSvkQjQG6kWS8yHSsZgType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_AOHrSvkQjQG6kWS8yHSsZg(IntPtr thiz, byte input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// Passes a BelsadexUintVec3 by pointer to its matching overload.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_AZB45d2Wd0Dhi64vRZNcpQType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_AZB45d2Wd0Dhi64vRZNcpQ(IntPtr thiz, BelsadexUintVec3* input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(*input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// Passes a double4x4 by pointer. This is the largest value type handled here, but it
        /// follows the same rule that input must be readable for the whole call.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_cbZNG6837P_AD_Fyz7orDgType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_cbZNG6837P_AD_Fyz7orDg(IntPtr thiz, double4x4* input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(*input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// Passes a BelsadexUintVec4 by pointer to its matching overload.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_CxH9s__3LeVVRneWxCIMJeQType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_CxH9s__3LeVVRneWxCIMJeQ(IntPtr thiz, BelsadexUintVec4* input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(*input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// A scalar uint is passed by value and goes to the uint overload.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_dwf4e0_X4__X16sg27oT_HAType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_dwf4e0_X4__X16sg27oT_HA(IntPtr thiz, uint input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// A scalar long is passed by value. Its overload is separate from the int and ulong ones,
        /// so values keep their signedness and width.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_FD9BTdwh6Rq_Uqnx3WcYzwType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_FD9BTdwh6Rq_Uqnx3WcYzw(IntPtr thiz, long input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// A scalar short is passed by value and goes to the short overload.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_GOjK0KanRT1fe9j2Ayd54AType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_GOjK0KanRT1fe9j2Ayd54A(IntPtr thiz, short input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// A scalar int is passed by value. Because the parameter type is int, the int overload is
        /// the one chosen.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_hQOJfT5zVEav_dYgl__2qDAType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_hQOJfT5zVEav_dYgl__2qDA(IntPtr thiz, int input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// A scalar ushort is passed by value and goes to the ushort overload.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_J5rOnxox49GXbyekWYJkRgType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_J5rOnxox49GXbyekWYJkRg(IntPtr thiz, ushort input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// Passes a BelsadexUintMat2x2 by pointer to its matching overload.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_jpn00ft20c7Tvsbl6__LFPgType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_jpn00ft20c7Tvsbl6__LFPg(IntPtr thiz, BelsadexUintMat2x2* input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(*input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// Has the same native signature as the byte setter above, but converts the byte to a bool
        /// before the call, so the bool overload runs. Any nonzero byte counts as true: 1 and 255
        /// both become true, and only 0 becomes false.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_K2SuSn7V3nS18YMZRRK2LwType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_K2SuSn7V3nS18YMZRRK2Lw(IntPtr thiz, byte input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(0 != input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// Passes a BelsadexIntMat2x2 by pointer to its matching overload.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_KdIbPno6dUQIzkDlllX7cQType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_KdIbPno6dUQIzkDlllX7cQ(IntPtr thiz, BelsadexIntMat2x2* input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(*input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// Passes a BelsadexIntMat3x3 by pointer to its matching overload.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_LfJM7X33EQGf4jiLbGxqWwType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_LfJM7X33EQGf4jiLbGxqWw(IntPtr thiz, BelsadexIntMat3x3* input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(*input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// Passes a double4 by pointer to its matching overload.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_lWaGb__IpQLOSjzXG2ChwiQType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_lWaGb__IpQLOSjzXG2ChwiQ(IntPtr thiz, double4* input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(*input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// This is the string setter. input is a handle that is resolved and then cast to
        /// System.String. A handle to a non-string object throws InvalidCastException before
        /// SetObjectValue is reached, and the exception lands in the exception slot.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_OekvF3gFc1nGTHuKfXsZ3gType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_OekvF3gFc1nGTHuKfXsZ3g(IntPtr thiz, IntPtr input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue((System.String)ObjectHandleUtility.GetObjectFromHandle(input));
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// Passes a BelsadexUintMat4x4 by pointer to its matching overload.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_OHiI21kQ_keDg54_OLHJFAType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_OHiI21kQ_keDg54_OLHJFA(IntPtr thiz, BelsadexUintMat4x4* input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(*input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// Passes a float2x2 by pointer to its matching overload.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_p6Nq4_g8K2hv1dGlLZFq4AType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_p6Nq4_g8K2hv1dGlLZFq4A(IntPtr thiz, float2x2* input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(*input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }

        /// <summary>
        /// A scalar ulong is passed by value. It goes to the ulong overload, so the full unsigned
        /// 64-bit range reaches the callee.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_qWiVKY8F7ND55zOj2iwazgType))]
        private static unsafe void BelsadexForUnity_BelsadexMetadataValue_CallSetObjectValue_qWiVKY8F7ND55zOj2iwazg(IntPtr thiz, ulong input, IntPtr* reinteropException)
        {
            try
            {
                ((global::BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetObjectValue(input);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle((System.Object)exception);
                return;
            }
        }
    }
}
