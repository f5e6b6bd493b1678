using System;

namespace Reinterop
{
#pragma warning disable 1591, 8019

    internal partial class ReinteropInitializer
    {
        /// <summary>
        /// Native code calls this with a handle to a boxed KeyValuePair&lt;string, string&gt; and
        /// gets back a new handle to its Key string. Any failure, such as a handle whose object is
        /// not that pair type, lands in the catch block below.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_KeyValuePair5Hx6c0Eu2sl__zevLSSpjKA_Property_get_KeyType))]
        private static unsafe IntPtr System_Collections_Generic_KeyValuePair5Hx6c0Eu2sl__zevLSSpjKA_Property_get_Key(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                // KeyValuePair is a struct, so this cast unboxes a copy of the value held under
                // the handle, and reading Key works on that copy.
                var thizObj = (System.Collections.Generic.KeyValuePair<string, string>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                var __returnValue = thizObj.Key;
                // The copy is passed back to ResetHandleObject together with the original handle
                // before the result handle is created; the Value getter below follows the same
                // order.
                ObjectHandleUtility.ResetHandleObject(thiz, thizObj);
                return ObjectHandleUtility.CreateHandle(__returnValue);
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // On failure the return is IntPtr.Zero and the exception handle has already been
                // written through reinteropException; the caller reads that pointer to learn of
                // the failure.
                return default(IntPtr);
            }
        }

        /// <summary>
        /// Same path as the Key getter: unbox a copy, read Value, pass the copy to
        /// ResetHandleObject, then return a handle to the Value string.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_KeyValuePair5Hx6c0Eu2sl__zevLSSpjKA_Property_get_ValueType))]
        private static unsafe IntPtr System_Collections_Generic_KeyValuePair5Hx6c0Eu2sl__zevLSSpjKA_Property_get_Value(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                var thizObj = (System.Collections.Generic.KeyValuePair<string, string>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                var __returnValue = thizObj.Value;
                ObjectHandleUtility.ResetHandleObject(thiz, thizObj);
                return ObjectHandleUtility.CreateHandle(__returnValue);
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(IntPtr);
            }
        }

        /// <summary>
        /// Returns the element count of the List&lt;T&gt; under thiz as a plain int; no handle is
        /// needed because an int crosses the boundary by value.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_Lista430lQ0omIr32Y9qAs_Zdw_Property_get_CountType))]
        private static unsafe int System_Collections_Generic_Lista430lQ0omIr32Y9qAs_Zdw_Property_get_Count(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                var thizObj = (System.Collections.Generic.List<BelsadexForUnity.BelsadexCartographicPolygon>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                var __returnValue = thizObj.Count;
                return __returnValue;
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // An empty list and a failed call both return 0 here; only the exception written
                // to *reinteropException tells them apart.
                return default(int);
            }
        }

        /// <summary>
        /// Indexed read: List&lt;T&gt;'s indexer throws ArgumentOutOfRangeException when index is
        /// negative or not below Count, for example index 3 on a list of 3, and that exception is
        /// returned through reinteropException.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_Lista430lQ0omIr32Y9qAs_Zdw_Property_get_ItemType))]
        private static unsafe IntPtr System_Collections_Generic_Lista430lQ0omIr32Y9qAs_Zdw_Property_get_Item(IntPtr thiz, int index, IntPtr* reinteropException)
        {
            try
            {
                var thizObj = (System.Collections.Generic.List<BelsadexForUnity.BelsadexCartographicPolygon>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                var __returnValue = thizObj[index];
                // The element goes back as a new handle rather than by value.
                return ObjectHandleUtility.CreateHandle(__returnValue);
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(IntPtr);
            }
        }

        /// <summary>
        /// Appends the object behind the item handle to the end of the List&lt;T&gt; under thiz, so
        /// Count grows by one.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_ListgbVGRTwuOX_YuKC0g8eeeQ_CallAdd_DnUt__NGf__FxtU__keZH5GegType))]
        private static unsafe void System_Collections_Generic_ListgbVGRTwuOX_YuKC0g8eeeQ_CallAdd_DnUt__NGf__FxtU__keZH5Geg(IntPtr thiz, IntPtr item, IntPtr* reinteropException)
        {
            try
            {
                // If thiz holds some other list type this cast throws InvalidCastException, and
                // the method ends before anything is added.
                var thizObj = (System.Collections.Generic.List<BelsadexForUnity.BelsadexCredit>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                // The item handle must hold a BelsadexCredit. A null handle object is cast to
                // null, and List.Add accepts null, so a null entry can be added.
                var itemObj = (BelsadexForUnity.BelsadexCredit)ObjectHandleUtility.GetObjectFromHandle(item);
                thizObj.Add(itemObj);
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Empties the list under thiz; Count becomes 0 while the list object, and so its handle,
        /// stays usable for later Add calls.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_ListgbVGRTwuOX_YuKC0g8eeeQ_CallClear_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe void System_Collections_Generic_ListgbVGRTwuOX_YuKC0g8eeeQ_CallClear_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                var thizObj = (System.Collections.Generic.List<BelsadexForUnity.BelsadexCredit>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                thizObj.Clear();
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Same Add path as above for this list's element type; a handle whose object is of another
        /// type makes the item cast throw and the list is left as it was.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_Listal1jU8i4_p9qU9bIkHjewQ_CallAdd_VqNpQ4Sqmxp7DzXSAQsehQType))]
        private static unsafe void System_Collections_Generic_Listal1jU8i4_p9qU9bIkHjewQ_CallAdd_VqNpQ4Sqmxp7DzXSAQsehQ(IntPtr thiz, IntPtr item, IntPtr* reinteropException)
        {
            try
            {
                var thizObj = (System.Collections.Generic.List<BelsadexForUnity.BelsadexCreditComponent>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                var itemObj = (BelsadexForUnity.BelsadexCreditComponent)ObjectHandleUtility.GetObjectFromHandle(item);
                thizObj.Add(itemObj);
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Creates a new empty list and returns a handle to it, which the Add and Count callbacks
        /// for the same list type accept as thiz.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_Listal1jU8i4_p9qU9bIkHjewQ_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe IntPtr System_Collections_Generic_Listal1jU8i4_p9qU9bIkHjewQ_Construct_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(new System.Collections.Generic.List<BelsadexForUnity.BelsadexCreditComponent>());
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(IntPtr);
            }
        }

        /// <summary>
        /// Count for the list made by the constructor above: 0 for a fresh list, 2 after two
        /// successful Add calls.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_Listal1jU8i4_p9qU9bIkHjewQ_Property_get_CountType))]
        private static unsafe int System_Collections_Generic_Listal1jU8i4_p9qU9bIkHjewQ_Property_get_Count(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                var thizObj = (System.Collections.Generic.List<BelsadexForUnity.BelsadexCreditComponent>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                var __returnValue = thizObj.Count;
                return __returnValue;
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(int);
            }
        }

        /// <summary>
        /// Creates an empty list whose elements are later read back by value through the indexer
        /// below.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_List_7MJ2sj4tGWP8xSmYz3gvQ_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe IntPtr System_Collections_Generic_List_7MJ2sj4tGWP8xSmYz3gvQ_Construct_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(new System.Collections.Generic.List<BelsadexForUnity.GoogleMapTilesLayerType>());
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(IntPtr);
            }
        }

        /// <summary>
        /// Count of that list, returned directly as an int.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_List_7MJ2sj4tGWP8xSmYz3gvQ_Property_get_CountType))]
        private static unsafe int System_Collections_Generic_List_7MJ2sj4tGWP8xSmYz3gvQ_Property_get_Count(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                var thizObj = (System.Collections.Generic.List<BelsadexForUnity.GoogleMapTilesLayerType>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                var __returnValue = thizObj.Count;
                return __returnValue;
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(int);
            }
        }

        /// <summary>
        /// Unlike the indexers that return handles, this one returns the element directly as its
        /// own type, so the native signature carries that type by value.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_List_7MJ2sj4tGWP8xSmYz3gvQ_Property_get_ItemType))]
        private static unsafe BelsadexForUnity.GoogleMapTilesLayerType System_Collections_Generic_List_7MJ2sj4tGWP8xSmYz3gvQ_Property_get_Item(IntPtr thiz, int index, IntPtr* reinteropException)
        {
            try
            {
                var thizObj = (System.Collections.Generic.List<BelsadexForUnity.GoogleMapTilesLayerType>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                var __returnValue = thizObj[index];
                return __returnValue;
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // The default of the element type is returned on failure and can look like a real
                // element, so only the exception pointer shows that the call failed.
                return default(BelsadexForUnity.GoogleMapTilesLayerType);
            }
        }

        /// <summary>
        /// Count of a list of HeaderEntry items, returned as an int.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_List__IeBZNnUE1xfot7vk9SRqw_Property_get_CountType))]
        private static unsafe int System_Collections_Generic_List__IeBZNnUE1xfot7vk9SRqw_Property_get_Count(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                var thizObj = (System.Collections.Generic.List<BelsadexForUnity.BelsadexUrlTemplateRasterOverlay.HeaderEntry>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                var __returnValue = thizObj.Count;
                return __returnValue;
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(int);
            }
        }

        /// <summary>
        /// Reads one HeaderEntry and returns it as a new handle; an out-of-range index fails the
        /// same way as in the other indexers.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_List__IeBZNnUE1xfot7vk9SRqw_Property_get_ItemType))]
        private static unsafe IntPtr System_Collections_Generic_List__IeBZNnUE1xfot7vk9SRqw_Property_get_Item(IntPtr thiz, int index, IntPtr* reinteropException)
        {
            try
            {
                var thizObj = (System.Collections.Generic.List<BelsadexForUnity.BelsadexUrlTemplateRasterOverlay.HeaderEntry>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                var __returnValue = thizObj[index];
                return ObjectHandleUtility.CreateHandle(__returnValue);
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(IntPtr);
            }
        }

        /// <summary>
        /// Appends a string to a List&lt;string&gt;; a handle whose object is null casts to a null
        /// string, and List&lt;string&gt; stores that null as an entry.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_List5eSlqDLksZG1Mz9C9wH0GQ_CallAdd_LRSjiXmrvb5pgfbcZ_Nv7wType))]
        private static unsafe void System_Collections_Generic_List5eSlqDLksZG1Mz9C9wH0GQ_CallAdd_LRSjiXmrvb5pgfbcZ_Nv7w(IntPtr thiz, IntPtr item, IntPtr* reinteropException)
        {
            try
            {
                var thizObj = (System.Collections.Generic.List<string>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                var itemObj = (string)ObjectHandleUtility.GetObjectFromHandle(item);
                thizObj.Add(itemObj);
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Clears the List&lt;string&gt;; Count drops to 0 and the same handle can be filled again.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_List5eSlqDLksZG1Mz9C9wH0GQ_CallClear_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe void System_Collections_Generic_List5eSlqDLksZG1Mz9C9wH0GQ_CallClear_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                var thizObj = (System.Collections.Generic.List<string>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                thizObj.Clear();
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Copies the list into a new string array and returns a handle to that array.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_List5eSlqDLksZG1Mz9C9wH0GQ_CallToArray_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe IntPtr System_Collections_Generic_List5eSlqDLksZG1Mz9C9wH0GQ_CallToArray_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                var thizObj = (System.Collections.Generic.List<string>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                // ToArray takes a snapshot: a list of 2 strings gives a 2-element array, and later
                // Add or Clear calls on the list leave the array unchanged. An empty list yields a
                // 0-length array, not null.
                var __returnValue = thizObj.ToArray();
                return ObjectHandleUtility.CreateHandle(__returnValue);
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(IntPtr);
            }
        }

        /// <summary>
        /// Creates an empty List&lt;string&gt; for native code to fill through the Add callback
        /// above.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_List5eSlqDLksZG1Mz9C9wH0GQ_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe IntPtr System_Collections_Generic_List5eSlqDLksZG1Mz9C9wH0GQ_Construct_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(new System.Collections.Generic.List<string>());
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(IntPtr);
            }
        }

        /// <summary>
        /// Count of a List&lt;string&gt;, returned as an int.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_List5eSlqDLksZG1Mz9C9wH0GQ_Property_get_CountType))]
        private static unsafe int System_Collections_Generic_List5eSlqDLksZG1Mz9C9wH0GQ_Property_get_Count(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                var thizObj = (System.Collections.Generic.List<string>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                var __returnValue = thizObj.Count;
                return __returnValue;
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(int);
            }
        }

        /// <summary>
        /// Reads the string at index and returns it as a new handle.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_List5eSlqDLksZG1Mz9C9wH0GQ_Property_get_ItemType))]
        private static unsafe IntPtr System_Collections_Generic_List5eSlqDLksZG1Mz9C9wH0GQ_Property_get_Item(IntPtr thiz, int index, IntPtr* reinteropException)
        {
            try
            {
                var thizObj = (System.Collections.Generic.List<string>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                var __returnValue = thizObj[index];
                return ObjectHandleUtility.CreateHandle(__returnValue);
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(IntPtr);
            }
        }

        /// <summary>
        /// Count of a List&lt;double2&gt;, returned as an int.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_ListnPoMiF2H8lIXRFuQ0T2Ufw_Property_get_CountType))]
        private static unsafe int System_Collections_Generic_ListnPoMiF2H8lIXRFuQ0T2Ufw_Property_get_Count(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                var thizObj = (System.Collections.Generic.List<Unity.Mathematics.double2>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                var __returnValue = thizObj.Count;
                return __returnValue;
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(int);
            }
        }

        /// <summary>
        /// The double2 element comes back through the caller-supplied pReturnValue pointer instead
        /// of as a return value, so the method itself returns void.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_ListnPoMiF2H8lIXRFuQ0T2Ufw_Property_get_ItemType))]
        private static unsafe void System_Collections_Generic_ListnPoMiF2H8lIXRFuQ0T2Ufw_Property_get_Item(IntPtr thiz, int index, Unity.Mathematics.double2* pReturnValue, IntPtr* reinteropException)
        {
            try
            {
                var thizObj = (System.Collections.Generic.List<Unity.Mathematics.double2>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                // The element is read into a local first, so if the indexer throws nothing is
                // written and *pReturnValue keeps whatever the caller put there.
                var __returnValue = thizObj[index];
                *pReturnValue = __returnValue;
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Count of a List&lt;UnityEngine.Camera&gt;, returned as an int.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_List09sj53qcXFlTfdrA__eu4oA_Property_get_CountType))]
        private static unsafe int System_Collections_Generic_List09sj53qcXFlTfdrA__eu4oA_Property_get_Count(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                var thizObj = (System.Collections.Generic.List<UnityEngine.Camera>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                var __returnValue = thizObj.Count;
                return __returnValue;
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(int);
            }
        }

        /// <summary>
        /// Reads one Camera from the list and returns a new handle to it.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_List09sj53qcXFlTfdrA__eu4oA_Property_get_ItemType))]
        private static unsafe IntPtr System_Collections_Generic_List09sj53qcXFlTfdrA__eu4oA_Property_get_Item(IntPtr thiz, int index, IntPtr* reinteropException)
        {
            try
            {
                var thizObj = (System.Collections.Generic.List<UnityEngine.Camera>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                var __returnValue = thizObj[index];
                return ObjectHandleUtility.CreateHandle(__returnValue);
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(IntPtr);
            }
        }

        /// <summary>
        /// Count of a List&lt;UnityEngine.Texture2D&gt;; count is the only operation on this list
        /// type in this file.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_List2UGDbez_rTpdMcwOczhuyQ_Property_get_CountType))]
        private static unsafe int System_Collections_Generic_List2UGDbez_rTpdMcwOczhuyQ_Property_get_Count(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                var thizObj = (System.Collections.Generic.List<UnityEngine.Texture2D>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                var __returnValue = thizObj.Count;
                return __returnValue;
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(int);
            }
        }

        /// <summary>
        /// Creates an empty List&lt;int&gt; and returns a handle to it.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_ListtbwVrS8ju1pEiVysliZsJA_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe IntPtr System_Collections_Generic_ListtbwVrS8ju1pEiVysliZsJA_Construct_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(new System.Collections.Generic.List<int>());
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(IntPtr);
            }
        }

        /// <summary>
        /// Count of the List&lt;int&gt;, returned as an int.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_ListtbwVrS8ju1pEiVysliZsJA_Property_get_CountType))]
        private static unsafe int System_Collections_Generic_ListtbwVrS8ju1pEiVysliZsJA_Property_get_Count(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                var thizObj = (System.Collections.Generic.List<int>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                var __returnValue = thizObj.Count;
                return __returnValue;
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(int);
            }
        }

        /// <summary>
        /// Reads an int element by value with no handle; on failure it returns 0, which is also a
        /// valid element, so the exception pointer decides.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Collections_Generic_ListtbwVrS8ju1pEiVysliZsJA_Property_get_ItemType))]
        private static unsafe int System_Collections_Generic_ListtbwVrS8ju1pEiVysliZsJA_Property_get_Item(IntPtr thiz, int index, IntPtr* reinteropException)
        {
            try
            {
                var thizObj = (System.Collections.Generic.List<int>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                var __returnValue = thizObj[index];
                return __returnValue;
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(int);
            }
        }

        /// <summary>
        /// Compares two delegates with Delegate's == operator and reports the result as a byte, 1
        /// for equal and 0 for not.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Delegate_Callop_Equality_a0RmOPC1vpOfulhhfnafBAType))]
        private static unsafe byte System_Delegate_Callop_Equality_a0RmOPC1vpOfulhhfnafBA(IntPtr d1, IntPtr d2, IntPtr* reinteropException)
        {
            try
            {
                // Delegate == is true when both are null and false when only one is. Otherwise it
                // compares them with Delegate.Equals, which checks method, target and invocation
                // list rather than reference identity. The casts throw InvalidCastException if a
                // handle's object is not a delegate.
                var __returnValue = (System.Delegate)ObjectHandleUtility.GetObjectFromHandle(d1) ==
                        (System.Delegate)ObjectHandleUtility.GetObjectFromHandle(d2);
                return __returnValue ? (byte)1 : (byte)0;
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(byte);
            }
        }

        /// <summary>
        /// Inverse of the equality callback: it returns 1 when the delegates differ and 0 when they
        /// are equal, so two null objects give 0.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Delegate_Callop_Inequality_a0RmOPC1vpOfulhhfnafBAType))]
        private static unsafe byte System_Delegate_Callop_Inequality_a0RmOPC1vpOfulhhfnafBA(IntPtr d1, IntPtr d2, IntPtr* reinteropException)
        {
            try
            {
                var __returnValue = (System.Delegate)ObjectHandleUtility.GetObjectFromHandle(d1) !=
                        (System.Delegate)ObjectHandleUtility.GetObjectFromHandle(d2);
                return __returnValue ? (byte)1 : (byte)0;
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(byte);
            }
        }

        /// <summary>
        /// Returns a handle to Environment.OSVersion, the OperatingSystem object that describes the
        /// host system.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Environment_Property_get_OSVersionType))]
        private static unsafe IntPtr System_Environment_Property_get_OSVersion(IntPtr* reinteropException)
        {
            try
            {
                var __returnValue = System.Environment.OSVersion;
                return ObjectHandleUtility.CreateHandle(__returnValue);
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(IntPtr);
            }
        }

        /// <summary>
        /// Builds a new System.Exception whose message is the string behind the message handle; a
        /// null object passes a null message to the constructor.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Exception_Construct_XwA9a8yCTL1RNh1m2OT3bAType))]
        private static unsafe IntPtr System_Exception_Construct_XwA9a8yCTL1RNh1m2OT3bA(IntPtr message, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(new System.Exception(
                        (string)ObjectHandleUtility.GetObjectFromHandle(message)
                    ));
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(IntPtr);
            }
        }

        /// <summary>
        /// Reads Message from any Exception, including the ones these callbacks catch and hand out
        /// through reinteropException.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Exception_Property_get_MessageType))]
        private static unsafe IntPtr System_Exception_Property_get_Message(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                var thizObj = (System.Exception)ObjectHandleUtility.GetObjectFromHandle(thiz);
                // When the exception was built with a null message, Exception.Message supplies a
                // default text instead of returning null.
                var __returnValue = thizObj.Message;
                return ObjectHandleUtility.CreateHandle(__returnValue);
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(IntPtr);
            }
        }

        /// <summary>
        /// Invokes a Func&lt;object, object&gt; with the object behind the arg handle and returns a
        /// handle to its result. For a delegate built by CreateDelegate below, this call goes back
        /// out to native code.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Funcu__stcAS3lXeZrStajZs7AA_CallInvoke_lYA9p9IAgcAW1UlWV_LvhAType))]
        private static unsafe IntPtr System_Funcu__stcAS3lXeZrStajZs7AA_CallInvoke_lYA9p9IAgcAW1UlWV_LvhA(IntPtr thiz, IntPtr arg, IntPtr* reinteropException)
        {
            try
            {
                var __thisObj = (System.Func<object, object>)ObjectHandleUtility.GetObjectFromHandle(thiz);
                // For a combined delegate, each function in the invocation list runs in order and
                // only the last return value is kept; an exception from any of them ends the call
                // and is reported through the pointer.
                var __returnValue = __thisObj(
                        ObjectHandleUtility.GetObjectFromHandle(arg)
                    );
                return ObjectHandleUtility.CreateHandle(__returnValue);
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(IntPtr);
            }
        }

        /// <summary>
        /// Equality for two Func&lt;object, object&gt; handles through MulticastDelegate's ==
        /// operator; the casts throw for objects that are not delegates.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Funcu__stcAS3lXeZrStajZs7AA_Callop_Equality__iYzpyUo7S__gDd8L5jFzrgType))]
        private static unsafe byte System_Funcu__stcAS3lXeZrStajZs7AA_Callop_Equality__iYzpyUo7S__gDd8L5jFzrg(IntPtr d1, IntPtr d2, IntPtr* reinteropException)
        {
            try
            {
                var __returnValue = (System.MulticastDelegate)ObjectHandleUtility.GetObjectFromHandle(d1) ==
                        (System.MulticastDelegate)ObjectHandleUtility.GetObjectFromHandle(d2);
                return __returnValue ? (byte)1 : (byte)0;
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(byte);
            }
        }

        /// <summary>
        /// Same comparison as above, but through Delegate's == operator.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Funcu__stcAS3lXeZrStajZs7AA_Callop_Equality_a0RmOPC1vpOfulhhfnafBAType))]
        private static unsafe byte System_Funcu__stcAS3lXeZrStajZs7AA_Callop_Equality_a0RmOPC1vpOfulhhfnafBA(IntPtr d1, IntPtr d2, IntPtr* reinteropException)
        {
            try
            {
                var __returnValue = (System.Delegate)ObjectHandleUtility.GetObjectFromHandle(d1) ==
                        (System.Delegate)ObjectHandleUtility.GetObjectFromHandle(d2);
                return __returnValue ? (byte)1 : (byte)0;
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(byte);
            }
        }

        /// <summary>
        /// Inequality through MulticastDelegate's != operator, which returns 1 when the two
        /// delegates differ.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Funcu__stcAS3lXeZrStajZs7AA_Callop_Inequality__iYzpyUo7S__gDd8L5jFzrgType))]
        private static unsafe byte System_Funcu__stcAS3lXeZrStajZs7AA_Callop_Inequality__iYzpyUo7S__gDd8L5jFzrg(IntPtr d1, IntPtr d2, IntPtr* reinteropException)
        {
            try
            {
                var __returnValue = (System.MulticastDelegate)ObjectHandleUtility.GetObjectFromHandle(d1) !=
                        (System.MulticastDelegate)ObjectHandleUtility.GetObjectFromHandle(d2);
                return __returnValue ? (byte)1 : (byte)0;
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(byte);
            }
        }

        /// <summary>
        /// Inequality through Delegate's != operator, which returns 1 or 0 like the equality
        /// callbacks.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Funcu__stcAS3lXeZrStajZs7AA_Callop_Inequality_a0RmOPC1vpOfulhhfnafBAType))]
        private static unsafe byte System_Funcu__stcAS3lXeZrStajZs7AA_Callop_Inequality_a0RmOPC1vpOfulhhfnafBA(IntPtr d1, IntPtr d2, IntPtr* reinteropException)
        {
            try
            {
                var __returnValue = (System.Delegate)ObjectHandleUtility.GetObjectFromHandle(d1) !=
                        (System.Delegate)ObjectHandleUtility.GetObjectFromHandle(d2);
                return __returnValue ? (byte)1 : (byte)0;
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(byte);
            }
        }

        /// <summary>
        /// Returns a handle to a new delegate whose invocation list is thiz's entries followed by
        /// rhs's; delegates are immutable, so neither input changes. This callback has no try/catch
        /// and no exception pointer.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Funcu__stcAS3lXeZrStajZs7AA_CombineDelegatesType))]
        private static IntPtr System_Funcu__stcAS3lXeZrStajZs7AA_CombineDelegates(IntPtr thiz, IntPtr rhs)
        {
            var thizObj = (System.Func<object, object>)ObjectHandleUtility.GetObjectFromHandle(thiz);
            var rhsObj = (System.Func<object, object>)ObjectHandleUtility.GetObjectFromHandle(rhs);
            // Delegate.Combine returns the other argument when one side is null, so combining f
            // with a null object gives back f itself. The result is then cast back to Func<object,
            // object>.
            return ObjectHandleUtility.CreateHandle((System.Func<object, object>)System.Delegate.Combine(thizObj, rhsObj));
        }

        /// <summary>
        /// Wraps a native callback pointer in a managed Func&lt;object, object&gt;, so a native
        /// function can be stored, combined and invoked like any other delegate.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Funcu__stcAS3lXeZrStajZs7AA_CreateDelegateType))]
        private static IntPtr System_Funcu__stcAS3lXeZrStajZs7AA_CreateDelegate(IntPtr callbackFunction)
        {
            // The wrapper object becomes the delegate's Target and its Invoke method becomes the
            // delegate's method; DisposeDelegate relies on this to find the wrapper again.
            return ObjectHandleUtility.CreateHandle(new System.Func<object, object>(new Funcu__stcAS3lXeZrStajZs7AANativeFunction(callbackFunction).Invoke));
        }

        /// <summary>
        /// Disposes the native wrapper behind a delegate made by CreateDelegate; it does nothing to
        /// the thiz handle itself.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Funcu__stcAS3lXeZrStajZs7AA_DisposeDelegateType))]
        private static void System_Funcu__stcAS3lXeZrStajZs7AA_DisposeDelegate(IntPtr thiz)
        {
            var func = (System.Func<object, object>)ObjectHandleUtility.GetObjectFromHandle(thiz);
            // Delegate.Target is the object the method runs on, and for a multicast delegate it is
            // the target of the last entry in the invocation list.
            var nativeFunction = func.Target as Funcu__stcAS3lXeZrStajZs7AANativeFunction;
            // A delegate whose target is not the wrapper type, for example one bound to an
            // ordinary managed method, gives null from the as-cast, and nothing is disposed.
            if (nativeFunction != null)
            {
                nativeFunction.Dispose();
            }
        }

        /// <summary>
        /// Returns a handle to thiz with the last occurrence of rhs's invocation list taken out;
        /// this callback also has no try/catch.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_Funcu__stcAS3lXeZrStajZs7AA_RemoveDelegateType))]
        private static IntPtr System_Funcu__stcAS3lXeZrStajZs7AA_RemoveDelegate(IntPtr thiz, IntPtr rhs)
        {
            var thizObj = (System.Func<object, object>)ObjectHandleUtility.GetObjectFromHandle(thiz);
            var rhsObj = (System.Func<object, object>)ObjectHandleUtility.GetObjectFromHandle(rhs);
            // For example, removing g from f+g gives f, removing an absent h gives thiz's delegate
            // unchanged, and removing f from f gives null, which is what CreateHandle then
            // receives.
            return ObjectHandleUtility.CreateHandle((System.Func<object, object>)System.Delegate.Remove(thizObj, rhsObj));
        }

        /// <summary>
        /// Equality for two MulticastDelegate handles through MulticastDelegate's == operator,
        /// returned as 1 or 0.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_MulticastDelegate_Callop_Equality__iYzpyUo7S__gDd8L5jFzrgType))]
        private static unsafe byte System_MulticastDelegate_Callop_Equality__iYzpyUo7S__gDd8L5jFzrg(IntPtr d1, IntPtr d2, IntPtr* reinteropException)
        {
            try
            {
                var __returnValue = (System.MulticastDelegate)ObjectHandleUtility.GetObjectFromHandle(d1) ==
                        (System.MulticastDelegate)ObjectHandleUtility.GetObjectFromHandle(d2);
                return __returnValue ? (byte)1 : (byte)0;
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(byte);
            }
        }

        /// <summary>
        /// Same test as above, but through Delegate's == operator.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_MulticastDelegate_Callop_Equality_a0RmOPC1vpOfulhhfnafBAType))]
        private static unsafe byte System_MulticastDelegate_Callop_Equality_a0RmOPC1vpOfulhhfnafBA(IntPtr d1, IntPtr d2, IntPtr* reinteropException)
        {
            try
            {
                var __returnValue = (System.Delegate)ObjectHandleUtility.GetObjectFromHandle(d1) ==
                        (System.Delegate)ObjectHandleUtility.GetObjectFromHandle(d2);
                return __returnValue ? (byte)1 : (byte)0;
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(byte);
            }
        }

        /// <summary>
        /// Inequality through MulticastDelegate's != operator, which returns 1 when the delegates
        /// differ and 0 when they are equal.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(System_MulticastDelegate_Callop_Inequality__iYzpyUo7S__gDd8L5jFzrgType))]
        private static unsafe byte System_MulticastDelegate_Callop_Inequality__iYzpyUo7S__gDd8L5jFzrg(IntPtr d1, IntPtr d2, IntPtr* reinteropException)
        {
            try
            {
                var __returnValue = (System.MulticastDelegate)ObjectHandleUtility.GetObjectFromHandle(d1) !=
                        (System.MulticastDelegate)ObjectHandleUtility.GetObjectFromHandle(d2);
                return __returnValue ? (byte)1 : (byte)0;
            }
            catch(Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default(byte);
            }
        }
    }

#pragma warning restore 1591, 8019
}
