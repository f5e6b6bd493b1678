/*
 * Exposes managed objects to native code as static callbacks marked for ahead-of-time invocation,
 * each passing opaque handles from ObjectHandleUtility instead of object references. One group
 * covers Action<AsyncOperation> delegates: wrapping a native function pointer, combining,
 * removing, comparing and disposing. The rest give native code array access for several element
 * types: allocate by size, read the length, read an element and write an element. Every callback
 * first resolves its handle arguments to objects and casts them to the expected type, and it wraps
 * any object it hands back in a fresh handle. Callbacks with a reinteropException out-pointer
 * catch exceptions, store a handle to the exception there and return the type's default value, so
 * a zero result alone doesn't tell success from failure.
 */
using System;
using AOT;

namespace Reinterop
{
    internal partial class ReinteropInitializer
    {
    /// <summary>
    /// Compares the two delegates behind the handles with the delegate inequality operator, which
    /// looks at methods, targets and invocation lists rather than handle values, so two distinct
    /// handles to equal delegates give 0. The answer travels as a single byte: 1 for different and
    /// 0 for equal.
    /// </summary>
    [MonoPInvokeCallback(typeof(System_ActionA2lFbwI_1jdffaYu1u_OZg_Callop_Inequality_a0RmOPC1vpOfulhhfnafBAType))]
    private static unsafe System.Byte System_ActionA2lFbwI_1jdffaYu1u_OZg_Callop_Inequality_a0RmOPC1vpOfulhhfnafBA(System.IntPtr d1, System.IntPtr d2, System.IntPtr* reinteropException)
    {
        try
        {
            // Both casts must succeed before the comparison runs; a handle to an object of another
            // type throws InvalidCastException and lands in the catch below.
            return ((System.Action<UnityEngine.AsyncOperation>)ObjectHandleUtility.GetObjectFromHandle(d1)) != ((System.Action<UnityEngine.AsyncOperation>)ObjectHandleUtility.GetObjectFromHandle(d2)) ? (System.Byte)1 : (System.Byte)0;
        }
        catch (System.Exception e)
        {
            // The exception object is itself handed to native code as a handle, written through
            // reinteropException; that out-pointer is the only failure signal this callback gives.
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
            // default(Byte) is 0, the same value as "equal", so a caller that skips the exception
            // pointer would read a failed comparison as equal delegates.
            return default;
        }
    }

    /// <summary>
    /// Builds a multicast delegate from two handles and returns a handle to the result; neither
    /// input handle is released here.
    /// </summary>
    [MonoPInvokeCallback(typeof(System_ActionA2lFbwI_1jdffaYu1u_OZg_CombineDelegatesType))]
    private static System.IntPtr System_ActionA2lFbwI_1jdffaYu1u_OZg_CombineDelegates(System.IntPtr thiz, System.IntPtr rhs)
    {
        System.Action<UnityEngine.AsyncOperation> thizDelegate = (System.Action<UnityEngine.AsyncOperation>)ObjectHandleUtility.GetObjectFromHandle(thiz);
        System.Action<UnityEngine.AsyncOperation> rhsDelegate = (System.Action<UnityEngine.AsyncOperation>)ObjectHandleUtility.GetObjectFromHandle(rhs);
        // Delegate.Combine appends rhs's invocation list after thiz's, so [f] with [g] gives [f,
        // g]. If one side is null the other is returned, and null with null gives null. The
        // combination is a new delegate object, which is why a new handle is created instead of
        // reusing thiz.
        return ObjectHandleUtility.CreateHandle((System.Action<UnityEngine.AsyncOperation>)System.Delegate.Combine(thizDelegate, rhsDelegate));
    }

    /// <summary>
    /// Turns a native function pointer into a managed Action&lt;AsyncOperation&gt; and returns a
    /// handle to it, so managed code can invoke native logic like any other delegate.
    /// </summary>
    [MonoPInvokeCallback(typeof(System_ActionA2lFbwI_1jdffaYu1u_OZg_CreateDelegateType))]
    private static System.IntPtr System_ActionA2lFbwI_1jdffaYu1u_OZg_CreateDelegate(System.IntPtr callbackFunction)
    {
        // The wrapper object holds the native pointer, and its Invoke method is what runs when the
        // delegate is called.
        ActionA2lFbwI_1jdffaYu1u_OZgNativeFunction nativeFunction = new ActionA2lFbwI_1jdffaYu1u_OZgNativeFunction(callbackFunction);
        // Binding the delegate to the wrapper's Invoke method makes the wrapper the delegate's
        // Target, and DisposeDelegate depends on that to find the wrapper later.
        return ObjectHandleUtility.CreateHandle((System.Action<UnityEngine.AsyncOperation>)nativeFunction.Invoke);
    }

    /// <summary>
    /// Disposes the native-function wrapper behind a delegate handle, if there is one; the handle
    /// itself is not freed by this method.
    /// </summary>
    [MonoPInvokeCallback(typeof(System_ActionA2lFbwI_1jdffaYu1u_OZg_DisposeDelegateType))]
    private static void System_ActionA2lFbwI_1jdffaYu1u_OZg_DisposeDelegate(System.IntPtr thiz)
    {
        System.Action<UnityEngine.AsyncOperation> delegateToBeDisposed = (System.Action<UnityEngine.AsyncOperation>)ObjectHandleUtility.GetObjectFromHandle(thiz);
        // Only delegates whose Target is the wrapper type, as produced by CreateDelegate, are
        // disposed, and a delegate over a managed method is left alone. For a multicast delegate
        // Target reports the last entry's target, so only that entry's wrapper is reached here.
        if (delegateToBeDisposed.Target is ActionA2lFbwI_1jdffaYu1u_OZgNativeFunction nativeFunction)
        {
            nativeFunction.Dispose();
        }
    }

    /// <summary>
    /// Takes one delegate out of another and returns a handle to what remains; the input handles
    /// are not released.
    /// </summary>
    [MonoPInvokeCallback(typeof(System_ActionA2lFbwI_1jdffaYu1u_OZg_RemoveDelegateType))]
    private static System.IntPtr System_ActionA2lFbwI_1jdffaYu1u_OZg_RemoveDelegate(System.IntPtr thiz, System.IntPtr rhs)
    {
        System.Action<UnityEngine.AsyncOperation> thizDelegate = (System.Action<UnityEngine.AsyncOperation>)ObjectHandleUtility.GetObjectFromHandle(thiz);
        System.Action<UnityEngine.AsyncOperation> rhsDelegate = (System.Action<UnityEngine.AsyncOperation>)ObjectHandleUtility.GetObjectFromHandle(rhs);
        // Delegate.Remove strips the last occurrence of rhs's whole invocation list from thiz, so
        // removing [f] from [f, g, f] gives [f, g]. If rhs is not found, thiz comes back
        // unchanged. If nothing remains the result is null, and that null is still passed to
        // CreateHandle.
        return ObjectHandleUtility.CreateHandle((System.Action<UnityEngine.AsyncOperation>)System.Delegate.Remove(thizDelegate, rhsDelegate));
    }

    /// <summary>
    /// Reports the element count of any array behind a handle.
    /// </summary>
    [MonoPInvokeCallback(typeof(System_Array_Property_get_LengthType))]
    private static unsafe System.Int32 System_Array_Property_get_Length(System.IntPtr thiz, System.IntPtr* reinteropException)
    {
        try
        {
            // Casting to System.Array rather than a concrete array type lets this one callback
            // serve arrays of any element type; for a multi-dimensional array Length is the total,
            // so a 3 by 4 array gives 12.
            return ((System.Array)ObjectHandleUtility.GetObjectFromHandle(thiz)).Length;
        }
        catch (System.Exception e)
        {
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
            // A failed lookup returns 0, which looks the same as an empty array unless the caller
            // checks reinteropException.
            return default;
        }
    }

    /// <summary>
    /// Allocates a fresh array of the requested size and gives native code a handle to it; slots
    /// hold the element type's default value, null for reference types, until SetItem fills them.
    /// Size 0 yields a valid empty array, while a negative size makes the allocation throw
    /// OverflowException.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array10EgxpGTzCG1YTfWqwgLniw_Constructor_SizeType))]
    private static System.IntPtr BelsadexForUnity_Array10EgxpGTzCG1YTfWqwgLniw_Constructor_Size(System.Int32 size)
    {
        BelsadexForUnity.Belsadex3DTileset[] x = new BelsadexForUnity.Belsadex3DTileset[size];
        var result = ObjectHandleUtility.CreateHandle(x);
        return result;
    }

    /// <summary>
    /// Reads one slot and returns a new handle for it, so two reads of the same element give two
    /// separate handles.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array10EgxpGTzCG1YTfWqwgLniw_Property_get_ItemType))]
    private static unsafe System.IntPtr BelsadexForUnity_Array10EgxpGTzCG1YTfWqwgLniw_Property_get_Item(System.IntPtr thiz, System.Int32 index, System.IntPtr* reinteropException)
    {
        try
        {
            // An index outside 0 to Length-1 throws IndexOutOfRangeException, and a handle to a
            // different array type throws InvalidCastException; both go to the catch block, which
            // returns IntPtr.Zero.
            return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.Belsadex3DTileset[])ObjectHandleUtility.GetObjectFromHandle(thiz))[index]);
        }
        catch (System.Exception e)
        {
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
            return default;
        }
    }

    /// <summary>
    /// Unlike the general length callback, the cast to the concrete array type also checks the
    /// handle, so a handle to an array of an unrelated element type reports an exception instead of
    /// a length.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array10EgxpGTzCG1YTfWqwgLniw_Property_get_LengthType))]
    private static unsafe System.Int32 BelsadexForUnity_Array10EgxpGTzCG1YTfWqwgLniw_Property_get_Length(System.IntPtr thiz, System.IntPtr* reinteropException)
    {
        try
        {
            return ((BelsadexForUnity.Belsadex3DTileset[])ObjectHandleUtility.GetObjectFromHandle(thiz)).Length;
        }
        catch (System.Exception e)
        {
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
            return default;
        }
    }

    /// <summary>
    /// Resolves both handles and stores the value's object into the slot, so the array and the
    /// value handle now refer to the same object. The value must resolve to this element type or a
    /// subtype; anything else fails the cast.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array10EgxpGTzCG1YTfWqwgLniw_SetItemType))]
    private static void BelsadexForUnity_Array10EgxpGTzCG1YTfWqwgLniw_SetItem(System.IntPtr thiz, System.Int32 index, System.IntPtr value)
    {
        ((BelsadexForUnity.Belsadex3DTileset[])ObjectHandleUtility.GetObjectFromHandle(thiz))[index] = (BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(value);
    }

    /// <summary>
    /// Allocates size slots of this element type, each at its default value, under the same size
    /// rules as the previous array group.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array18__EDS9mWrTPUCwv1MlTGhg_Constructor_SizeType))]
    private static System.IntPtr BelsadexForUnity_Array18__EDS9mWrTPUCwv1MlTGhg_Constructor_Size(System.Int32 size)
    {
        BelsadexForUnity.BelsadexFeature[] x = new BelsadexForUnity.BelsadexFeature[size];
        var result = ObjectHandleUtility.CreateHandle(x);
        return result;
    }

    /// <summary>
    /// Each call wraps the element in a new handle; on a bad index or wrong array type the
    /// exception is stored and IntPtr.Zero returned.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array18__EDS9mWrTPUCwv1MlTGhg_Property_get_ItemType))]
    private static unsafe System.IntPtr BelsadexForUnity_Array18__EDS9mWrTPUCwv1MlTGhg_Property_get_Item(System.IntPtr thiz, System.Int32 index, System.IntPtr* reinteropException)
    {
        try
        {
            return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexFeature[])ObjectHandleUtility.GetObjectFromHandle(thiz))[index]);
        }
        catch (System.Exception e)
        {
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
            return default;
        }
    }

    /// <summary>
    /// The concrete cast accepts arrays of this element type, and through array covariance arrays
    /// of a derived element type too; any other array fails the cast.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array18__EDS9mWrTPUCwv1MlTGhg_Property_get_LengthType))]
    private static unsafe System.Int32 BelsadexForUnity_Array18__EDS9mWrTPUCwv1MlTGhg_Property_get_Length(System.IntPtr thiz, System.IntPtr* reinteropException)
    {
        try
        {
            return ((BelsadexForUnity.BelsadexFeature[])ObjectHandleUtility.GetObjectFromHandle(thiz)).Length;
        }
        catch (System.Exception e)
        {
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
            return default;
        }
    }

    /// <summary>
    /// The value handle must resolve to this element type, and the array then holds the same object
    /// that handle refers to.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array18__EDS9mWrTPUCwv1MlTGhg_SetItemType))]
    private static void BelsadexForUnity_Array18__EDS9mWrTPUCwv1MlTGhg_SetItem(System.IntPtr thiz, System.Int32 index, System.IntPtr value)
    {
        ((BelsadexForUnity.BelsadexFeature[])ObjectHandleUtility.GetObjectFromHandle(thiz))[index] = (BelsadexForUnity.BelsadexFeature)ObjectHandleUtility.GetObjectFromHandle(value);
    }

    /// <summary>
    /// A new array of this type starts with every slot at its default value; filling the slots is
    /// left to SetItem.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array11g__zxvFq4T2Le_MrgpawSg_Constructor_SizeType))]
    private static System.IntPtr BelsadexForUnity_Array11g__zxvFq4T2Le_MrgpawSg_Constructor_Size(System.Int32 size)
    {
        BelsadexForUnity.BelsadexFeatureIdSet[] x = new BelsadexForUnity.BelsadexFeatureIdSet[size];
        var result = ObjectHandleUtility.CreateHandle(x);
        return result;
    }

    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array11g__zxvFq4T2Le_MrgpawSg_Property_get_ItemType))]
    private static unsafe System.IntPtr BelsadexForUnity_Array11g__zxvFq4T2Le_MrgpawSg_Property_get_Item(System.IntPtr thiz, System.Int32 index, System.IntPtr* reinteropException)
    {
        try
        {
            // Only indices 0 to Length-1 are valid: for a length-2 array, index 2 throws and is
            // reported through reinteropException.
            return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexFeatureIdSet[])ObjectHandleUtility.GetObjectFromHandle(thiz))[index]);
        }
        catch (System.Exception e)
        {
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
            return default;
        }
    }

    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array11g__zxvFq4T2Le_MrgpawSg_Property_get_LengthType))]
    private static unsafe System.Int32 BelsadexForUnity_Array11g__zxvFq4T2Le_MrgpawSg_Property_get_Length(System.IntPtr thiz, System.IntPtr* reinteropException)
    {
        try
        {
            // Returns 0 on failure, the same as for an empty array, so the exception pointer
            // decides which case applies.
            return ((BelsadexForUnity.BelsadexFeatureIdSet[])ObjectHandleUtility.GetObjectFromHandle(thiz)).Length;
        }
        catch (System.Exception e)
        {
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
            return default;
        }
    }

    /// <summary>
    /// Replaces whatever the slot held before; no check is made that the slot was still at its
    /// default value.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array11g__zxvFq4T2Le_MrgpawSg_SetItemType))]
    private static void BelsadexForUnity_Array11g__zxvFq4T2Le_MrgpawSg_SetItem(System.IntPtr thiz, System.Int32 index, System.IntPtr value)
    {
        ((BelsadexForUnity.BelsadexFeatureIdSet[])ObjectHandleUtility.GetObjectFromHandle(thiz))[index] = (BelsadexForUnity.BelsadexFeatureIdSet)ObjectHandleUtility.GetObjectFromHandle(value);
    }

    /// <summary>
    /// Allocation for this element type follows the same rules: size 0 gives an empty array, and a
    /// negative size throws OverflowException.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array1z_rdtaHehbYFGG7_o6BG8A_Constructor_SizeType))]
    private static System.IntPtr BelsadexForUnity_Array1z_rdtaHehbYFGG7_o6BG8A_Constructor_Size(System.Int32 size)
    {
        BelsadexForUnity.BelsadexGlobeAnchor[] x = new BelsadexForUnity.BelsadexGlobeAnchor[size];
        var result = ObjectHandleUtility.CreateHandle(x);
        return result;
    }

    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array1z_rdtaHehbYFGG7_o6BG8A_Property_get_ItemType))]
    private static unsafe System.IntPtr BelsadexForUnity_Array1z_rdtaHehbYFGG7_o6BG8A_Property_get_Item(System.IntPtr thiz, System.Int32 index, System.IntPtr* reinteropException)
    {
        try
        {
            // The element is read before CreateHandle runs, so an out-of-range index throws before
            // any new handle exists.
            return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexGlobeAnchor[])ObjectHandleUtility.GetObjectFromHandle(thiz))[index]);
        }
        catch (System.Exception e)
        {
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
            return default;
        }
    }

    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array1z_rdtaHehbYFGG7_o6BG8A_Property_get_LengthType))]
    private static unsafe System.Int32 BelsadexForUnity_Array1z_rdtaHehbYFGG7_o6BG8A_Property_get_Length(System.IntPtr thiz, System.IntPtr* reinteropException)
    {
        try
        {
            return ((BelsadexForUnity.BelsadexGlobeAnchor[])ObjectHandleUtility.GetObjectFromHandle(thiz)).Length;
        }
        catch (System.Exception e)
        {
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
            return default;
        }
    }

    /// <summary>
    /// Both handles are resolved before the store, and a bad index throws at the store itself,
    /// leaving every slot unchanged.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array1z_rdtaHehbYFGG7_o6BG8A_SetItemType))]
    private static void BelsadexForUnity_Array1z_rdtaHehbYFGG7_o6BG8A_SetItem(System.IntPtr thiz, System.Int32 index, System.IntPtr value)
    {
        ((BelsadexForUnity.BelsadexGlobeAnchor[])ObjectHandleUtility.GetObjectFromHandle(thiz))[index] = (BelsadexForUnity.BelsadexGlobeAnchor)ObjectHandleUtility.GetObjectFromHandle(value);
    }

    /// <summary>
    /// Creates the array for this element type with size slots, each at its default value.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array1ZGDJSmHIWkpdZUA2__x4YSg_Constructor_SizeType))]
    private static System.IntPtr BelsadexForUnity_Array1ZGDJSmHIWkpdZUA2__x4YSg_Constructor_Size(System.Int32 size)
    {
        BelsadexForUnity.BelsadexMetadataValue[] x = new BelsadexForUnity.BelsadexMetadataValue[size];
        var result = ObjectHandleUtility.CreateHandle(x);
        return result;
    }

    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array1ZGDJSmHIWkpdZUA2__x4YSg_Property_get_ItemType))]
    private static unsafe System.IntPtr BelsadexForUnity_Array1ZGDJSmHIWkpdZUA2__x4YSg_Property_get_Item(System.IntPtr thiz, System.Int32 index, System.IntPtr* reinteropException)
    {
        try
        {
            // A fresh handle wraps each element read, even when the same index is read twice.
            return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexMetadataValue[])ObjectHandleUtility.GetObjectFromHandle(thiz))[index]);
        }
        catch (System.Exception e)
        {
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
            return default;
        }
    }

    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array1ZGDJSmHIWkpdZUA2__x4YSg_Property_get_LengthType))]
    private static unsafe System.Int32 BelsadexForUnity_Array1ZGDJSmHIWkpdZUA2__x4YSg_Property_get_Length(System.IntPtr thiz, System.IntPtr* reinteropException)
    {
        try
        {
            return ((BelsadexForUnity.BelsadexMetadataValue[])ObjectHandleUtility.GetObjectFromHandle(thiz)).Length;
        }
        catch (System.Exception e)
        {
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
            return default;
        }
    }

    /// <summary>
    /// The stored object is the one the value handle resolves to, cast to this element type.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array1ZGDJSmHIWkpdZUA2__x4YSg_SetItemType))]
    private static void BelsadexForUnity_Array1ZGDJSmHIWkpdZUA2__x4YSg_SetItem(System.IntPtr thiz, System.Int32 index, System.IntPtr value)
    {
        ((BelsadexForUnity.BelsadexMetadataValue[])ObjectHandleUtility.GetObjectFromHandle(thiz))[index] = (BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(value);
    }

    /// <summary>
    /// Creates an array of this element type holding size default-valued slots and returns a handle
    /// to it.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array1kNiDVzSGuzF8qqiZrHNiBQ_Constructor_SizeType))]
    private static System.IntPtr BelsadexForUnity_Array1kNiDVzSGuzF8qqiZrHNiBQ_Constructor_Size(System.Int32 size)
    {
        BelsadexForUnity.BelsadexPropertyTable[] x = new BelsadexForUnity.BelsadexPropertyTable[size];
        var result = ObjectHandleUtility.CreateHandle(x);
        return result;
    }

    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array1kNiDVzSGuzF8qqiZrHNiBQ_Property_get_ItemType))]
    private static unsafe System.IntPtr BelsadexForUnity_Array1kNiDVzSGuzF8qqiZrHNiBQ_Property_get_Item(System.IntPtr thiz, System.Int32 index, System.IntPtr* reinteropException)
    {
        try
        {
            // Failure here covers both a bad index and a handle that does not resolve to this
            // array type.
            return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexPropertyTable[])ObjectHandleUtility.GetObjectFromHandle(thiz))[index]);
        }
        catch (System.Exception e)
        {
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
            return default;
        }
    }

    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array1kNiDVzSGuzF8qqiZrHNiBQ_Property_get_LengthType))]
    private static unsafe System.Int32 BelsadexForUnity_Array1kNiDVzSGuzF8qqiZrHNiBQ_Property_get_Length(System.IntPtr thiz, System.IntPtr* reinteropException)
    {
        try
        {
            return ((BelsadexForUnity.BelsadexPropertyTable[])ObjectHandleUtility.GetObjectFromHandle(thiz)).Length;
        }
        catch (System.Exception e)
        {
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
            return default;
        }
    }

    /// <summary>
    /// Overwrites one slot; the previous element is no longer referenced by the array.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array1kNiDVzSGuzF8qqiZrHNiBQ_SetItemType))]
    private static void BelsadexForUnity_Array1kNiDVzSGuzF8qqiZrHNiBQ_SetItem(System.IntPtr thiz, System.Int32 index, System.IntPtr value)
    {
        ((BelsadexForUnity.BelsadexPropertyTable[])ObjectHandleUtility.GetObjectFromHandle(thiz))[index] = (BelsadexForUnity.BelsadexPropertyTable)ObjectHandleUtility.GetObjectFromHandle(value);
    }

    /// <summary>
    /// Allocation follows the same rules as the other arrays: size 0 is empty and a negative size
    /// throws OverflowException.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array1H1UZCBm__Pf6NnqpE7xQ8NQ_Constructor_SizeType))]
    private static System.IntPtr BelsadexForUnity_Array1H1UZCBm__Pf6NnqpE7xQ8NQ_Constructor_Size(System.Int32 size)
    {
        BelsadexForUnity.BelsadexRasterOverlay[] x = new BelsadexForUnity.BelsadexRasterOverlay[size];
        var result = ObjectHandleUtility.CreateHandle(x);
        return result;
    }

    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array1H1UZCBm__Pf6NnqpE7xQ8NQ_Property_get_ItemType))]
    private static unsafe System.IntPtr BelsadexForUnity_Array1H1UZCBm__Pf6NnqpE7xQ8NQ_Property_get_Item(System.IntPtr thiz, System.Int32 index, System.IntPtr* reinteropException)
    {
        try
        {
            // The element comes back as a new handle; a bad index leaves the result at IntPtr.Zero
            // with the exception stored.
            return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexRasterOverlay[])ObjectHandleUtility.GetObjectFromHandle(thiz))[index]);
        }
        catch (System.Exception e)
        {
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
            return default;
        }
    }

    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array1H1UZCBm__Pf6NnqpE7xQ8NQ_Property_get_LengthType))]
    private static unsafe System.Int32 BelsadexForUnity_Array1H1UZCBm__Pf6NnqpE7xQ8NQ_Property_get_Length(System.IntPtr thiz, System.IntPtr* reinteropException)
    {
        try
        {
            return ((BelsadexForUnity.BelsadexRasterOverlay[])ObjectHandleUtility.GetObjectFromHandle(thiz)).Length;
        }
        catch (System.Exception e)
        {
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
            return default;
        }
    }

    /// <summary>
    /// The value handle has to resolve to this element type or a subtype for the cast to succeed.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array1H1UZCBm__Pf6NnqpE7xQ8NQ_SetItemType))]
    private static void BelsadexForUnity_Array1H1UZCBm__Pf6NnqpE7xQ8NQ_SetItem(System.IntPtr thiz, System.Int32 index, System.IntPtr value)
    {
        ((BelsadexForUnity.BelsadexRasterOverlay[])ObjectHandleUtility.GetObjectFromHandle(thiz))[index] = (BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(value);
    }

    /// <summary>
    /// Returns a handle to a new array of size default-valued slots for this element type.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array15cYXJenC2831by5N6skAPw_Constructor_SizeType))]
    private static System.IntPtr BelsadexForUnity_Array15cYXJenC2831by5N6skAPw_Constructor_Size(System.Int32 size)
    {
        BelsadexForUnity.BelsadexTileExcluder[] x = new BelsadexForUnity.BelsadexTileExcluder[size];
        var result = ObjectHandleUtility.CreateHandle(x);
        return result;
    }

    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array15cYXJenC2831by5N6skAPw_Property_get_ItemType))]
    private static unsafe System.IntPtr BelsadexForUnity_Array15cYXJenC2831by5N6skAPw_Property_get_Item(System.IntPtr thiz, System.Int32 index, System.IntPtr* reinteropException)
    {
        try
        {
            // Reading index 3 of a length-3 array throws and is reported, since valid indices stop
            // at 2.
            return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexTileExcluder[])ObjectHandleUtility.GetObjectFromHandle(thiz))[index]);
        }
        catch (System.Exception e)
        {
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
            return default;
        }
    }

    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array15cYXJenC2831by5N6skAPw_Property_get_LengthType))]
    private static unsafe System.Int32 BelsadexForUnity_Array15cYXJenC2831by5N6skAPw_Property_get_Length(System.IntPtr thiz, System.IntPtr* reinteropException)
    {
        try
        {
            return ((BelsadexForUnity.BelsadexTileExcluder[])ObjectHandleUtility.GetObjectFromHandle(thiz)).Length;
        }
        catch (System.Exception e)
        {
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
            return default;
        }
    }

    /// <summary>
    /// Stores the resolved object into the slot; the array now references it alongside the value
    /// handle.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_Array15cYXJenC2831by5N6skAPw_SetItemType))]
    private static void BelsadexForUnity_Array15cYXJenC2831by5N6skAPw_SetItem(System.IntPtr thiz, System.Int32 index, System.IntPtr value)
    {
        ((BelsadexForUnity.BelsadexTileExcluder[])ObjectHandleUtility.GetObjectFromHandle(thiz))[index] = (BelsadexForUnity.BelsadexTileExcluder)ObjectHandleUtility.GetObjectFromHandle(value);
    }

    /// <summary>
    /// String array slots start as null, not as empty strings.
    /// </summary>
    [MonoPInvokeCallback(typeof(System_Array15eSlqDLksZG1Mz9C9wH0GQ_Constructor_SizeType))]
    private static System.IntPtr System_Array15eSlqDLksZG1Mz9C9wH0GQ_Constructor_Size(System.Int32 size)
    {
        System.String[] x = new System.String[size];
        var result = ObjectHandleUtility.CreateHandle(x);
        return result;
    }

    [MonoPInvokeCallback(typeof(System_Array15eSlqDLksZG1Mz9C9wH0GQ_Property_get_ItemType))]
    private static unsafe System.IntPtr System_Array15eSlqDLksZG1Mz9C9wH0GQ_Property_get_Item(System.IntPtr thiz, System.Int32 index, System.IntPtr* reinteropException)
    {
        try
        {
            // The string comes back as a handle to the managed string object, not as a pointer to
            // its characters.
            return ObjectHandleUtility.CreateHandle(((System.String[])ObjectHandleUtility.GetObjectFromHandle(thiz))[index]);
        }
        catch (System.Exception e)
        {
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
            return default;
        }
    }

    [MonoPInvokeCallback(typeof(System_Array15eSlqDLksZG1Mz9C9wH0GQ_Property_get_LengthType))]
    private static unsafe System.Int32 System_Array15eSlqDLksZG1Mz9C9wH0GQ_Property_get_Length(System.IntPtr thiz, System.IntPtr* reinteropException)
    {
        try
        {
            return ((System.String[])ObjectHandleUtility.GetObjectFromHandle(thiz)).Length;
        }
        catch (System.Exception e)
        {
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
            return default;
        }
    }

    /// <summary>
    /// The cast to String means a handle to any non-string object fails here.
    /// </summary>
    [MonoPInvokeCallback(typeof(System_Array15eSlqDLksZG1Mz9C9wH0GQ_SetItemType))]
    private static void System_Array15eSlqDLksZG1Mz9C9wH0GQ_SetItem(System.IntPtr thiz, System.Int32 index, System.IntPtr value)
    {
        ((System.String[])ObjectHandleUtility.GetObjectFromHandle(thiz))[index] = (System.String)ObjectHandleUtility.GetObjectFromHandle(value);
    }

    /// <summary>
    /// Elements here are value structs, so a new array holds zero vectors (0, 0, 0) rather than
    /// nulls, and no element ever needs its own handle.
    /// </summary>
    [MonoPInvokeCallback(typeof(Unity_Mathematics_Array1__iewCZVu2COs1iekIpNUwA_Constructor_SizeType))]
    private static System.IntPtr Unity_Mathematics_Array1__iewCZVu2COs1iekIpNUwA_Constructor_Size(System.Int32 size)
    {
        Unity.Mathematics.double3[] x = new Unity.Mathematics.double3[size];
        var result = ObjectHandleUtility.CreateHandle(x);
        return result;
    }

    /// <summary>
    /// Struct elements are copied out through pReturnValue into memory the caller provides instead
    /// of being wrapped in a handle; the only handle this callback creates is for an exception.
    /// </summary>
    [MonoPInvokeCallback(typeof(Unity_Mathematics_Array1__iewCZVu2COs1iekIpNUwA_Property_get_ItemType))]
    private static unsafe void Unity_Mathematics_Array1__iewCZVu2COs1iekIpNUwA_Property_get_Item(System.IntPtr thiz, System.Int32 index, Unity.Mathematics.double3 *pReturnValue, System.IntPtr* reinteropException)
    {
        try
        {
            // Indexing a struct array yields a copy, so later writes to the array don't change the
            // value already written out.
            var result = ((Unity.Mathematics.double3[])ObjectHandleUtility.GetObjectFromHandle(thiz))[index];
            *pReturnValue = result;
            
        }
        catch (System.Exception e)
        {
            // On failure pReturnValue is never written, so the caller's buffer keeps whatever it
            // held before.
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
        }
    }

    [MonoPInvokeCallback(typeof(Unity_Mathematics_Array1__iewCZVu2COs1iekIpNUwA_Property_get_LengthType))]
    private static unsafe System.Int32 Unity_Mathematics_Array1__iewCZVu2COs1iekIpNUwA_Property_get_Length(System.IntPtr thiz, System.IntPtr* reinteropException)
    {
        try
        {
            return ((Unity.Mathematics.double3[])ObjectHandleUtility.GetObjectFromHandle(thiz)).Length;
        }
        catch (System.Exception e)
        {
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
            return default;
        }
    }

    /// <summary>
    /// The struct is copied from the caller's memory into the slot; the array keeps no pointer to
    /// that memory, so the caller can free it as soon as this returns.
    /// </summary>
    [MonoPInvokeCallback(typeof(Unity_Mathematics_Array1__iewCZVu2COs1iekIpNUwA_SetItemType))]
    private static unsafe void Unity_Mathematics_Array1__iewCZVu2COs1iekIpNUwA_SetItem(System.IntPtr thiz, System.Int32 index, Unity.Mathematics.double3 *value)
    {
        ((Unity.Mathematics.double3[])ObjectHandleUtility.GetObjectFromHandle(thiz))[index] = *value;
    }

    /// <summary>
    /// Two-float elements, zero-initialised to (0, 0); size 3 gives 3 such pairs, 6 floats in all.
    /// </summary>
    [MonoPInvokeCallback(typeof(Unity_Mathematics_Array1uyFp4q03A9v80UkvEj11bA_Constructor_SizeType))]
    private static System.IntPtr Unity_Mathematics_Array1uyFp4q03A9v80UkvEj11bA_Constructor_Size(System.Int32 size)
    {
        Unity.Mathematics.float2[] x = new Unity.Mathematics.float2[size];
        var result = ObjectHandleUtility.CreateHandle(x);
        return result;
    }

    [MonoPInvokeCallback(typeof(Unity_Mathematics_Array1uyFp4q03A9v80UkvEj11bA_Property_get_ItemType))]
    private static unsafe void Unity_Mathematics_Array1uyFp4q03A9v80UkvEj11bA_Property_get_Item(System.IntPtr thiz, System.Int32 index, Unity.Mathematics.float2 *pReturnValue, System.IntPtr* reinteropException)
    {
        try
        {
            // The float2 is copied out whole, and a bad index leaves *pReturnValue untouched and
            // reports the exception.
            var result = ((Unity.Mathematics.float2[])ObjectHandleUtility.GetObjectFromHandle(thiz))[index];
            *pReturnValue = result;
            
        }
        catch (System.Exception e)
        {
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
        }
    }

    [MonoPInvokeCallback(typeof(Unity_Mathematics_Array1uyFp4q03A9v80UkvEj11bA_Property_get_LengthType))]
    private static unsafe System.Int32 Unity_Mathematics_Array1uyFp4q03A9v80UkvEj11bA_Property_get_Length(System.IntPtr thiz, System.IntPtr* reinteropException)
    {
        try
        {
            return ((Unity.Mathematics.float2[])ObjectHandleUtility.GetObjectFromHandle(thiz)).Length;
        }
        catch (System.Exception e)
        {
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
            return default;
        }
    }

    /// <summary>
    /// Copies both floats from *value into the slot in one struct assignment.
    /// </summary>
    [MonoPInvokeCallback(typeof(Unity_Mathematics_Array1uyFp4q03A9v80UkvEj11bA_SetItemType))]
    private static unsafe void Unity_Mathematics_Array1uyFp4q03A9v80UkvEj11bA_SetItem(System.IntPtr thiz, System.Int32 index, Unity.Mathematics.float2 *value)
    {
        ((Unity.Mathematics.float2[])ObjectHandleUtility.GetObjectFromHandle(thiz))[index] = *value;
    }

    /// <summary>
    /// Each element is a 2 by 2 float matrix, so an array of size n holds n zero matrices, 4n
    /// floats in all.
    /// </summary>
    [MonoPInvokeCallback(typeof(Unity_Mathematics_Array1uPh7zHLl8ayLTAtRz_q1ow_Constructor_SizeType))]
    private static System.IntPtr Unity_Mathematics_Array1uPh7zHLl8ayLTAtRz_q1ow_Constructor_Size(System.Int32 size)
    {
        Unity.Mathematics.float2x2[] x = new Unity.Mathematics.float2x2[size];
        var result = ObjectHandleUtility.CreateHandle(x);
        return result;
    }

    [MonoPInvokeCallback(typeof(Unity_Mathematics_Array1uPh7zHLl8ayLTAtRz_q1ow_Property_get_ItemType))]
    private static unsafe void Unity_Mathematics_Array1uPh7zHLl8ayLTAtRz_q1ow_Property_get_Item(System.IntPtr thiz, System.Int32 index, Unity.Mathematics.float2x2 *pReturnValue, System.IntPtr* reinteropException)
    {
        try
        {
            // The whole matrix is copied out, not a reference into the array.
            var result = ((Unity.Mathematics.float2x2[])ObjectHandleUtility.GetObjectFromHandle(thiz))[index];
            *pReturnValue = result;
            
        }
        catch (System.Exception e)
        {
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
        }
    }

    [MonoPInvokeCallback(typeof(Unity_Mathematics_Array1uPh7zHLl8ayLTAtRz_q1ow_Property_get_LengthType))]
    private static unsafe System.Int32 Unity_Mathematics_Array1uPh7zHLl8ayLTAtRz_q1ow_Property_get_Length(System.IntPtr thiz, System.IntPtr* reinteropException)
    {
        try
        {
            // Counts matrices, not floats: an array holding 3 matrices reports 3, not 12.
            return ((Unity.Mathematics.float2x2[])ObjectHandleUtility.GetObjectFromHandle(thiz)).Length;
        }
        catch (System.Exception e)
        {
            var handle = ObjectHandleUtility.CreateHandle(e);
            *reinteropException = handle;
            return default;
        }
    }

    /// <summary>
    /// The matrix is copied from the caller's pointer into the slot, replacing all four floats at
    /// once.
    /// </summary>
    [MonoPInvokeCallback(typeof(Unity_Mathematics_Array1uPh7zHLl8ayLTAtRz_q1ow_SetItemType))]
    private static unsafe void Unity_Mathematics_Array1uPh7zHLl8ayLTAtRz_q1ow_SetItem(System.IntPtr thiz, System.Int32 index, Unity.Mathematics.float2x2 *value)
    {
        ((Unity.Mathematics.float2x2[])ObjectHandleUtility.GetObjectFromHandle(thiz))[index] = *value;
    }

 } // ReinteropInitializer
} // Reinterop
