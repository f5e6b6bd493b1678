/*
 * Exposes the constructors of the Unity.Mathematics unsigned-integer types uint3, uint3x3, uint4
 * and uint4x4 as native-callable callbacks. Scalar components arrive by value, column vectors
 * arrive through pointers and are copied, and each result is written through pReturnValue. Any
 * exception is turned into a handle in *reinteropException instead of escaping to native code.
 */
using System;
using Reinterop;
using SharedInteropPrimitives;

#pragma warning disable 0109 // new keyword not required, but we always do that in case it is required.
#nullable enable
namespace Reinterop
{
    partial class ReinteropInitializer
    {
        /// <summary>
        /// Builds a uint3 from three UInt32 components passed by value.
        /// </summary>
        private unsafe delegate void Unity_Mathematics_uint3_Construct_fwI58ky8hlqSzCrUJCqq4QType(System.UInt32 x, System.UInt32 y, System.UInt32 z, Unity.Mathematics.uint3* pReturnValue, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_uint3_Construct_fwI58ky8hlqSzCrUJCqq4QType))]
        private static unsafe void Unity_Mathematics_uint3_Construct_fwI58ky8hlqSzCrUJCqq4Q(System.UInt32 x, System.UInt32 y, System.UInt32 z, Unity.Mathematics.uint3* pReturnValue, IntPtr* reinteropException)
        {
            try
            {
                // The result is built in a local and copied out only after construction, so a
                // throw leaves *pReturnValue unwritten.
                Unity.Mathematics.uint3 returnValue;
                returnValue = new Unity.Mathematics.uint3(x, y, z);
                *pReturnValue = returnValue;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }

        /// <summary>
        /// Builds a uint3x3 from three uint3 columns, c0 to c2, each passed as a pointer.
        /// </summary>
        private unsafe delegate void Unity_Mathematics_uint3x3_Construct_ZtWpbr50zCN2kT2S7fwByQType(Unity.Mathematics.uint3* c0, Unity.Mathematics.uint3* c1, Unity.Mathematics.uint3* c2, Unity.Mathematics.uint3x3* pReturnValue, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_uint3x3_Construct_ZtWpbr50zCN2kT2S7fwByQType))]
        private static unsafe void Unity_Mathematics_uint3x3_Construct_ZtWpbr50zCN2kT2S7fwByQ(Unity.Mathematics.uint3* c0, Unity.Mathematics.uint3* c1, Unity.Mathematics.uint3* c2, Unity.Mathematics.uint3x3* pReturnValue, IntPtr* reinteropException)
        {
            try
            {
                Unity.Mathematics.uint3x3 returnValue;
                // Each column is copied by dereferencing its pointer, so all three pointers must
                // point to readable uint3 values.
                returnValue = new Unity.Mathematics.uint3x3(*c0, *c1, *c2);
                *pReturnValue = returnValue;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }

        /// <summary>
        /// Builds a uint4 from four UInt32 components passed by value.
        /// </summary>
        private unsafe delegate void Unity_Mathematics_uint4_Construct_cx5C8OyRaFgckdYoG5u6cwType(System.UInt32 x, System.UInt32 y, System.UInt32 z, System.UInt32 w, Unity.Mathematics.uint4* pReturnValue, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_uint4_Construct_cx5C8OyRaFgckdYoG5u6cwType))]
        private static unsafe void Unity_Mathematics_uint4_Construct_cx5C8OyRaFgckdYoG5u6cw(System.UInt32 x, System.UInt32 y, System.UInt32 z, System.UInt32 w, Unity.Mathematics.uint4* pReturnValue, IntPtr* reinteropException)
        {
            try
            {
                Unity.Mathematics.uint4 returnValue;
                returnValue = new Unity.Mathematics.uint4(x, y, z, w);
                *pReturnValue = returnValue;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }

        /// <summary>
        /// Builds a uint4x4 from four uint4 columns passed as pointers, following the same pattern
        /// as the uint3x3 callback.
        /// </summary>
        private unsafe delegate void Unity_Mathematics_uint4x4_Construct_P__muY59YdYGI7W2ynF5sPwType(Unity.Mathematics.uint4* c0, Unity.Mathematics.uint4* c1, Unity.Mathematics.uint4* c2, Unity.Mathematics.uint4* c3, Unity.Mathematics.uint4x4* pReturnValue, IntPtr* reinteropException);
        [AOT.MonoPInvokeCallback(typeof(Unity_Mathematics_uint4x4_Construct_P__muY59YdYGI7W2ynF5sPwType))]
        private static unsafe void Unity_Mathematics_uint4x4_Construct_P__muY59YdYGI7W2ynF5sPw(Unity.Mathematics.uint4* c0, Unity.Mathematics.uint4* c1, Unity.Mathematics.uint4* c2, Unity.Mathematics.uint4* c3, Unity.Mathematics.uint4x4* pReturnValue, IntPtr* reinteropException)
        {
            try
            {
                Unity.Mathematics.uint4x4 returnValue;
                // Columns are copied in order c0, c1, c2, c3, and the finished matrix is written
                // to *pReturnValue afterwards.
                returnValue = new Unity.Mathematics.uint4x4(*c0, *c1, *c2, *c3);
                *pReturnValue = returnValue;
            }
            catch (Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }

    }
}
