/*
 * Native code reaches BelsadexMetadataValue through these static unsafe callbacks, which take
 * object handles and raw pointers instead of managed references. The instance getters resolve the
 * thiz handle, cast it, call one getter with the caller's default and return the result directly.
 * GetArray instead wraps its result in a newly created handle, and GetBoolean maps a byte to a
 * bool and back. The static GetObjectAs callbacks resolve any object handle, ask
 * BelsadexMetadataValue for an optional value and report it through pReturnValue plus a 1 or 0
 * flag. All of them share one failure path: the exception becomes a handle stored through
 * reinteropException, and the return type's zero comes back. No fields or shared state appear, so
 * calls can come in any order, and each one needs only valid handles and writable pointers.
 */
using AOT;
using Reinterop;
using System;
using Unity.Mathematics;
using UnityEngine;

namespace Reinterop
{
  internal partial class ReinteropInitializer
  {
    /// <summary>
    /// Native-callable entry points for BelsadexMetadataValue. Every callback resolves a handle back
    /// to its managed object, runs one call and never lets a managed exception unwind into native
    /// frames. A thrown exception is wrapped in a new handle and written through
    /// reinteropException, and the return value is then only a placeholder.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetArray_1B2M2Y8AsgTpgAmY7PhCfgType))]
    private static unsafe nint BelsadexForUnity_BelsadexMetadataValue_CallGetArray_1B2M2Y8AsgTpgAmY7PhCfg(
        nint thiz, 
        nint *reinteropException)
    {
      // Resolving the handle, the cast, the GetArray call and creating the result handle all run
      // inside this try, so a throw from any of those steps goes to the catch below.
      try
      {
        // A handle that does not refer to a BelsadexMetadataValue makes the cast throw. The failure
        // then reaches the caller through reinteropException rather than as a crash.
        return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz))
                  .GetArray());
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        // On failure 0 is returned in place of the array handle. Nothing in this method resets
        // reinteropException on success, so a native caller has to clear it before the call to
        // know whether this 0 means anything.
        return default(nint);
      }
    }
    /// <summary>
    /// Booleans cross the boundary as bytes in both directions: the default arrives as a byte and
    /// the answer leaves as one.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetBoolean_8644xplB2__fgXE67sxDhigType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetBoolean_8644xplB2__fgXE67sxDhig(
        nint thiz, 
        byte defaultValue, 
        nint *reinteropException)
    {
      try
      {
        // Any nonzero byte counts as a true default, so 2 or 255 act like 1. The bool result is
        // then narrowed to exactly 1 or 0; for example, a default of 255 with GetBoolean returning
        // true yields 1, and a false result yields 0 whatever came in.
        return ((BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz))
                  .GetBoolean((defaultValue != 0))
               ?(byte)1:(byte)0;
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        // A failure returns 0, the same byte as a false result, so only reinteropException
        // separates an error from a plain false.
        return default(byte);
      }
    }
    /// <summary>
    /// Byte values need no mapping, so the default goes in and the result comes out unchanged.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetByte_bGdPWSKS_QzGTQdjd0YUfgType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetByte_bGdPWSKS_QzGTQdjd0YUfg(
        nint thiz, 
        byte defaultValue, 
        nint *reinteropException)
    {
      try
      {
        // The default is only forwarded. Whether GetByte falls back to it is decided inside
        // GetByte, because this wrapper has no check of its own that could substitute it.
        return ((BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz))
                  .GetByte(defaultValue);
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        // 0 is also a legal byte result, so the exception slot is the only failure signal here.
        return default(byte);
      }
    }
    /// <summary>
    /// The numeric getters from here to GetInt64 follow this same pattern, each with its own return
    /// type, and none of them converts the default or the result.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetDouble_N2mzpgM1De7RfBi9SEVd3gType))]
    private static unsafe double BelsadexForUnity_BelsadexMetadataValue_CallGetDouble_N2mzpgM1De7RfBi9SEVd3g(
        nint thiz, 
        double defaultValue, 
        nint *reinteropException)
    {
      try
      {
        // A NaN or infinite default reaches GetDouble as it is, because no range or validity check
        // happens in this callback.
        return ((BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz))
                  .GetDouble(defaultValue);
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        // default(double) is 0.0, which a caller cannot tell apart from a real zero result without
        // reading the exception slot.
        return default(double);
      }
    }
    /// <summary>
    /// Single precision is kept end to end: the float default is neither widened nor narrowed in
    /// this callback.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetFloat_vH9G7A1WLTqjf5CZMDNGIgType))]
    private static unsafe float BelsadexForUnity_BelsadexMetadataValue_CallGetFloat_vH9G7A1WLTqjf5CZMDNGIg(
        nint thiz, 
        float defaultValue, 
        nint *reinteropException)
    {
      try
      {
        // The instance is looked up again on every call and nothing is cached between callbacks,
        // so each call depends only on thiz still resolving to the object at that moment.
        return ((BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz))
                  .GetFloat(defaultValue);
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(float);
      }
    }
    /// <summary>
    /// The short parameter already limits the default to -32768 through 32767, so GetInt16 receives
    /// it without any range check.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetInt16_WvwSboUzc5ebxbHqu1PVQQType))]
    private static unsafe short BelsadexForUnity_BelsadexMetadataValue_CallGetInt16_WvwSboUzc5ebxbHqu1PVQQ(
        nint thiz, 
        short defaultValue, 
        nint *reinteropException)
    {
      try
      {
        return ((BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz))
                  .GetInt16(defaultValue);
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(short);
      }
    }
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetInt32_998gVIdn2_HYywxhSBOEWQType))]
    private static unsafe int BelsadexForUnity_BelsadexMetadataValue_CallGetInt32_998gVIdn2_HYywxhSBOEWQ(
        nint thiz, 
        int defaultValue, 
        nint *reinteropException)
    {
      try
      {
        // GetInt32 receives the default unchanged, so -1 stays -1 and any sentinel default chosen
        // on the native side arrives intact.
        return ((BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz))
                  .GetInt32(defaultValue);
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(int);
      }
    }
    /// <summary>
    /// A 64-bit default such as long.MaxValue, 9223372036854775807, reaches GetInt64 intact because
    /// both sides use long.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetInt64_QUJbZD3LR0PMPHpOtGaL8AType))]
    private static unsafe long BelsadexForUnity_BelsadexMetadataValue_CallGetInt64_QUJbZD3LR0PMPHpOtGaL8A(
        nint thiz, 
        long defaultValue, 
        nint *reinteropException)
    {
      try
      {
        // thiz comes first and defaultValue second, the same order every instance getter with a
        // default uses; it has to match the delegate type named in the attribute.
        return ((BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(thiz))
                  .GetInt64(defaultValue);
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        // Like the other instance getters, the failure value is the zero of the return type, here
        // 0L.
        return default(long);
      }
    }
    /// <summary>
    /// The GetObjectAs callbacks are static and take an arbitrary object handle instead of a
    /// BelsadexMetadataValue. The return byte means "a value was produced": 1 means pReturnValue was
    /// written, and 0 means it was left untouched.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBoolean_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBoolean_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        bool *pReturnValue, 
        nint *reinteropException)
    {
      // If resolving inObject throws, that failure is reported through reinteropException like any
      // other exception from the getter.
      try
      {
        // inObject is handed over as a plain object, so GetObjectAsBoolean alone decides which
        // stored kinds it can read as a boolean, and an empty result means there is no value.
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsBoolean(ObjectHandleUtility.GetObjectFromHandle(inObject));
        // Branching on HasValue leaves *pReturnValue untouched when there is nothing to report, so
        // whatever the caller stored there beforehand survives a 0 return.
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=returnValueReinteropManaged.Value;
          // 1 is returned only after the store, so a 1 always means the pointee holds a value
          // written by this call.
          return 1;
        }
        else
        {
          // This 0 is not an error: reinteropException stays as the caller set it.
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        // An exception also returns 0, so the flag alone cannot separate failure from absence.
        // Success paths never write reinteropException, so the caller must set it before the call.
        return default(byte);
      }
    }
    /// <summary>
    /// bool* and byte* both point at a single byte, but the Boolean variant stores a managed bool
    /// while this one stores the byte value itself.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsByte_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsByte_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        byte *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        // Any conversion to byte happens inside GetObjectAsByte, and this wrapper only copies the
        // answer it gets.
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsByte(ObjectHandleUtility.GetObjectFromHandle(inObject));
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=returnValueReinteropManaged.Value;
          return 1;
        }
        else
        {
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(byte);
      }
    }
    /// <summary>
    /// For struct results the store copies the whole BelsadexIntMat2x2 into caller memory.
    /// pReturnValue must therefore point at writable storage of at least sizeof(BelsadexIntMat2x2),
    /// laid out the same way as the managed struct.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexIntMat2x2_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexIntMat2x2_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        BelsadexForUnity.BelsadexIntMat2x2 *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsBelsadexIntMat2x2(ObjectHandleUtility.GetObjectFromHandle(inObject));
        // The struct is assigned whole, and no field is inspected or converted on the way.
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=returnValueReinteropManaged.Value;
          return 1;
        }
        else
        {
          // A 0 return leaves the matrix buffer exactly as the caller had it.
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(byte);
      }
    }
    /// <summary>
    /// Same contract as the 2x2 callback with BelsadexIntMat3x3 as the copied struct, so the
    /// required buffer size follows that type.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexIntMat3x3_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexIntMat3x3_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        BelsadexForUnity.BelsadexIntMat3x3 *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsBelsadexIntMat3x3(ObjectHandleUtility.GetObjectFromHandle(inObject));
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=returnValueReinteropManaged.Value;
          return 1;
        }
        else
        {
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(byte);
      }
    }
    /// <summary>
    /// The 4x4 variant again differs only in the struct type, and so in how many bytes the store
    /// writes.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexIntMat4x4_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexIntMat4x4_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        BelsadexForUnity.BelsadexIntMat4x4 *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsBelsadexIntMat4x4(ObjectHandleUtility.GetObjectFromHandle(inObject));
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=returnValueReinteropManaged.Value;
          return 1;
        }
        else
        {
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(byte);
      }
    }
    /// <summary>
    /// The vector variants follow the matrix ones exactly. A native struct declared with a
    /// different field order or padding would receive values in the wrong places, because the copy
    /// follows the managed layout.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexIntVec2_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexIntVec2_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        BelsadexForUnity.BelsadexIntVec2 *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsBelsadexIntVec2(ObjectHandleUtility.GetObjectFromHandle(inObject));
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=returnValueReinteropManaged.Value;
          return 1;
        }
        else
        {
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(byte);
      }
    }
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexIntVec3_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexIntVec3_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        BelsadexForUnity.BelsadexIntVec3 *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        // The call is static on BelsadexMetadataValue, so unlike the instance getters no
        // BelsadexMetadataValue handle is needed, only the object to read.
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsBelsadexIntVec3(ObjectHandleUtility.GetObjectFromHandle(inObject));
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=returnValueReinteropManaged.Value;
          return 1;
        }
        else
        {
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(byte);
      }
    }
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexIntVec4_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexIntVec4_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        BelsadexForUnity.BelsadexIntVec4 *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsBelsadexIntVec4(ObjectHandleUtility.GetObjectFromHandle(inObject));
        // The optional value is read once into a local before the test, so HasValue and Value come
        // from the same result.
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=returnValueReinteropManaged.Value;
          return 1;
        }
        else
        {
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(byte);
      }
    }
    /// <summary>
    /// The unsigned matrix and vector callbacks mirror the signed ones, and only the struct type of
    /// the pointee differs.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexUintMat2x2_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexUintMat2x2_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        BelsadexForUnity.BelsadexUintMat2x2 *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsBelsadexUintMat2x2(ObjectHandleUtility.GetObjectFromHandle(inObject));
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=returnValueReinteropManaged.Value;
          return 1;
        }
        else
        {
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(byte);
      }
    }
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexUintMat3x3_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexUintMat3x3_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        BelsadexForUnity.BelsadexUintMat3x3 *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsBelsadexUintMat3x3(ObjectHandleUtility.GetObjectFromHandle(inObject));
        // A 0 return leaves the BelsadexUintMat3x3 buffer as the caller left it, so memory that
        // was never initialised stays that way.
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=returnValueReinteropManaged.Value;
          return 1;
        }
        else
        {
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(byte);
      }
    }
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexUintMat4x4_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexUintMat4x4_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        BelsadexForUnity.BelsadexUintMat4x4 *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        // The static getter sees only the resolved object. This callback neither releases the
        // inObject handle nor keeps it.
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsBelsadexUintMat4x4(ObjectHandleUtility.GetObjectFromHandle(inObject));
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=returnValueReinteropManaged.Value;
          return 1;
        }
        else
        {
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(byte);
      }
    }
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexUintVec2_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexUintVec2_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        BelsadexForUnity.BelsadexUintVec2 *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsBelsadexUintVec2(ObjectHandleUtility.GetObjectFromHandle(inObject));
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=returnValueReinteropManaged.Value;
          return 1;
        }
        else
        {
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(byte);
      }
    }
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexUintVec3_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexUintVec3_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        BelsadexForUnity.BelsadexUintVec3 *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        // Uint vectors are copied without any sign or range conversion: the stored struct is
        // exactly what GetObjectAsBelsadexUintVec3 returned.
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsBelsadexUintVec3(ObjectHandleUtility.GetObjectFromHandle(inObject));
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=returnValueReinteropManaged.Value;
          return 1;
        }
        else
        {
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(byte);
      }
    }
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexUintVec4_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsBelsadexUintVec4_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        BelsadexForUnity.BelsadexUintVec4 *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsBelsadexUintVec4(ObjectHandleUtility.GetObjectFromHandle(inObject));
        // pReturnValue must be writable whenever a value can come back, because the store goes
        // straight through the pointer.
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=returnValueReinteropManaged.Value;
          return 1;
        }
        else
        {
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(byte);
      }
    }
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsDouble_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsDouble_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        double *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsDouble(ObjectHandleUtility.GetObjectFromHandle(inObject));
        // If GetObjectAsDouble already yields a double, the explicit (double) cast in the store
        // changes nothing. Otherwise it converts the value to the pointee type before the 8-byte
        // write, unlike the struct variants, which store Value as it is.
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=((double)(returnValueReinteropManaged.Value));
          return 1;
        }
        else
        {
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(byte);
      }
    }
    /// <summary>
    /// double2 is the Unity.Mathematics struct of two doubles, so a successful call writes 16
    /// bytes.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsDouble2_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsDouble2_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        double2 *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsDouble2(ObjectHandleUtility.GetObjectFromHandle(inObject));
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=returnValueReinteropManaged.Value;
          return 1;
        }
        else
        {
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(byte);
      }
    }
    /// <summary>
    /// double2x2 holds two double2 columns, which makes four doubles or 32 bytes, and the copy
    /// keeps that column order.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsDouble2x2_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsDouble2x2_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        double2x2 *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsDouble2x2(ObjectHandleUtility.GetObjectFromHandle(inObject));
        // The matrix arrives whole or not at all: either the store runs and 1 follows, or the
        // buffer is not touched.
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=returnValueReinteropManaged.Value;
          return 1;
        }
        else
        {
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(byte);
      }
    }
    /// <summary>
    /// double3 is three doubles, 24 bytes, written in one struct assignment.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsDouble3_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsDouble3_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        double3 *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsDouble3(ObjectHandleUtility.GetObjectFromHandle(inObject));
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=returnValueReinteropManaged.Value;
          return 1;
        }
        else
        {
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(byte);
      }
    }
    /// <summary>
    /// double3x3 is three double3 columns, nine doubles or 72 bytes.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsDouble3x3_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsDouble3x3_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        double3x3 *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsDouble3x3(ObjectHandleUtility.GetObjectFromHandle(inObject));
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=returnValueReinteropManaged.Value;
          return 1;
        }
        else
        {
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(byte);
      }
    }
    /// <summary>
    /// double4 takes 32 bytes in the caller's buffer.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsDouble4_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsDouble4_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        double4 *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsDouble4(ObjectHandleUtility.GetObjectFromHandle(inObject));
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=returnValueReinteropManaged.Value;
          return 1;
        }
        else
        {
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(byte);
      }
    }
    /// <summary>
    /// double4x4 is four double4 columns, 16 doubles or 128 bytes, so the caller's buffer must be
    /// at least that large.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsDouble4x4_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsDouble4x4_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        double4x4 *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsDouble4x4(ObjectHandleUtility.GetObjectFromHandle(inObject));
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=returnValueReinteropManaged.Value;
          return 1;
        }
        else
        {
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(byte);
      }
    }
    /// <summary>
    /// Float is the second variant whose store passes through an explicit cast.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsFloat_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsFloat_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        float *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsFloat(ObjectHandleUtility.GetObjectFromHandle(inObject));
        // If the getter yields a double, the float cast in the store rounds it to single
        // precision; for example, 0.1 becomes the nearest float, about 0.100000001.
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=((float)(returnValueReinteropManaged.Value));
          return 1;
        }
        else
        {
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(byte);
      }
    }
    /// <summary>
    /// float2 is two floats, 8 bytes.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsFloat2_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsFloat2_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        float2 *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsFloat2(ObjectHandleUtility.GetObjectFromHandle(inObject));
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=returnValueReinteropManaged.Value;
          return 1;
        }
        else
        {
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(byte);
      }
    }
    /// <summary>
    /// float2x2 is two float2 columns, four floats or 16 bytes.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsFloat2x2_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsFloat2x2_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        float2x2 *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        // GetObjectAsFloat2x2 runs once per callback, so repeated native calls for the same object
        // repeat the conversion.
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsFloat2x2(ObjectHandleUtility.GetObjectFromHandle(inObject));
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=returnValueReinteropManaged.Value;
          return 1;
        }
        else
        {
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(byte);
      }
    }
    /// <summary>
    /// float3 fills 12 bytes.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsFloat3_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsFloat3_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        float3 *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsFloat3(ObjectHandleUtility.GetObjectFromHandle(inObject));
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=returnValueReinteropManaged.Value;
          return 1;
        }
        else
        {
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(byte);
      }
    }
    /// <summary>
    /// float3x3, nine floats in three columns, needs a 36-byte buffer.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsFloat3x3_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsFloat3x3_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        float3x3 *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsFloat3x3(ObjectHandleUtility.GetObjectFromHandle(inObject));
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=returnValueReinteropManaged.Value;
          return 1;
        }
        else
        {
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        return default(byte);
      }
    }
    /// <summary>
    /// float4 is four floats, 16 bytes.
    /// </summary>
    [MonoPInvokeCallback(
        typeof(BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsFloat4_AtRYgGwV_m_laH7E6OJuzQType))]
    private static unsafe byte BelsadexForUnity_BelsadexMetadataValue_CallGetObjectAsFloat4_AtRYgGwV_m_laH7E6OJuzQ(
        nint inObject, 
        float4 *pReturnValue, 
        nint *reinteropException)
    {
      try
      {
        var returnValueReinteropManaged =BelsadexForUnity.BelsadexMetadataValue
                  .GetObjectAsFloat4(ObjectHandleUtility.GetObjectFromHandle(inObject));
        if (returnValueReinteropManaged.HasValue)
        {
          *pReturnValue=returnValueReinteropManaged.Value;
          // As in every GetObjectAs callback, 1 follows the store, so native code should read
          // *pReturnValue only after seeing it.
          return 1;
        }
        else
        {
          return 0;
        }
      }
      catch (System.Exception exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(exception);
        // The catch path returns 0 with an exception handle and does not write the float4 buffer.
        return default(byte);
      }
    }
    }
}
