/*
 * Exposes the BelsadexForUnity integer vector and matrix value types and the
 * BelsadexIonRasterOverlay component to native code as static callbacks marked
 * MonoPInvokeCallback, so unmanaged code can call them under ahead-of-time compilation. Value
 * types cross as raw pointers: arguments are dereferenced into managed values, and struct results
 * are copied out through a pReturnValue pointer. Component members instead take an IntPtr handle
 * that ObjectHandleUtility resolves to the managed object, and any object or string result goes
 * back as a handle from CreateHandle. Every callback except the NativeImplementation getter
 * catches any exception, stores a handle to it in the reinteropException slot and returns a
 * zero-like default, so native callers must check that slot after each call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using BelsadexForUnity;
using Reinterop;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Bindings;
using UnityEngine.UIElements;
using Object = UnityEngine.Object;

namespace Reinterop
{
    unsafe partial class ReinteropInitializer
    {
        /// <summary>
        /// Reads one BelsadexIntVec2 out of a 2x2 matrix by index. The matrix arrives as a raw
        /// pointer supplied by the caller rather than an object handle, because it is a value type.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIntMat2x2_Property_get_ItemType))]
        private static void BelsadexForUnity_BelsadexIntMat2x2_Property_get_Item(global::BelsadexForUnity.BelsadexIntMat2x2* thiz, global::System.Int32 @index, global::BelsadexForUnity.BelsadexIntVec2* pReturnValue, global::System.IntPtr* reinteropException)
        {
            // If the indexer throws, control jumps to the catch before *pReturnValue is assigned.
            // The caller's output storage keeps whatever it held, and only the exception slot
            // reports the failure.
            try
            {
                // The index goes to the matrix indexer unchanged, so any range rule belongs to
                // that indexer. The result is held in a local and only then copied out.
                global::BelsadexForUnity.BelsadexIntVec2 returnValue = ((*thiz))[@index];
                (*pReturnValue) = returnValue;
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
            }
        }

        /// <summary>
        /// Builds a BelsadexIntMat3x3 from three BelsadexIntVec3 values that native code passes by
        /// pointer. Each pointer is dereferenced here, and the finished matrix is a separate value
        /// that does not alias the caller's vectors.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIntMat3x3_Construct_tv5P8Gb7SQuNjwU2Vh0zRwType))]
        private static void BelsadexForUnity_BelsadexIntMat3x3_Construct_tv5P8Gb7SQuNjwU2Vh0zRw(global::BelsadexForUnity.BelsadexIntVec3* v0, global::BelsadexForUnity.BelsadexIntVec3* v1, global::BelsadexForUnity.BelsadexIntVec3* v2, global::BelsadexForUnity.BelsadexIntMat3x3* pReturnValue, global::System.IntPtr* reinteropException)
        {
            // A throw from the BelsadexIntMat3x3 constructor is turned into a handle in the
            // exception slot. The output pointer is then left unwritten.
            try
            {
                // The struct result is written into caller-provided storage rather than returned,
                // so the caller must pass a valid pointer to space for one BelsadexIntMat3x3.
                global::BelsadexForUnity.BelsadexIntMat3x3 returnValue = new global::BelsadexForUnity.BelsadexIntMat3x3((*v0), (*v1), (*v2));
                (*pReturnValue) = returnValue;
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
            }
        }

        /// <summary>
        /// Does the same indexed read as the 2x2 version but yields a BelsadexIntVec3, copied out
        /// through the caller's buffer.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIntMat3x3_Property_get_ItemType))]
        private static void BelsadexForUnity_BelsadexIntMat3x3_Property_get_Item(global::BelsadexForUnity.BelsadexIntMat3x3* thiz, global::System.Int32 @index, global::BelsadexForUnity.BelsadexIntVec3* pReturnValue, global::System.IntPtr* reinteropException)
        {
            // A failed read writes only the exception slot. The caller must not trust
            // *pReturnValue unless that slot is still empty.
            try
            {
                // The local copy is needed because the indexer result is a struct that has to be
                // stored through a pointer, not returned as a scalar.
                global::BelsadexForUnity.BelsadexIntVec3 returnValue = ((*thiz))[@index];
                (*pReturnValue) = returnValue;
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
            }
        }

        /// <summary>
        /// Same shape as the 3x3 constructor, with four BelsadexIntVec4 columns read by pointer and
        /// copied into the result.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIntMat4x4_Construct_1oaleqFQUQx5j2RbOSvw3wType))]
        private static void BelsadexForUnity_BelsadexIntMat4x4_Construct_1oaleqFQUQx5j2RbOSvw3w(global::BelsadexForUnity.BelsadexIntVec4* v0, global::BelsadexForUnity.BelsadexIntVec4* v1, global::BelsadexForUnity.BelsadexIntVec4* v2, global::BelsadexForUnity.BelsadexIntVec4* v3, global::BelsadexForUnity.BelsadexIntMat4x4* pReturnValue, global::System.IntPtr* reinteropException)
        {
            // As in the smaller constructors, construction happens completely before the single
            // store into *pReturnValue. A throw therefore never leaves a partly written matrix
            // behind.
            try
            {
                // The dereferences run in argument order v0 to v3. Each pointer must address a
                // valid BelsadexIntVec4 for the call to succeed.
                global::BelsadexForUnity.BelsadexIntMat4x4 returnValue = new global::BelsadexForUnity.BelsadexIntMat4x4((*v0), (*v1), (*v2), (*v3));
                (*pReturnValue) = returnValue;
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
            }
        }

        /// <summary>
        /// This is the indexed read for the 4x4 matrix. It follows the same output-pointer and
        /// exception-slot contract as the 2x2 and 3x3 readers above.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIntMat4x4_Property_get_ItemType))]
        private static void BelsadexForUnity_BelsadexIntMat4x4_Property_get_Item(global::BelsadexForUnity.BelsadexIntMat4x4* thiz, global::System.Int32 @index, global::BelsadexForUnity.BelsadexIntVec4* pReturnValue, global::System.IntPtr* reinteropException)
        {
            // Exceptions from the indexer are caught here and never reach native code as an
            // unwind.
            try
            {
                // The index is forwarded as given, so for example an index of 2 reads whatever the
                // BelsadexIntMat4x4 indexer returns for 2.
                global::BelsadexForUnity.BelsadexIntVec4 returnValue = ((*thiz))[@index];
                (*pReturnValue) = returnValue;
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
            }
        }

        /// <summary>
        /// The BelsadexIntVec2 constructors differ only in component width: Int32 here, then Int16,
        /// SByte and Int64. Each is a separate overload so native code can pass its own integer
        /// width unchanged.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIntVec2_Construct_CSSfw_WOk6__K5__v8pO4eLwType))]
        private static void BelsadexForUnity_BelsadexIntVec2_Construct_CSSfw_WOk6__K5__v8pO4eLw(global::System.Int32 @x, global::System.Int32 @y, global::BelsadexForUnity.BelsadexIntVec2* pReturnValue, global::System.IntPtr* reinteropException)
        {
            // Any exception from the BelsadexIntVec2 constructor is reported through the exception
            // slot instead of escaping.
            try
            {
                // The parameter types of this wrapper decide which BelsadexIntVec2 constructor C#
                // overload resolution binds. Here that is the one taking Int32 values, and no
                // conversion happens in this method.
                global::BelsadexForUnity.BelsadexIntVec2 returnValue = new global::BelsadexForUnity.BelsadexIntVec2(@x, @y);
                (*pReturnValue) = returnValue;
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
            }
        }

        /// <summary>
        /// This overload takes Int16 components, so native code holding 16-bit values can pass them
        /// without widening them first.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIntVec2_Construct_dZv0kAenH9__iFQ8xBVdqfQType))]
        private static void BelsadexForUnity_BelsadexIntVec2_Construct_dZv0kAenH9__iFQ8xBVdqfQ(global::System.Int16 @x, global::System.Int16 @y, global::BelsadexForUnity.BelsadexIntVec2* pReturnValue, global::System.IntPtr* reinteropException)
        {
            // It uses the same failure path as the other constructors: the exception is stored as
            // a handle and *pReturnValue is left unwritten.
            try
            {
                // With Int16 arguments, overload resolution picks an exact Int16 constructor if
                // one exists, and otherwise the best implicit widening match.
                global::BelsadexForUnity.BelsadexIntVec2 returnValue = new global::BelsadexForUnity.BelsadexIntVec2(@x, @y);
                (*pReturnValue) = returnValue;
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
            }
        }

        /// <summary>
        /// This overload takes SByte components, which limits each argument to the range -128 to
        /// 127 at the boundary itself.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIntVec2_Construct_iC__gCkOnQfbe6NMbdvLiGgType))]
        private static void BelsadexForUnity_BelsadexIntVec2_Construct_iC__gCkOnQfbe6NMbdvLiGg(global::System.SByte @x, global::System.SByte @y, global::BelsadexForUnity.BelsadexIntVec2* pReturnValue, global::System.IntPtr* reinteropException)
        {
            // A throw here leaves the output untouched and only sets the exception slot.
            try
            {
                // The SByte values go straight to the constructor, and whatever value it builds is
                // copied into the caller's storage.
                global::BelsadexForUnity.BelsadexIntVec2 returnValue = new global::BelsadexForUnity.BelsadexIntVec2(@x, @y);
                (*pReturnValue) = returnValue;
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
            }
        }

        /// <summary>
        /// The Int64 overload accepts the widest component type; any range rule for values is left
        /// to the BelsadexIntVec2 constructor, and a throw there is reported through the exception
        /// slot.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIntVec2_Construct_tS0EQwQ6_Z2EVvmR2x05HgType))]
        private static void BelsadexForUnity_BelsadexIntVec2_Construct_tS0EQwQ6_Z2EVvmR2x05Hg(global::System.Int64 @x, global::System.Int64 @y, global::BelsadexForUnity.BelsadexIntVec2* pReturnValue, global::System.IntPtr* reinteropException)
        {
            // Failures from the Int64 constructor surface only through the exception slot, since
            // this wrapper returns void.
            try
            {
                // Both Int64 arguments go to the constructor unchanged. No range check happens in
                // this method.
                global::BelsadexForUnity.BelsadexIntVec2 returnValue = new global::BelsadexForUnity.BelsadexIntVec2(@x, @y);
                (*pReturnValue) = returnValue;
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
            }
        }

        /// <summary>
        /// The component read returns its scalar as the function result rather than through an
        /// output pointer, because an Int64 fits in a return register.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIntVec2_Property_get_ItemType))]
        private static global::System.Int64 BelsadexForUnity_BelsadexIntVec2_Property_get_Item(global::BelsadexForUnity.BelsadexIntVec2* thiz, global::System.Int32 @index, global::System.IntPtr* reinteropException)
        {
            // The try wraps only the indexer call, so the vector pointer dereference and the
            // indexing are the only operations that can fail here.
            try
            {
                // The indexer's value is returned as Int64, whatever the vector's stored component
                // width.
                return ((*thiz))[@index];
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
                // Zero is also a legitimate component value. A vector whose component at index 0
                // is 0 and a failed read both return 0, so callers must check the exception slot
                // to tell them apart.
                return 0;
            }
        }

        /// <summary>
        /// This BelsadexIntVec3 constructor takes Int32 components. The overloads below take Int64,
        /// Int16 and SByte, each binding its own constructor through the parameter types.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIntVec3_Construct_2lzDmp63Mfw__oFMy0HdgWwType))]
        private static void BelsadexForUnity_BelsadexIntVec3_Construct_2lzDmp63Mfw__oFMy0HdgWw(global::System.Int32 @x, global::System.Int32 @y, global::System.Int32 @z, global::BelsadexForUnity.BelsadexIntVec3* pReturnValue, global::System.IntPtr* reinteropException)
        {
            // The exception slot is the only failure signal. The output pointer is untouched on a
            // throw.
            try
            {
                // Three Int32 values go to the constructor unchanged, and the resulting struct is
                // copied out in one assignment.
                global::BelsadexForUnity.BelsadexIntVec3 returnValue = new global::BelsadexForUnity.BelsadexIntVec3(@x, @y, @z);
                (*pReturnValue) = returnValue;
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
            }
        }

        /// <summary>
        /// This overload takes Int64 components, the widest integer type these wrappers accept.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIntVec3_Construct_8bShh4o97BtgzpoxMAXY5gType))]
        private static void BelsadexForUnity_BelsadexIntVec3_Construct_8bShh4o97BtgzpoxMAXY5g(global::System.Int64 @x, global::System.Int64 @y, global::System.Int64 @z, global::BelsadexForUnity.BelsadexIntVec3* pReturnValue, global::System.IntPtr* reinteropException)
        {
            // Range rules for Int64 values, if any, belong to the BelsadexIntVec3 constructor. A
            // throw from it is captured here.
            try
            {
                // The constructed value exists only in a local until the copy on the next line, so
                // a throw never produces a partial write.
                global::BelsadexForUnity.BelsadexIntVec3 returnValue = new global::BelsadexForUnity.BelsadexIntVec3(@x, @y, @z);
                (*pReturnValue) = returnValue;
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
            }
        }

        /// <summary>
        /// This overload takes Int16 components and follows the same output-pointer contract as the
        /// other BelsadexIntVec3 constructors.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIntVec3_Construct_cAgWTHR8SgDZQ7UniQULbgType))]
        private static void BelsadexForUnity_BelsadexIntVec3_Construct_cAgWTHR8SgDZQ7UniQULbg(global::System.Int16 @x, global::System.Int16 @y, global::System.Int16 @z, global::BelsadexForUnity.BelsadexIntVec3* pReturnValue, global::System.IntPtr* reinteropException)
        {
            // The catch turns any exception into a handle written to *reinteropException.
            try
            {
                // The Int16 arguments select the constructor by overload resolution. They are not
                // converted explicitly here.
                global::BelsadexForUnity.BelsadexIntVec3 returnValue = new global::BelsadexForUnity.BelsadexIntVec3(@x, @y, @z);
                (*pReturnValue) = returnValue;
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
            }
        }

        /// <summary>
        /// This overload takes SByte components, so each argument is limited to -128 to 127 before
        /// it reaches managed code.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIntVec3_Construct_luE9S3oIPaPU1lLegMPAPAType))]
        private static void BelsadexForUnity_BelsadexIntVec3_Construct_luE9S3oIPaPU1lLegMPAPA(global::System.SByte @x, global::System.SByte @y, global::System.SByte @z, global::BelsadexForUnity.BelsadexIntVec3* pReturnValue, global::System.IntPtr* reinteropException)
        {
            // On failure only the exception slot changes. On success only *pReturnValue changes.
            try
            {
                // The three SByte values go to the constructor as given.
                global::BelsadexForUnity.BelsadexIntVec3 returnValue = new global::BelsadexForUnity.BelsadexIntVec3(@x, @y, @z);
                (*pReturnValue) = returnValue;
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
            }
        }

        /// <summary>
        /// Same indexing contract as BelsadexIntVec2: Int64 result, out-of-range index reported
        /// through the exception slot.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIntVec3_Property_get_ItemType))]
        private static global::System.Int64 BelsadexForUnity_BelsadexIntVec3_Property_get_Item(global::BelsadexForUnity.BelsadexIntVec3* thiz, global::System.Int32 @index, global::System.IntPtr* reinteropException)
        {
            // The try ensures a failing read never unwinds into the native caller.
            try
            {
                // The indexer value is returned directly as Int64.
                return ((*thiz))[@index];
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
                // As with the BelsadexIntVec2 reader, a returned 0 is ambiguous until the
                // exception slot is checked.
                return 0;
            }
        }

        /// <summary>
        /// This BelsadexIntVec4 constructor takes SByte components. The overloads that follow take
        /// Int32, Int64 and Int16, in that order.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIntVec4_Construct__tGDX2UJ5ZtAXl4__zRN6RgType))]
        private static void BelsadexForUnity_BelsadexIntVec4_Construct__tGDX2UJ5ZtAXl4__zRN6Rg(global::System.SByte @x, global::System.SByte @y, global::System.SByte @z, global::System.SByte @w, global::BelsadexForUnity.BelsadexIntVec4* pReturnValue, global::System.IntPtr* reinteropException)
        {
            // A constructor throw becomes a handle in the exception slot, and *pReturnValue is
            // then not written.
            try
            {
                // The four SByte arguments x, y, z and w go to the constructor in that order.
                global::BelsadexForUnity.BelsadexIntVec4 returnValue = new global::BelsadexForUnity.BelsadexIntVec4(@x, @y, @z, @w);
                (*pReturnValue) = returnValue;
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
            }
        }

        /// <summary>
        /// This overload takes Int32 components and is otherwise identical to the SByte overload.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIntVec4_Construct_ima1GH0lko9R2DnR_aRPywType))]
        private static void BelsadexForUnity_BelsadexIntVec4_Construct_ima1GH0lko9R2DnR_aRPyw(global::System.Int32 @x, global::System.Int32 @y, global::System.Int32 @z, global::System.Int32 @w, global::BelsadexForUnity.BelsadexIntVec4* pReturnValue, global::System.IntPtr* reinteropException)
        {
            try
            {
                // Overload resolution on Int32 arguments binds the matching BelsadexIntVec4
                // constructor. The result is then copied to the caller.
                global::BelsadexForUnity.BelsadexIntVec4 returnValue = new global::BelsadexForUnity.BelsadexIntVec4(@x, @y, @z, @w);
                (*pReturnValue) = returnValue;
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
            }
        }

        /// <summary>
        /// This overload takes Int64 components, so native 64-bit values cross without narrowing in
        /// this method.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIntVec4_Construct_KoW6Dv__2RVyEhBpX4dwRwwType))]
        private static void BelsadexForUnity_BelsadexIntVec4_Construct_KoW6Dv__2RVyEhBpX4dwRww(global::System.Int64 @x, global::System.Int64 @y, global::System.Int64 @z, global::System.Int64 @w, global::BelsadexForUnity.BelsadexIntVec4* pReturnValue, global::System.IntPtr* reinteropException)
        {
            try
            {
                // Any range rule for the Int64 values is enforced, if at all, by the constructor,
                // and its throw is caught below.
                global::BelsadexForUnity.BelsadexIntVec4 returnValue = new global::BelsadexForUnity.BelsadexIntVec4(@x, @y, @z, @w);
                (*pReturnValue) = returnValue;
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
            }
        }

        /// <summary>
        /// This overload takes Int16 components and uses the same output-pointer and exception-slot
        /// contract as the other constructors.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIntVec4_Construct_yhJRKUizUTWOe_SY6NdeKQType))]
        private static void BelsadexForUnity_BelsadexIntVec4_Construct_yhJRKUizUTWOe_SY6NdeKQ(global::System.Int16 @x, global::System.Int16 @y, global::System.Int16 @z, global::System.Int16 @w, global::BelsadexForUnity.BelsadexIntVec4* pReturnValue, global::System.IntPtr* reinteropException)
        {
            try
            {
                // The Int16 arguments go to the constructor unchanged.
                global::BelsadexForUnity.BelsadexIntVec4 returnValue = new global::BelsadexForUnity.BelsadexIntVec4(@x, @y, @z, @w);
                (*pReturnValue) = returnValue;
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
            }
        }

        /// <summary>
        /// Reads one component of a BelsadexIntVec4 as Int64, using the same contract as the 2- and
        /// 3-component readers.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIntVec4_Property_get_ItemType))]
        private static global::System.Int64 BelsadexForUnity_BelsadexIntVec4_Property_get_Item(global::BelsadexForUnity.BelsadexIntVec4* thiz, global::System.Int32 @index, global::System.IntPtr* reinteropException)
        {
            try
            {
                // The index is forwarded without checking. The vector's indexer decides what an
                // index such as 4 or -1 does.
                return ((*thiz))[@index];
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
                // A 0 result after a failure looks the same as a real 0 component. The exception
                // slot distinguishes the two.
                return 0;
            }
        }

        /// <summary>
        /// Resolves the component handle and calls AddToTileset on it. If the handle resolves to an
        /// object of another type, the cast throws InvalidCastException, which is reported through
        /// the slot.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static void BelsadexForUnity_BelsadexIonRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfg(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            // Because the method is void, the exception slot is the caller's only way to learn
            // that the call failed.
            try
            {
                ((global::BelsadexForUnity.BelsadexIonRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).AddToTileset();
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
            }
        }

        /// <summary>
        /// Resolves two handles, the overlay and a Belsadex3DTileset, calls AddToTilesetLater, and
        /// returns a handle to whatever that method returns.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_CallAddToTilesetLater_SrfNoP9IJM__ZwyysR9yJTQType))]
        private static global::System.IntPtr BelsadexForUnity_BelsadexIonRasterOverlay_CallAddToTilesetLater_SrfNoP9IJM__ZwyysR9yJTQ(global::System.IntPtr thiz, global::System.IntPtr tileset, global::System.IntPtr* reinteropException)
        {
            // Either cast or the call itself may throw. All of these cases end in the catch below.
            try
            {
                // The result is wrapped by CreateHandle, so native code receives a handle rather
                // than the managed reference itself.
                return ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexIonRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).AddToTilesetLater(((global::BelsadexForUnity.Belsadex3DTileset)(ObjectHandleUtility.GetObjectFromHandle(tileset)))));
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
                // IntPtr.Zero is returned on failure, alongside the exception handle.
                return global::System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returns a handle to a BelsadexPrimitiveFeatures on the same GameObject, reached through
        /// the Component base type. When no such component exists the handle wraps a null result
        /// rather than raising an exception.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
        private static global::System.IntPtr BelsadexForUnity_BelsadexIonRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            // Covers a failed handle resolution or cast. A missing component is not a failure
            // here.
            try
            {
                // The cast to UnityEngine.Component selects the inherited generic GetComponent,
                // bound here to BelsadexPrimitiveFeatures.
                return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Component)(global::BelsadexForUnity.BelsadexIonRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).GetComponent<global::BelsadexForUnity.BelsadexPrimitiveFeatures>());
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
                // IntPtr.Zero is returned only on exceptions.
                return global::System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returns the Unity instance ID of the overlay as a plain Int32.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static global::System.Int32 BelsadexForUnity_BelsadexIonRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                // The explicit cast to UnityEngine.Object reaches the inherited GetInstanceID.
                return ((global::UnityEngine.Object)(global::BelsadexForUnity.BelsadexIonRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).GetInstanceID();
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
                // A failure returns 0. The exception slot tells this apart from a real ID.
                return 0;
            }
        }

        /// <summary>
        /// Compares two handles as UnityEngine.Object values and reports the result as a byte, 1
        /// for equal and 0 otherwise, because the boundary passes booleans as bytes.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static global::System.Byte BelsadexForUnity_BelsadexIonRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(global::System.IntPtr x, global::System.IntPtr y, global::System.IntPtr* reinteropException)
        {
            try
            {
                // Both operands are cast to UnityEngine.Object, so the static types select Unity's
                // overloaded == rather than plain reference equality. Under that operator, a
                // destroyed object compares equal to null.
                return (((global::UnityEngine.Object)(ObjectHandleUtility.GetObjectFromHandle(x)) == (global::UnityEngine.Object)(ObjectHandleUtility.GetObjectFromHandle(y))) ? (global::System.Byte)1 : (global::System.Byte)0);
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
                // On an exception the result is 0, the same as "not equal", so the caller must
                // check the slot.
                return 0;
            }
        }

        /// <summary>
        /// Implements the inequality counterpart of the equality callback and returns 1 when the
        /// two objects differ.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static global::System.Byte BelsadexForUnity_BelsadexIonRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(global::System.IntPtr x, global::System.IntPtr y, global::System.IntPtr* reinteropException)
        {
            try
            {
                // The same UnityEngine.Object casts route != to Unity's overload. For example,
                // handles to two distinct live overlays yield 1.
                return (((global::UnityEngine.Object)(ObjectHandleUtility.GetObjectFromHandle(x)) != (global::UnityEngine.Object)(ObjectHandleUtility.GetObjectFromHandle(y))) ? (global::System.Byte)1 : (global::System.Byte)0);
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
                // A failure returns 0, which reads as "equal" unless the exception slot is
                // checked.
                return 0;
            }
        }

        /// <summary>
        /// Resolves the overlay and calls RemoveFromTileset. A void return leaves the slot as the
        /// only error signal.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static void BelsadexForUnity_BelsadexIonRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfg(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            // An InvalidCastException from a handle of another type is caught below like any other
            // exception.
            try
            {
                ((global::BelsadexForUnity.BelsadexIonRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).RemoveFromTileset();
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
            }
        }

        /// <summary>
        /// Starts a coroutine on the overlay. The routine handle must resolve to an IEnumerator, or
        /// the cast throws.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType))]
        private static global::System.IntPtr BelsadexForUnity_BelsadexIonRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTw(global::System.IntPtr thiz, global::System.IntPtr routine, global::System.IntPtr* reinteropException)
        {
            try
            {
                // The object returned by StartCoroutine goes back to native code as a new handle
                // from CreateHandle.
                return ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexIonRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).StartCoroutine(((global::System.Collections.IEnumerator)(ObjectHandleUtility.GetObjectFromHandle(routine)))));
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
                // IntPtr.Zero means no coroutine handle was produced and an exception handle was
                // stored.
                return global::System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returns the overlay's assetOptions as a handle. The setter below casts incoming values
        /// to System.String.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_assetOptionsType))]
        private static global::System.IntPtr BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_assetOptions(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                // The value is wrapped by CreateHandle, so native code must resolve the handle to
                // read the text.
                return ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexIonRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).assetOptions);
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
                // On an exception the result is IntPtr.Zero.
                return global::System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Reads the enabled flag and returns it as a byte, 1 for true and 0 for false.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_enabledType))]
        private static global::System.Byte BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_enabled(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                // The cast to UnityEngine.Behaviour reaches the inherited enabled property. It
                // also shows that BelsadexIonRasterOverlay derives from Behaviour, or the explicit
                // cast would not compile.
                return (((global::UnityEngine.Behaviour)(global::BelsadexForUnity.BelsadexIonRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).enabled ? (global::System.Byte)1 : (global::System.Byte)0);
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
                // A 0 here can mean disabled or failed. The exception slot tells which.
                return 0;
            }
        }

        /// <summary>
        /// Returns a handle to the GameObject that the overlay is attached to.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_gameObjectType))]
        private static global::System.IntPtr BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_gameObject(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                // The cast to UnityEngine.Component selects the inherited gameObject property.
                return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Component)(global::BelsadexForUnity.BelsadexIonRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).gameObject);
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
                // IntPtr.Zero is paired with a stored exception handle.
                return global::System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// The HideFlags enum is returned by value, so native code sees its underlying integer.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_hideFlagsType))]
        private static global::UnityEngine.HideFlags BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_hideFlags(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                // The cast to UnityEngine.Object reaches the inherited hideFlags property.
                return ((global::UnityEngine.Object)(global::BelsadexForUnity.BelsadexIonRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).hideFlags;
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
                // HideFlags.None is the fallback on failure, and it is also a normal value.
                return global::UnityEngine.HideFlags.None;
            }
        }

        /// <summary>
        /// Returns the ionAccessToken value as a handle, not as raw characters.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_ionAccessTokenType))]
        private static global::System.IntPtr BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_ionAccessToken(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                // The value is wrapped by CreateHandle, and native code resolves that handle to
                // read it.
                return ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexIonRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).ionAccessToken);
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
                // IntPtr.Zero is returned when the lookup or read throws.
                return global::System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returns ionAssetID directly as an Int64 scalar.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_ionAssetIDType))]
        private static global::System.Int64 BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_ionAssetID(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ((global::BelsadexForUnity.BelsadexIonRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).ionAssetID;
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
                // A result of 0 needs the exception-slot check to be read as a real ID.
                return 0;
            }
        }

        /// <summary>
        /// Returns ionServer as a handle, through the same wrapping as the other reference-typed
        /// getters.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_ionServerType))]
        private static global::System.IntPtr BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_ionServer(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                // The overlay handle is resolved and cast, then the field or property value is
                // handed to CreateHandle.
                return ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexIonRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).ionServer);
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
                // On failure the result is IntPtr.Zero.
                return global::System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returns materialKey as a handle created on this call.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_materialKeyType))]
        private static global::System.IntPtr BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_materialKey(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                // The value goes through CreateHandle like the other reference-typed results.
                return ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexIonRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).materialKey);
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
                return global::System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returns maximumScreenSpaceError as a Single directly.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_maximumScreenSpaceErrorType))]
        private static global::System.Single BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_maximumScreenSpaceError(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ((global::BelsadexForUnity.BelsadexIonRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).maximumScreenSpaceError;
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
                // default(Single) is 0.0f, so a failure reads as an error of zero unless the slot
                // is checked.
                return default(global::System.Single);
            }
        }

        /// <summary>
        /// Returns maximumSimultaneousTileLoads as an Int32 scalar.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_maximumSimultaneousTileLoadsType))]
        private static global::System.Int32 BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_maximumSimultaneousTileLoads(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ((global::BelsadexForUnity.BelsadexIonRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).maximumSimultaneousTileLoads;
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
                // A 0 returned on failure is indistinguishable from a configured 0 without the
                // exception slot.
                return 0;
            }
        }

        /// <summary>
        /// Returns maximumTextureSize as an Int32 scalar.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_maximumTextureSizeType))]
        private static global::System.Int32 BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_maximumTextureSize(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ((global::BelsadexForUnity.BelsadexIonRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).maximumTextureSize;
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
                // The failure value is 0.
                return 0;
            }
        }

        /// <summary>
        /// Returns the Unity object name as a handle.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_nameType))]
        private static global::System.IntPtr BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_name(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                // The cast to UnityEngine.Object reaches the inherited name property.
                return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Object)(global::BelsadexForUnity.BelsadexIonRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).name);
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
                // IntPtr.Zero accompanies a stored exception.
                return global::System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Gives native code the raw handle behind NativeImplementation. Unlike the other
        /// callbacks, it takes no exception slot.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_NativeImplementationType))]
        private static global::System.IntPtr BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_NativeImplementation(global::System.IntPtr thiz)
        {
            // The handle is resolved and cast outside any try block, so a failure here is not
            // converted into an exception handle.
            global::BelsadexForUnity.BelsadexIonRasterOverlay ____mono___this = ((global::BelsadexForUnity.BelsadexIonRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz)));
            // BelsadexIonRasterOverlay derives from Behaviour, so this == uses
            // UnityEngine.Object's overload. That overload treats a destroyed component as null as
            // well.
            if (____mono___this == null)
            {
                // IntPtr.Zero tells the caller there is no live overlay and therefore no native
                // object.
                return global::System.IntPtr.Zero;
            }
            // DangerousGetHandle returns the raw value without adding a reference to the
            // SafeHandle. The pointer is only valid while NativeImplementation has not been
            // released.
            return ((System.Runtime.InteropServices.SafeHandle)(____mono___this.NativeImplementation)).DangerousGetHandle();
        }

        /// <summary>
        /// Returns showCreditsOnScreen as a byte, 1 for true and 0 for false.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_showCreditsOnScreenType))]
        private static global::System.Byte BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_showCreditsOnScreen(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                // The bool is mapped explicitly to 1 or 0 rather than relying on a marshalled bool
                // size.
                return (((global::BelsadexForUnity.BelsadexIonRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).showCreditsOnScreen ? (global::System.Byte)1 : (global::System.Byte)0);
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
                // A 0 result can mean false or failure. The slot tells which.
                return 0;
            }
        }

        /// <summary>
        /// Returns subTileCacheBytes directly as an Int64.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_subTileCacheBytesType))]
        private static global::System.Int64 BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_subTileCacheBytes(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                return ((global::BelsadexForUnity.BelsadexIonRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).subTileCacheBytes;
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
                // The fallback 0 is also a valid cache size, so the exception slot decides.
                return 0;
            }
        }

        /// <summary>
        /// Returns a handle to the overlay's Transform.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_transformType))]
        private static global::System.IntPtr BelsadexForUnity_BelsadexIonRasterOverlay_Property_get_transform(global::System.IntPtr thiz, global::System.IntPtr* reinteropException)
        {
            try
            {
                // The cast to UnityEngine.Component reaches the inherited transform property.
                return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Component)(global::BelsadexForUnity.BelsadexIonRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).transform);
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
                // The result is IntPtr.Zero when an exception was stored.
                return global::System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Sets assetOptions from a handle that must resolve to a System.String. An object of
        /// another type makes the cast throw.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_assetOptionsType))]
        private static void BelsadexForUnity_BelsadexIonRasterOverlay_Property_set_assetOptions(global::System.IntPtr thiz, global::System.IntPtr @value, global::System.IntPtr* reinteropException)
        {
            // The value handle is resolved before the assignment. A failed cast or lookup is
            // caught below, and the property then keeps its old value.
            try
            {
                ((global::BelsadexForUnity.BelsadexIonRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).assetOptions = ((global::System.String)(ObjectHandleUtility.GetObjectFromHandle(@value)));
            }
            catch (global::System.Exception __exception)
            {
                (*reinteropException) = ObjectHandleUtility.CreateHandle(__exception);
            }
        }
    }
}
