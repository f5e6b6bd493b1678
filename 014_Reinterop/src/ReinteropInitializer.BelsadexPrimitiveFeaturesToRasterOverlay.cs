/*
 * Lets native code create managed objects, read and write their properties and call their methods.
 * It does this through static callbacks that take opaque object handles instead of references.
 * Each callback turns thiz back into an object with ObjectHandleUtility.GetObjectFromHandle, casts
 * it to the expected type and touches one member. Reference results, strings included, go back as
 * new handles from CreateHandle. Enums and 64-bit integers go back by value, booleans as bytes and
 * BelsadexMetadataValueType through a caller-supplied pointer. The constructor callbacks produce
 * the handles that later calls pass as thiz. Every callback but one catches exceptions and stores
 * a handle to the exception in the caller's slot.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using AOT;
using System.Diagnostics.CodeAnalysis;


namespace Reinterop
{
    #pragma warning disable CS1591

    internal unsafe partial class ReinteropInitializer
    {

        /// <summary>
        /// Native code calls this static method through a function pointer of the delegate type
        /// named in the attribute. The attribute marks it as a reverse-call target for AOT builds.
        /// The cast to BelsadexPrimitiveFeatures checks the object's real type first. The widening
        /// cast to UnityEngine.Object then reaches the inherited hideFlags, which is returned by
        /// value as the enum.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPrimitiveFeatures_Property_get_hideFlagsType))]
        private static UnityEngine.HideFlags BelsadexForUnity_BelsadexPrimitiveFeatures_Property_get_hideFlags(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            // Everything that can throw sits inside this try, including the handle lookup and the
            // casts. A thiz that resolves to some other type raises InvalidCastException here, and
            // the catch below reports it instead of letting it unwind into the native caller.
            try
            {
                #pragma warning disable CS0618
                // The CS0618 suppression around this access only silences obsolete-member
                // warnings; it does not change what is read.
                return ((UnityEngine.Object)(BelsadexForUnity.BelsadexPrimitiveFeatures)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
                #pragma warning restore CS0618
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // On failure the exception becomes a new handle in the caller's slot and the
                // enum's zero value is returned, so the result alone cannot show an error. On
                // success the slot is never written, so it keeps whatever value the caller stored
                // there before the call.
                return default;
            }
        }

        /// <summary>
        /// Strings cross the boundary as handles, not character data. The name is wrapped by
        /// CreateHandle, so each call yields a fresh handle to the managed string.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPrimitiveFeatures_Property_get_nameType))]
        private static System.IntPtr BelsadexForUnity_BelsadexPrimitiveFeatures_Property_get_name(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                #pragma warning disable CS0618
                // Two casts in a row: the first enforces that thiz is a BelsadexPrimitiveFeatures,
                // the second views it as UnityEngine.Object, where name is declared.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Object)(BelsadexForUnity.BelsadexPrimitiveFeatures)ObjectHandleUtility.GetObjectFromHandle(thiz)).name);
                #pragma warning restore CS0618
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // A failed read returns IntPtr.Zero, which the caller can only tell apart from a
                // real result by checking the exception slot.
                return default;
            }
        }

        /// <summary>
        /// Same shape as the name getter, but the widening cast is to UnityEngine.Component, which
        /// declares transform. The Transform object is returned wrapped in a new handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPrimitiveFeatures_Property_get_transformType))]
        private static System.IntPtr BelsadexForUnity_BelsadexPrimitiveFeatures_Property_get_transform(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)(BelsadexForUnity.BelsadexPrimitiveFeatures)ObjectHandleUtility.GetObjectFromHandle(thiz)).transform);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default;
            }
        }
        
        /// <summary>
        /// Booleans arrive as a byte and any nonzero value means true: 1 and 255 both enable the
        /// behaviour, and only 0 disables it. The widening cast is to UnityEngine.Behaviour, which
        /// owns enabled.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPrimitiveFeatures_Property_set_enabledType))]
        private static void BelsadexForUnity_BelsadexPrimitiveFeatures_Property_set_enabled(System.IntPtr thiz, byte value, System.IntPtr* reinteropException)
        {
            try
            {
                
                
                ((UnityEngine.Behaviour)(BelsadexForUnity.BelsadexPrimitiveFeatures)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled = value != 0;
                
                
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // Setters return nothing, so the exception slot is the only signal that the
                // assignment did not take place.
                return;
            }
        }

        /// <summary>
        /// The receiver thiz is resolved and cast first, then value must resolve to a
        /// BelsadexFeatureIdSet array. If either cast throws, the assignment never runs and
        /// featureIdSets keeps its previous contents.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPrimitiveFeatures_Property_set_featureIdSetsType))]
        private static void BelsadexForUnity_BelsadexPrimitiveFeatures_Property_set_featureIdSets(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            try
            {
                
                
                ((BelsadexForUnity.BelsadexPrimitiveFeatures)ObjectHandleUtility.GetObjectFromHandle(thiz)).featureIdSets = (BelsadexForUnity.BelsadexFeatureIdSet[])ObjectHandleUtility.GetObjectFromHandle(value);
                
                
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return;
            }
        }
        
        /// <summary>
        /// The HideFlags enum arrives by value rather than as a handle. It is assigned through the
        /// UnityEngine.Object view of the component.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPrimitiveFeatures_Property_set_hideFlagsType))]
        private static void BelsadexForUnity_BelsadexPrimitiveFeatures_Property_set_hideFlags(System.IntPtr thiz, UnityEngine.HideFlags value, System.IntPtr* reinteropException)
        {
            try
            {
                
                
                #pragma warning disable CS0618
                ((UnityEngine.Object)(BelsadexForUnity.BelsadexPrimitiveFeatures)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;
                #pragma warning restore CS0618
                
                
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return;
            }
        }
        
        /// <summary>
        /// value is a second handle that must resolve to a string. If it resolves to another type
        /// the cast throws and the name stays as it was.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPrimitiveFeatures_Property_set_nameType))]
        private static void BelsadexForUnity_BelsadexPrimitiveFeatures_Property_set_name(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            try
            {
                
                
                #pragma warning disable CS0618
                ((UnityEngine.Object)(BelsadexForUnity.BelsadexPrimitiveFeatures)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (string)ObjectHandleUtility.GetObjectFromHandle(value);
                #pragma warning restore CS0618
                
                
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return;
            }
        }

        /// <summary>
        /// Creates a BelsadexPropertyArray with its parameterless constructor and returns a handle
        /// to it. That handle is what the BelsadexPropertyArray accessors below expect as thiz.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyArray_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static System.IntPtr BelsadexForUnity_BelsadexPropertyArray_Construct_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(new BelsadexForUnity.BelsadexPropertyArray());
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // If construction throws, the caller gets IntPtr.Zero plus the exception handle,
                // so no partially built object is handed out.
                return default;
            }
        }

        /// <summary>
        /// Unlike most getters here, this one returns nothing. The BelsadexMetadataValueType result
        /// is written into memory at pReturnValue, which the caller supplies.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyArray_Property_get_elementValueTypeType))]
        private static void BelsadexForUnity_BelsadexPropertyArray_Property_get_elementValueType(System.IntPtr thiz, BelsadexForUnity.BelsadexMetadataValueType* pReturnValue, System.IntPtr* reinteropException)
        {
            try
            {
                // The value is read into a local first, so *pReturnValue is written only after the
                // lookup, cast and read all succeed. If any of them throws, the memory at
                // pReturnValue is left exactly as the caller had it.
                var temp = ((BelsadexForUnity.BelsadexPropertyArray)ObjectHandleUtility.GetObjectFromHandle(thiz)).elementValueType;;
                *pReturnValue = temp;
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }
        
        /// <summary>
        /// Returns a new handle to the object currently stored in values, the BelsadexMetadataValue
        /// array that set_values assigns.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyArray_Property_get_valuesType))]
        private static System.IntPtr BelsadexForUnity_BelsadexPropertyArray_Property_get_values(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexPropertyArray)ObjectHandleUtility.GetObjectFromHandle(thiz)).values);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default;
            }
        }
        
        /// <summary>
        /// The input arrives by pointer as well. *value copies the pointed-to
        /// BelsadexMetadataValueType out of native memory before it is assigned to
        /// elementValueType.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyArray_Property_set_elementValueTypeType))]
        private static void BelsadexForUnity_BelsadexPropertyArray_Property_set_elementValueType(System.IntPtr thiz, BelsadexForUnity.BelsadexMetadataValueType* value, System.IntPtr* reinteropException)
        {
            try
            {
                
                
                ((BelsadexForUnity.BelsadexPropertyArray)ObjectHandleUtility.GetObjectFromHandle(thiz)).elementValueType = *value;
                
                
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return;
            }
        }

        /// <summary>
        /// value must resolve to a BelsadexMetadataValue array, and the receiver is cast before
        /// value is resolved. A failure in either cast throws before elementValue data is replaced.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyArray_Property_set_valuesType))]
        private static void BelsadexForUnity_BelsadexPropertyArray_Property_set_values(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            try
            {
                
                
                ((BelsadexForUnity.BelsadexPropertyArray)ObjectHandleUtility.GetObjectFromHandle(thiz)).values = (BelsadexForUnity.BelsadexMetadataValue[])ObjectHandleUtility.GetObjectFromHandle(value);
                
                
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return;
            }
        }

        /// <summary>
        /// Invokes DisposeProperties on the BelsadexPropertyTable behind thiz. There is no result,
        /// so success shows only as the exception slot keeping the value the caller left in it.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTable_CallDisposeProperties_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static void BelsadexForUnity_BelsadexPropertyTable_CallDisposeProperties_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                
                ((BelsadexForUnity.BelsadexPropertyTable)ObjectHandleUtility.GetObjectFromHandle(thiz)).DisposeProperties();
                
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return;
            }
        }

        /// <summary>
        /// Same pattern as the BelsadexPropertyArray constructor: a new BelsadexPropertyTable is
        /// built and returned as a handle, ready to be passed as thiz to the table accessors.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTable_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static System.IntPtr BelsadexForUnity_BelsadexPropertyTable_Construct_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(new BelsadexForUnity.BelsadexPropertyTable());
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default;
            }
        }

        /// <summary>
        /// count crosses as a 64-bit long by value. A failed read returns 0, which looks like an
        /// empty table unless the exception slot is checked.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTable_Property_get_countType))]
        private static long BelsadexForUnity_BelsadexPropertyTable_Property_get_count(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexPropertyTable)ObjectHandleUtility.GetObjectFromHandle(thiz)).count;
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default;
            }
        }
        
        /// <summary>
        /// The table's name string comes back wrapped in a new handle, and IntPtr.Zero is returned
        /// on failure.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTable_Property_get_nameType))]
        private static System.IntPtr BelsadexForUnity_BelsadexPropertyTable_Property_get_name(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexPropertyTable)ObjectHandleUtility.GetObjectFromHandle(thiz)).name);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default;
            }
        }
        
        /// <summary>
        /// Returns a handle to the object stored in properties, the string-keyed dictionary of
        /// BelsadexPropertyTableProperty values that set_properties assigns.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTable_Property_get_propertiesType))]
        private static System.IntPtr BelsadexForUnity_BelsadexPropertyTable_Property_get_properties(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexPropertyTable)ObjectHandleUtility.GetObjectFromHandle(thiz)).properties);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default;
            }
        }
        
        /// <summary>
        /// BelsadexPropertyTableStatus is returned by value. On failure the result is the enum's
        /// zero value, whichever member that is, so only the exception slot tells an error from
        /// that status.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTable_Property_get_statusType))]
        private static BelsadexForUnity.BelsadexPropertyTableStatus BelsadexForUnity_BelsadexPropertyTable_Property_get_status(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexPropertyTable)ObjectHandleUtility.GetObjectFromHandle(thiz)).status;
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default;
            }
        }
        
        /// <summary>
        /// The long is assigned as given with no range check here; any bounds rule lives in the
        /// count property itself.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTable_Property_set_countType))]
        private static void BelsadexForUnity_BelsadexPropertyTable_Property_set_count(System.IntPtr thiz, long value, System.IntPtr* reinteropException)
        {
            try
            {
                
                ((BelsadexForUnity.BelsadexPropertyTable)ObjectHandleUtility.GetObjectFromHandle(thiz)).count = value;
                
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return;
            }
        }

        /// <summary>
        /// value must resolve to a string, and the table is resolved before the name handle. A
        /// wrong type on either side throws and leaves the name unchanged.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTable_Property_set_nameType))]
        private static void BelsadexForUnity_BelsadexPropertyTable_Property_set_name(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            try
            {
                
                
                ((BelsadexForUnity.BelsadexPropertyTable)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (string)ObjectHandleUtility.GetObjectFromHandle(value);
                
                
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return;
            }
        }

        /// <summary>
        /// The handle must point to exactly Dictionary&lt;string, BelsadexPropertyTableProperty&gt;;
        /// another generic instantiation fails the cast.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTable_Property_set_propertiesType))]
        private static void BelsadexForUnity_BelsadexPropertyTable_Property_set_properties(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            // thiz is cast to BelsadexPropertyTable before value is looked up. A wrong receiver
            // therefore fails without value's object ever being read.
            try
            {
                
                
                ((BelsadexForUnity.BelsadexPropertyTable)ObjectHandleUtility.GetObjectFromHandle(thiz)).properties = (System.Collections.Generic.Dictionary<string, BelsadexForUnity.BelsadexPropertyTableProperty>)ObjectHandleUtility.GetObjectFromHandle(value);
                
                
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return;
            }
        }
        
        /// <summary>
        /// The status enum is passed by value and assigned directly, with no conversion or
        /// validation in this callback.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTable_Property_set_statusType))]
        private static void BelsadexForUnity_BelsadexPropertyTable_Property_set_status(System.IntPtr thiz, BelsadexForUnity.BelsadexPropertyTableStatus value, System.IntPtr* reinteropException)
        {
            try
            {
                
                ((BelsadexForUnity.BelsadexPropertyTable)ObjectHandleUtility.GetObjectFromHandle(thiz)).status = value;
                
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return;
            }
        }

        /// <summary>
        /// Creates a BelsadexPropertyTableProperty and returns a handle to it. Every accessor that
        /// follows casts thiz to this type, so that handle is the one they need.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTableProperty_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static System.IntPtr BelsadexForUnity_BelsadexPropertyTableProperty_Construct_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(new BelsadexForUnity.BelsadexPropertyTableProperty());
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default;
            }
        }

        /// <summary>
        /// arraySize is returned as a 64-bit long by value, and 0 doubles as the failure result.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_arraySizeType))]
        private static long BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_arraySize(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexPropertyTableProperty)ObjectHandleUtility.GetObjectFromHandle(thiz)).arraySize;
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default;
            }
        }
        
        /// <summary>
        /// The defaultValue, max, min, noData, offset and scale getters share this shape: the
        /// BelsadexMetadataValue object is wrapped in a new handle on every call, and IntPtr.Zero
        /// is returned on failure.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_defaultValueType))]
        private static System.IntPtr BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_defaultValue(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexPropertyTableProperty)ObjectHandleUtility.GetObjectFromHandle(thiz)).defaultValue);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default;
            }
        }
        
        /// <summary>
        /// The bool is encoded as 1 for true and 0 for false. A failed read also returns 0, so
        /// false and an error can be told apart only through the exception slot.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_isNormalizedType))]
        private static byte BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_isNormalized(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexPropertyTableProperty)ObjectHandleUtility.GetObjectFromHandle(thiz)).isNormalized ? (byte)1 : (byte)0;
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default;
            }
        }
        
        /// <summary>
        /// Returns max as a new handle, following the same rule as defaultValue.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_maxType))]
        private static System.IntPtr BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_max(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexPropertyTableProperty)ObjectHandleUtility.GetObjectFromHandle(thiz)).max);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default;
            }
        }
        
        /// <summary>
        /// Returns min as a new handle, following the same rule as defaultValue.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_minType))]
        private static System.IntPtr BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_min(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexPropertyTableProperty)ObjectHandleUtility.GetObjectFromHandle(thiz)).min);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default;
            }
        }
        
        /// <summary>
        /// This is the only callback here with no exception slot and no try block. Instead of a
        /// managed handle, it returns the raw native pointer held inside the NativeImplementation
        /// SafeHandle.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_NativeImplementationType))]
        private static System.IntPtr BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_NativeImplementation(System.IntPtr thiz)
        {
            // The handle is resolved and cast once. A null result short-circuits to IntPtr.Zero
            // before NativeImplementation is touched.
            var result = ((BelsadexForUnity.BelsadexPropertyTableProperty)ObjectHandleUtility.GetObjectFromHandle(thiz));
            if (result == null)
            {
                return System.IntPtr.Zero;
            }

            // DangerousGetHandle returns the wrapped pointer without adding a reference on the
            // SafeHandle. The returned value is meaningful only while that SafeHandle stays alive
            // and unreleased.
            return ((System.Runtime.InteropServices.SafeHandle)result.NativeImplementation).DangerousGetHandle();
        }
        
        /// <summary>
        /// Returns noData as a new handle, following the same rule as defaultValue.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_noDataType))]
        private static System.IntPtr BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_noData(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexPropertyTableProperty)ObjectHandleUtility.GetObjectFromHandle(thiz)).noData);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default;
            }
        }
        
        /// <summary>
        /// Returns offset as a new handle, following the same rule as defaultValue.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_offsetType))]
        private static System.IntPtr BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_offset(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexPropertyTableProperty)ObjectHandleUtility.GetObjectFromHandle(thiz)).offset);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default;
            }
        }
        
        /// <summary>
        /// Returns scale as a new handle, following the same rule as defaultValue.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_scaleType))]
        private static System.IntPtr BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_scale(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexPropertyTableProperty)ObjectHandleUtility.GetObjectFromHandle(thiz)).scale);
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default;
            }
        }
        
        /// <summary>
        /// size is returned as a 64-bit long by value, with 0 returned when the read fails.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_sizeType))]
        private static long BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_size(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexPropertyTableProperty)ObjectHandleUtility.GetObjectFromHandle(thiz)).size;
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default;
            }
        }
        
        /// <summary>
        /// The status enum is returned by value, and its zero value is returned if the lookup or
        /// cast throws.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_statusType))]
        private static BelsadexForUnity.BelsadexPropertyTablePropertyStatus BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_status(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexPropertyTableProperty)ObjectHandleUtility.GetObjectFromHandle(thiz)).status;
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return default;
            }
        }
        
        /// <summary>
        /// Like elementValueType on BelsadexPropertyArray, the BelsadexMetadataValueType result
        /// goes out through pReturnValue instead of the return value.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_valueTypeType))]
        private static void BelsadexForUnity_BelsadexPropertyTableProperty_Property_get_valueType(System.IntPtr thiz, BelsadexForUnity.BelsadexMetadataValueType* pReturnValue, System.IntPtr* reinteropException)
        {
            try
            {
                // The read goes into a local first, so pReturnValue is written only after it
                // succeeds and stays untouched on failure.
                var temp = ((BelsadexForUnity.BelsadexPropertyTableProperty)ObjectHandleUtility.GetObjectFromHandle(thiz)).valueType;;
                *pReturnValue = temp;
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }
        
        /// <summary>
        /// arraySize takes the long exactly as passed. No check in this callback rejects negative
        /// or oversized values.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_arraySizeType))]
        private static void BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_arraySize(System.IntPtr thiz, long value, System.IntPtr* reinteropException)
        {
            try
            {
                
                ((BelsadexForUnity.BelsadexPropertyTableProperty)ObjectHandleUtility.GetObjectFromHandle(thiz)).arraySize = value;
                
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return;
            }
        }

        /// <summary>
        /// defaultValue, max, min, noData, offset and scale all take a BelsadexMetadataValue handle
        /// and accept a zero handle as null.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_defaultValueType))]
        private static void BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_defaultValue(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            // The receiver is resolved and cast first. value must then resolve to a
            // BelsadexMetadataValue, and any other type throws before the assignment.
            try
            {
                
                
                ((BelsadexForUnity.BelsadexPropertyTableProperty)ObjectHandleUtility.GetObjectFromHandle(thiz)).defaultValue = (BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(value);
                
                
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return;
            }
        }

        /// <summary>
        /// Any nonzero byte sets isNormalized to true: 1 and 2 both give true, and only 0 gives
        /// false.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_isNormalizedType))]
        private static void BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_isNormalized(System.IntPtr thiz, byte value, System.IntPtr* reinteropException)
        {
            try
            {
                
                
                ((BelsadexForUnity.BelsadexPropertyTableProperty)ObjectHandleUtility.GetObjectFromHandle(thiz)).isNormalized = value != 0;
                
                
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return;
            }
        }
        
        /// <summary>
        /// Assigns max from the BelsadexMetadataValue behind value. A cast failure leaves the
        /// previous max in place.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_maxType))]
        private static void BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_max(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            try
            {
                
                
                ((BelsadexForUnity.BelsadexPropertyTableProperty)ObjectHandleUtility.GetObjectFromHandle(thiz)).max = (BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(value);
                
                
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return;
            }
        }

        /// <summary>
        /// Assigns min the same way as max. A failed cast leaves min unchanged.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_minType))]
        private static void BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_min(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            try
            {
                
                
                ((BelsadexForUnity.BelsadexPropertyTableProperty)ObjectHandleUtility.GetObjectFromHandle(thiz)).min = (BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(value);
                
                
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return;
            }
        }

        /// <summary>
        /// Assigns noData from the BelsadexMetadataValue handle, with the same cast rule as max.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_noDataType))]
        private static void BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_noData(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            try
            {
                
                
                ((BelsadexForUnity.BelsadexPropertyTableProperty)ObjectHandleUtility.GetObjectFromHandle(thiz)).noData = (BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(value);
                
                
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return;
            }
        }

        /// <summary>
        /// Assigns offset from the BelsadexMetadataValue handle, with the same cast rule as max.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_offsetType))]
        private static void BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_offset(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            try
            {
                
                
                ((BelsadexForUnity.BelsadexPropertyTableProperty)ObjectHandleUtility.GetObjectFromHandle(thiz)).offset = (BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(value);
                
                
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return;
            }
        }

        /// <summary>
        /// Assigns scale from the BelsadexMetadataValue handle, with the same cast rule as max.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_scaleType))]
        private static void BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_scale(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            try
            {
                
                
                ((BelsadexForUnity.BelsadexPropertyTableProperty)ObjectHandleUtility.GetObjectFromHandle(thiz)).scale = (BelsadexForUnity.BelsadexMetadataValue)ObjectHandleUtility.GetObjectFromHandle(value);
                
                
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return;
            }
        }
        
        /// <summary>
        /// size takes the long as passed, and failure is reported only through the exception slot.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_sizeType))]
        private static void BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_size(System.IntPtr thiz, long value, System.IntPtr* reinteropException)
        {
            try
            {
                
                ((BelsadexForUnity.BelsadexPropertyTableProperty)ObjectHandleUtility.GetObjectFromHandle(thiz)).size = value;
                
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return;
            }
        }
        
        /// <summary>
        /// Assigns the BelsadexPropertyTablePropertyStatus enum by value, with no validation in
        /// this callback.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_statusType))]
        private static void BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_status(System.IntPtr thiz, BelsadexForUnity.BelsadexPropertyTablePropertyStatus value, System.IntPtr* reinteropException)
        {
            try
            {
                
                ((BelsadexForUnity.BelsadexPropertyTableProperty)ObjectHandleUtility.GetObjectFromHandle(thiz)).status = value;
                
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return;
            }
        }

        /// <summary>
        /// The new BelsadexMetadataValueType is read through the pointer with *value and copied
        /// into valueType.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_valueTypeType))]
        private static void BelsadexForUnity_BelsadexPropertyTableProperty_Property_set_valueType(System.IntPtr thiz, BelsadexForUnity.BelsadexMetadataValueType* value, System.IntPtr* reinteropException)
        {
            try
            {
                
                
                ((BelsadexForUnity.BelsadexPropertyTableProperty)ObjectHandleUtility.GetObjectFromHandle(thiz)).valueType = *value;
                
                
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return;
            }
        }

        /// <summary>
        /// Calls AddToTileset on the BelsadexRasterOverlay behind thiz. As with the other void
        /// callbacks, only the exception slot reports failure.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static void BelsadexForUnity_BelsadexRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                
                ((BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).AddToTileset();
                
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return;
            }
        }

        /// <summary>
        /// This callback invokes a static method, so there is no thiz. The details handle is
        /// resolved, cast to BelsadexRasterOverlayLoadFailureDetails and passed to
        /// BroadcastBelsadexRasterOverlayLoadFailure.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_CallBroadcastBelsadexRasterOverlayLoadFailure_wzyCuVNVqUYPXthsoxKvywType))]
        private static void BelsadexForUnity_BelsadexRasterOverlay_CallBroadcastBelsadexRasterOverlayLoadFailure_wzyCuVNVqUYPXthsoxKvyw(System.IntPtr details, System.IntPtr* reinteropException)
        {
            try
            {
                // The broadcast itself runs inside the try, so an exception thrown by the
                // broadcast, as well as one from the cast, is reported through the slot.
                BelsadexForUnity.BelsadexRasterOverlay.BroadcastBelsadexRasterOverlayLoadFailure((BelsadexForUnity.BelsadexRasterOverlayLoadFailureDetails)ObjectHandleUtility.GetObjectFromHandle(details));
            }
            catch (System.Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return;
            }
        }
    }

    #pragma warning restore CS1591

}
