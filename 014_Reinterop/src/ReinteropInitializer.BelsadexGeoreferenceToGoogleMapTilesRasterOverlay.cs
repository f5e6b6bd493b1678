/*
 * Gives native code access to members of Unity components by way of static callbacks marked for
 * AOT so that native code can call into managed code. Every callback receives object handles as
 * IntPtr, turns them back into managed objects with ObjectHandleUtility.GetObjectFromHandle, casts
 * them to the expected type, and then reads, writes or invokes one member. Results reach native
 * code in one of three ways: by value for primitives and enums, as a byte 0 or 1 for bool, through
 * a caller-supplied pointer for structs, or as a fresh handle from
 * ObjectHandleUtility.CreateHandle for reference types. No exception is allowed to escape to
 * native code. Each one is caught, turned into a handle, and written through the
 * reinteropException pointer, and the callback then returns default.
 */
using System;
using AOT;

namespace Reinterop
{
	internal partial class ReinteropInitializer
	{
		/// <summary>
		/// Writes a double into the georeference's scale property, so any logic in that setter runs
		/// inside the try. The argument to MonoPInvokeCallback names the delegate type that
		/// describes this native-callable signature, and it must match the parameter list exactly.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGeoreference_Property_set_scaleType))]
		private static unsafe void BelsadexForUnity_BelsadexGeoreference_Property_set_scale(IntPtr thiz, double value, IntPtr* reinteropException)
		{
			// The try/catch keeps managed exceptions from unwinding through native frames.
			// reinteropException is written only on the failure path, so a successful call leaves
			// whatever the caller put there untouched.
			try
			{
				((global::BelsadexForUnity.BelsadexGeoreference)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).scale = value;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// Casts the globe anchor to UnityEngine.Component and calls the generic GetComponent for
		/// the primitive-features type on the same GameObject. Whatever that returns is wrapped in
		/// a new handle that native code then holds.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
		private static unsafe IntPtr BelsadexForUnity_BelsadexGlobeAnchor_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(IntPtr thiz, IntPtr* reinteropException)
		{
			try
			{
				// A bad cast throws InvalidCastException, and a handle that resolves to null makes
				// the member access throw NullReferenceException. The catch below reports both the
				// same way.
				return global::Reinterop.ObjectHandleUtility.CreateHandle(((global::UnityEngine.Component)(global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).GetComponent<global::BelsadexForUnity.BelsadexPrimitiveFeatures>());
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
				// On failure the return value is IntPtr.Zero. The zero alone does not tell native
				// code whether the call failed; only the exception slot does.
				return default;
			}
		}
		/// <summary>
		/// Returns Unity's instance ID, read through the UnityEngine.Object base class, as a plain
		/// 32-bit integer.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
		private static unsafe global::System.Int32 BelsadexForUnity_BelsadexGlobeAnchor_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
		{
			try
			{
				return ((global::UnityEngine.Object)(global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
				// Returns 0 on failure, so native code has to check the exception slot before
				// trusting an ID of 0.
				return default;
			}
		}
		/// <summary>
		/// Both operands are cast only to UnityEngine.Object, so Unity's overloaded == is used
		/// rather than reference equality, and handles to any Unity objects can be compared, not
		/// just globe anchors. The bool is narrowed to a byte: equal gives 1, unequal gives 0.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
		private static unsafe global::System.Byte BelsadexForUnity_BelsadexGlobeAnchor_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException)
		{
			try
			{
				// Under Unity's == operator a destroyed object compares equal to null. Passing a
				// handle to a destroyed object together with a null handle therefore yields 1.
				return ((global::UnityEngine.Object)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(x) == (global::UnityEngine.Object)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
				// Returns 0 on failure, which looks the same as "not equal"; the exception slot
				// tells the two apart.
				return default;
			}
		}
		/// <summary>
		/// Mirror of the equality callback using Unity's overloaded != operator. It returns 1 when
		/// the objects differ and 0 when they are the same object, or when both are null or
		/// destroyed.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
		private static unsafe global::System.Byte BelsadexForUnity_BelsadexGlobeAnchor_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException)
		{
			try
			{
				// Only operator != is evaluated here. The equality callback is not reused, so the
				// two callbacks stay consistent only as long as Unity's operators do.
				return ((global::UnityEngine.Object)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(x) != (global::UnityEngine.Object)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
				// Returns 0 on failure, which looks the same as "equal"; check the exception slot.
				return default;
			}
		}
		/// <summary>
		/// Starts a coroutine on the globe anchor. The routine handle must resolve to a
		/// System.Collections.IEnumerator, and the resulting Coroutine object is handed back as a
		/// new handle.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType))]
		private static unsafe IntPtr BelsadexForUnity_BelsadexGlobeAnchor_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTw(IntPtr thiz, IntPtr routine, IntPtr* reinteropException)
		{
			try
			{
				// The routine is cast straight to IEnumerator. A handle to any other type fails
				// with InvalidCastException, which is then reported through the exception slot.
				return global::Reinterop.ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).StartCoroutine((global::System.Collections.IEnumerator)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(routine)));
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
				return default;
			}
		}
		/// <summary>
		/// Invokes the anchor's UpdateGeoreferenceIfNecessary with no arguments and no result; any
		/// exception thrown inside it is reported through the slot.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_CallUpdateGeoreferenceIfNecessary_1B2M2Y8AsgTpgAmY7PhCfgType))]
		private static unsafe void BelsadexForUnity_BelsadexGlobeAnchor_CallUpdateGeoreferenceIfNecessary_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).UpdateGeoreferenceIfNecessary();
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// Reads the _georeference field directly, bypassing any property logic, and returns the
		/// referenced georeference component as a new handle.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Field_get__georeferenceType))]
		private static unsafe IntPtr BelsadexForUnity_BelsadexGlobeAnchor_Field_get__georeference(IntPtr thiz, IntPtr* reinteropException)
		{
			try
			{
				// A new handle is created on every call, so two calls for the same field are not
				// guaranteed to return the same IntPtr value.
				return global::Reinterop.ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))._georeference);
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
				return default;
			}
		}
		/// <summary>
		/// Marshals a Nullable&lt;double3&gt; field. The byte result says whether a value exists,
		/// and the value itself is written through pReturnValue only when it does. For example,
		/// with the field set to (1, 2, 3), *pReturnValue becomes (1, 2, 3) and 1 is returned.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Field_get__lastEllipsoidRadiiType))]
		private static unsafe global::System.Byte BelsadexForUnity_BelsadexGlobeAnchor_Field_get__lastEllipsoidRadii(IntPtr thiz, global::Unity.Mathematics.double3* pReturnValue, IntPtr* reinteropException)
		{
			try
			{
				// The field value is copied into a local once, so the null test and the write both
				// use the same snapshot of the nullable.
				var returnValue = ((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))._lastEllipsoidRadii;
				// Comparing a Nullable to null checks HasValue. When it is empty, 0 is returned
				// and *pReturnValue is not written at all, so native code must not read that
				// memory in that case.
				if (returnValue == null)
				{
					return 0;
				}
				*pReturnValue = returnValue.GetValueOrDefault();
				// A return of 1 means pReturnValue now holds the radii.
				return 1;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
				// Failure also returns 0, the same as an empty field, so only the exception slot
				// separates "no radii" from an error.
				return default;
			}
		}
		/// <summary>
		/// Copies the Vector3 field into caller-owned memory. pReturnValue is dereferenced without
		/// a check, so it must point to writable space large enough for a Vector3.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Field_get__lastLocalPositionType))]
		private static unsafe void BelsadexForUnity_BelsadexGlobeAnchor_Field_get__lastLocalPosition(IntPtr thiz, global::UnityEngine.Vector3* pReturnValue, IntPtr* reinteropException)
		{
			try
			{
				var returnValue = ((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))._lastLocalPosition;
				*pReturnValue = returnValue;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// Copies the _lastLocalRotation quaternion field out through pReturnValue, under the same
		/// pointer rules as the position getter.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Field_get__lastLocalRotationType))]
		private static unsafe void BelsadexForUnity_BelsadexGlobeAnchor_Field_get__lastLocalRotation(IntPtr thiz, global::UnityEngine.Quaternion* pReturnValue, IntPtr* reinteropException)
		{
			try
			{
				var returnValue = ((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))._lastLocalRotation;
				*pReturnValue = returnValue;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// Reads the _lastLocalsAreValid field directly and narrows it to a byte, where true gives
		/// 1 and false gives 0.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Field_get__lastLocalsAreValidType))]
		private static unsafe global::System.Byte BelsadexForUnity_BelsadexGlobeAnchor_Field_get__lastLocalsAreValid(IntPtr thiz, IntPtr* reinteropException)
		{
			try
			{
				return ((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))._lastLocalsAreValid ? (byte)1 : (byte)0;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
				// Returns 0 on failure, which looks the same as false; check the exception slot.
				return default;
			}
		}
		/// <summary>
		/// Copies the _lastLocalScale Vector3 field out through pReturnValue.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Field_get__lastLocalScaleType))]
		private static unsafe void BelsadexForUnity_BelsadexGlobeAnchor_Field_get__lastLocalScale(IntPtr thiz, global::UnityEngine.Vector3* pReturnValue, IntPtr* reinteropException)
		{
			try
			{
				var returnValue = ((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))._lastLocalScale;
				*pReturnValue = returnValue;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// Reads the backing field _localToGlobeFixedMatrix rather than the localToGlobeFixedMatrix
		/// property, so no getter logic runs. The result is the stored matrix, whatever its
		/// validity flag says.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Field_get__localToGlobeFixedMatrixType))]
		private static unsafe void BelsadexForUnity_BelsadexGlobeAnchor_Field_get__localToGlobeFixedMatrix(IntPtr thiz, global::Unity.Mathematics.double4x4* pReturnValue, IntPtr* reinteropException)
		{
			try
			{
				var returnValue = ((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))._localToGlobeFixedMatrix;
				*pReturnValue = returnValue;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// Reads the raw _localToGlobeFixedMatrixIsValid flag as a byte, 1 or 0. Pairing it with
		/// the raw matrix getter lets native code see whether the stored matrix is marked valid.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Field_get__localToGlobeFixedMatrixIsValidType))]
		private static unsafe global::System.Byte BelsadexForUnity_BelsadexGlobeAnchor_Field_get__localToGlobeFixedMatrixIsValid(IntPtr thiz, IntPtr* reinteropException)
		{
			try
			{
				return ((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))._localToGlobeFixedMatrixIsValid ? (byte)1 : (byte)0;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
				return default;
			}
		}
		/// <summary>
		/// Assigns the _georeference field directly from a handle, skipping any property setter.
		/// The value handle must resolve to the georeference type or be null; a handle to any other
		/// type throws InvalidCastException, which is reported.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Field_set__georeferenceType))]
		private static unsafe void BelsadexForUnity_BelsadexGlobeAnchor_Field_set__georeference(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))._georeference = (global::BelsadexForUnity.BelsadexGeoreference)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(value);
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// A null value pointer clears the nullable field, and a non-null pointer copies the
		/// pointed-to double3 into it. For example, passing a pointer to (1, 2, 3) stores (1, 2,
		/// 3), while passing null leaves the field without a value.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Field_set__lastEllipsoidRadiiType))]
		private static unsafe void BelsadexForUnity_BelsadexGlobeAnchor_Field_set__lastEllipsoidRadii(IntPtr thiz, global::Unity.Mathematics.double3* value, IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))._lastEllipsoidRadii = (value != null) ? (new global::System.Nullable<global::Unity.Mathematics.double3>(*value)) : new global::System.Nullable<global::Unity.Mathematics.double3>();
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// Overwrites the _lastLocalPosition field with *value without going through any property.
		/// The pointer is dereferenced without a null check, so it must be valid.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Field_set__lastLocalPositionType))]
		private static unsafe void BelsadexForUnity_BelsadexGlobeAnchor_Field_set__lastLocalPosition(IntPtr thiz, global::UnityEngine.Vector3* value, IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))._lastLocalPosition = *value;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// Overwrites the _lastLocalRotation field from the quaternion that value points to.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Field_set__lastLocalRotationType))]
		private static unsafe void BelsadexForUnity_BelsadexGlobeAnchor_Field_set__lastLocalRotation(IntPtr thiz, global::UnityEngine.Quaternion* value, IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))._lastLocalRotation = *value;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// Any nonzero byte means true, so 1, 2 and 255 all set the field to true, and only 0 sets
		/// it to false.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Field_set__lastLocalsAreValidType))]
		private static unsafe void BelsadexForUnity_BelsadexGlobeAnchor_Field_set__lastLocalsAreValid(IntPtr thiz, global::System.Byte value, IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))._lastLocalsAreValid = value != 0;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// Overwrites the _lastLocalScale field from the Vector3 that value points to.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Field_set__lastLocalScaleType))]
		private static unsafe void BelsadexForUnity_BelsadexGlobeAnchor_Field_set__lastLocalScale(IntPtr thiz, global::UnityEngine.Vector3* value, IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))._lastLocalScale = *value;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// Writes the backing matrix field directly. Unlike the property setter further down, this
		/// does not touch _localToGlobeFixedMatrixIsValid or any other state, so native code must
		/// keep the two in step itself.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Field_set__localToGlobeFixedMatrixType))]
		private static unsafe void BelsadexForUnity_BelsadexGlobeAnchor_Field_set__localToGlobeFixedMatrix(IntPtr thiz, global::Unity.Mathematics.double4x4* value, IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))._localToGlobeFixedMatrix = *value;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// Sets the matrix validity flag; as with the other byte-to-bool setters, any nonzero byte
		/// becomes true.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Field_set__localToGlobeFixedMatrixIsValidType))]
		private static unsafe void BelsadexForUnity_BelsadexGlobeAnchor_Field_set__localToGlobeFixedMatrixIsValid(IntPtr thiz, global::System.Byte value, IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz))._localToGlobeFixedMatrixIsValid = value != 0;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// Reads the adjustOrientationForGlobeWhenMoving property, so its getter runs, and returns
		/// it as 1 or 0.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Property_get_adjustOrientationForGlobeWhenMovingType))]
		private static unsafe global::System.Byte BelsadexForUnity_BelsadexGlobeAnchor_Property_get_adjustOrientationForGlobeWhenMoving(IntPtr thiz, IntPtr* reinteropException)
		{
			try
			{
				return ((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).adjustOrientationForGlobeWhenMoving ? (byte)1 : (byte)0;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
				return default;
			}
		}
		/// <summary>
		/// Reads the detectTransformChanges property as a byte; a failure returns 0, which looks
		/// the same as false.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Property_get_detectTransformChangesType))]
		private static unsafe global::System.Byte BelsadexForUnity_BelsadexGlobeAnchor_Property_get_detectTransformChanges(IntPtr thiz, IntPtr* reinteropException)
		{
			try
			{
				return ((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).detectTransformChanges ? (byte)1 : (byte)0;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
				return default;
			}
		}
		/// <summary>
		/// Reads enabled through the UnityEngine.Behaviour base class, so this reports Unity's own
		/// enabled state of the component, as 1 or 0.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Property_get_enabledType))]
		private static unsafe global::System.Byte BelsadexForUnity_BelsadexGlobeAnchor_Property_get_enabled(IntPtr thiz, IntPtr* reinteropException)
		{
			try
			{
				return ((global::UnityEngine.Behaviour)(global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled ? (byte)1 : (byte)0;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
				return default;
			}
		}
		/// <summary>
		/// Returns the GameObject the anchor is attached to, read through UnityEngine.Component, as
		/// a new handle.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Property_get_gameObjectType))]
		private static unsafe IntPtr BelsadexForUnity_BelsadexGlobeAnchor_Property_get_gameObject(IntPtr thiz, IntPtr* reinteropException)
		{
			try
			{
				return global::Reinterop.ObjectHandleUtility.CreateHandle(((global::UnityEngine.Component)(global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).gameObject);
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
				return default;
			}
		}
		/// <summary>
		/// Returns the HideFlags enum by value. Its underlying integer type crosses the native
		/// boundary as it is.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Property_get_hideFlagsType))]
		private static unsafe global::UnityEngine.HideFlags BelsadexForUnity_BelsadexGlobeAnchor_Property_get_hideFlags(IntPtr thiz, IntPtr* reinteropException)
		{
			try
			{
				return ((global::UnityEngine.Object)(global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
				return default;
			}
		}
		/// <summary>
		/// Unlike the field getter above, this reads the localToGlobeFixedMatrix property, so
		/// whatever the getter computes or validates runs before the double4x4 is copied out.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Property_get_localToGlobeFixedMatrixType))]
		private static unsafe void BelsadexForUnity_BelsadexGlobeAnchor_Property_get_localToGlobeFixedMatrix(IntPtr thiz, global::Unity.Mathematics.double4x4* pReturnValue, IntPtr* reinteropException)
		{
			try
			{
				var returnValue = ((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).localToGlobeFixedMatrix;
				*pReturnValue = returnValue;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// Copies the longitudeLatitudeHeight property, a double3, into caller-owned memory; the
		/// getter runs inside the try, so its exceptions are reported.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Property_get_longitudeLatitudeHeightType))]
		private static unsafe void BelsadexForUnity_BelsadexGlobeAnchor_Property_get_longitudeLatitudeHeight(IntPtr thiz, global::Unity.Mathematics.double3* pReturnValue, IntPtr* reinteropException)
		{
			try
			{
				var returnValue = ((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).longitudeLatitudeHeight;
				*pReturnValue = returnValue;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// Returns the Unity object's name, a managed string, as a new handle. Native code gets the
		/// string object back by way of the handle, not as raw characters.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Property_get_nameType))]
		private static unsafe IntPtr BelsadexForUnity_BelsadexGlobeAnchor_Property_get_name(IntPtr thiz, IntPtr* reinteropException)
		{
			try
			{
				return global::Reinterop.ObjectHandleUtility.CreateHandle(((global::UnityEngine.Object)(global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).name);
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
				return default;
			}
		}
		/// <summary>
		/// Copies the positionGlobeFixed property into the caller's double3 through pReturnValue.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Property_get_positionGlobeFixedType))]
		private static unsafe void BelsadexForUnity_BelsadexGlobeAnchor_Property_get_positionGlobeFixed(IntPtr thiz, global::Unity.Mathematics.double3* pReturnValue, IntPtr* reinteropException)
		{
			try
			{
				var returnValue = ((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).positionGlobeFixed;
				*pReturnValue = returnValue;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// Returns the anchor's Transform, read through UnityEngine.Component, as a new handle.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Property_get_transformType))]
		private static unsafe IntPtr BelsadexForUnity_BelsadexGlobeAnchor_Property_get_transform(IntPtr thiz, IntPtr* reinteropException)
		{
			try
			{
				return global::Reinterop.ObjectHandleUtility.CreateHandle(((global::UnityEngine.Component)(global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).transform);
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
				return default;
			}
		}
		/// <summary>
		/// Sets the adjustOrientationForGlobeWhenMoving property; any nonzero byte becomes true.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Property_set_adjustOrientationForGlobeWhenMovingType))]
		private static unsafe void BelsadexForUnity_BelsadexGlobeAnchor_Property_set_adjustOrientationForGlobeWhenMoving(IntPtr thiz, global::System.Byte value, IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).adjustOrientationForGlobeWhenMoving = value != 0;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// Sets the detectTransformChanges property through its setter, turning any nonzero byte
		/// into true.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Property_set_detectTransformChangesType))]
		private static unsafe void BelsadexForUnity_BelsadexGlobeAnchor_Property_set_detectTransformChanges(IntPtr thiz, global::System.Byte value, IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).detectTransformChanges = value != 0;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// Enables or disables the component through UnityEngine.Behaviour.enabled, where 0
		/// disables it and any other byte enables it.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Property_set_enabledType))]
		private static unsafe void BelsadexForUnity_BelsadexGlobeAnchor_Property_set_enabled(IntPtr thiz, global::System.Byte value, IntPtr* reinteropException)
		{
			try
			{
				((global::UnityEngine.Behaviour)(global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled = value != 0;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// Assigns the HideFlags enum value as given; nothing checks it against the defined flags
		/// here.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Property_set_hideFlagsType))]
		private static unsafe void BelsadexForUnity_BelsadexGlobeAnchor_Property_set_hideFlags(IntPtr thiz, global::UnityEngine.HideFlags value, IntPtr* reinteropException)
		{
			try
			{
				((global::UnityEngine.Object)(global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// Goes through the localToGlobeFixedMatrix property setter, unlike the field setter above.
		/// Any work that setter does on assignment happens here and not in the raw field write.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Property_set_localToGlobeFixedMatrixType))]
		private static unsafe void BelsadexForUnity_BelsadexGlobeAnchor_Property_set_localToGlobeFixedMatrix(IntPtr thiz, global::Unity.Mathematics.double4x4* value, IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).localToGlobeFixedMatrix = *value;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// Assigns longitudeLatitudeHeight through its property setter from the double3 that value
		/// points to.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Property_set_longitudeLatitudeHeightType))]
		private static unsafe void BelsadexForUnity_BelsadexGlobeAnchor_Property_set_longitudeLatitudeHeight(IntPtr thiz, global::Unity.Mathematics.double3* value, IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).longitudeLatitudeHeight = *value;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// The name arrives as a handle to a managed System.String. A handle to any other type
		/// throws InvalidCastException, which is then reported.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Property_set_nameType))]
		private static unsafe void BelsadexForUnity_BelsadexGlobeAnchor_Property_set_name(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
		{
			try
			{
				((global::UnityEngine.Object)(global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (global::System.String)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(value);
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// Assigns positionGlobeFixed through its property setter from the double3 that value
		/// points to.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGlobeAnchor_Property_set_positionGlobeFixedType))]
		private static unsafe void BelsadexForUnity_BelsadexGlobeAnchor_Property_set_positionGlobeFixed(IntPtr thiz, global::Unity.Mathematics.double3* value, IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexGlobeAnchor)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).positionGlobeFixed = *value;
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// Calls AddToTileset on the raster overlay component. Any exception it throws is caught
		/// and handed back through the exception slot instead of reaching native code.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfgType))]
		private static unsafe void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
		{
			try
			{
				((global::BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).AddToTileset();
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
			}
		}
		/// <summary>
		/// Same GetComponent lookup as the globe anchor version, but starting from the raster
		/// overlay, which is cast through UnityEngine.Component before the generic call.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
		private static unsafe IntPtr BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(IntPtr thiz, IntPtr* reinteropException)
		{
			try
			{
				// The result handle wraps whatever GetComponent returned for the
				// primitive-features type on the overlay's GameObject.
				return global::Reinterop.ObjectHandleUtility.CreateHandle(((global::UnityEngine.Component)(global::BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).GetComponent<global::BelsadexForUnity.BelsadexPrimitiveFeatures>());
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
				return default;
			}
		}
		/// <summary>
		/// Returns the raster overlay's Unity instance ID, read through UnityEngine.Object.
		/// </summary>
		[MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
		private static unsafe global::System.Int32 BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
		{
			try
			{
				return ((global::UnityEngine.Object)(global::BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)global::Reinterop.ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
			}
			catch (System.Exception e)
			{
				*reinteropException = global::Reinterop.ObjectHandleUtility.CreateHandle(e);
				// Returns 0 on failure; native code must read the exception slot before treating 0
				// as an instance ID.
				return default;
			}
		}
	}
}
