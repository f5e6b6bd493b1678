using System;

// WARNING: GENERATED FILE! DO NOT EDIT DIRECTLY!
namespace Reinterop
{
    internal partial class ReinteropInitializer
    {
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_Mesh_Property_get_hideFlagsType))]
	private static unsafe UnityEngine.HideFlags UnityEngine_Mesh_Property_get_hideFlags(IntPtr thiz, IntPtr* reinteropException)
	{
		try
		{
			UnityEngine.HideFlags result = ((UnityEngine.Mesh)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
			return result;
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(UnityEngine.HideFlags);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_Mesh_Property_get_nameType))]
	private static unsafe IntPtr UnityEngine_Mesh_Property_get_name(IntPtr thiz, IntPtr* reinteropException)
	{
		try
		{
			System.String result = ((UnityEngine.Mesh)ObjectHandleUtility.GetObjectFromHandle(thiz)).name;
			return ObjectHandleUtility.CreateHandle(result);
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(IntPtr);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_Mesh_Property_get_vertexCountType))]
	private static unsafe System.Int32 UnityEngine_Mesh_Property_get_vertexCount(IntPtr thiz, IntPtr* reinteropException)
	{
		try
		{
			System.Int32 result = ((UnityEngine.Mesh)ObjectHandleUtility.GetObjectFromHandle(thiz)).vertexCount;
			return result;
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return 0;
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_Mesh_Property_get_verticesType))]
	private static unsafe IntPtr UnityEngine_Mesh_Property_get_vertices(IntPtr thiz, IntPtr* reinteropException)
	{
		try
		{
			UnityEngine.Vector3[] result = ((UnityEngine.Mesh)ObjectHandleUtility.GetObjectFromHandle(thiz)).vertices;
			return ObjectHandleUtility.CreateHandle(result);
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(IntPtr);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_Mesh_Property_set_hideFlagsType))]
	private static unsafe void UnityEngine_Mesh_Property_set_hideFlags(IntPtr thiz, UnityEngine.HideFlags value, IntPtr* reinteropException)
	{
		try
		{
			
			((UnityEngine.Mesh)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;

		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_Mesh_Property_set_nameType))]
	private static unsafe void UnityEngine_Mesh_Property_set_name(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
	{
		try
		{
			
			((UnityEngine.Mesh)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (System.String)ObjectHandleUtility.GetObjectFromHandle(value);

		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_Mesh_Property_set_verticesType))]
	private static unsafe void UnityEngine_Mesh_Property_set_vertices(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
	{
		try
		{
			
			((UnityEngine.Mesh)ObjectHandleUtility.GetObjectFromHandle(thiz)).vertices = (UnityEngine.Vector3[])ObjectHandleUtility.GetObjectFromHandle(value);

		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshCollider_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
	private static unsafe IntPtr UnityEngine_MeshCollider_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(IntPtr thiz, IntPtr* reinteropException)
	{
		try
		{
			BelsadexForUnity.BelsadexPrimitiveFeatures result = ((UnityEngine.MeshCollider)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetComponent<BelsadexForUnity.BelsadexPrimitiveFeatures>();
			return ObjectHandleUtility.CreateHandle(result);
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(IntPtr);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshCollider_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
	private static unsafe System.Int32 UnityEngine_MeshCollider_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
	{
		try
		{
			System.Int32 result = ((UnityEngine.MeshCollider)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
			return result;
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return 0;
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshCollider_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
	private static unsafe System.Byte UnityEngine_MeshCollider_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException)
	{
		try
		{
			return (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (System.Byte)1 : (System.Byte)0;
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(System.Byte);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshCollider_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
	private static unsafe System.Byte UnityEngine_MeshCollider_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException)
	{
		try
		{
			return (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) != (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (System.Byte)1 : (System.Byte)0;
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(System.Byte);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshCollider_Property_get_gameObjectType))]
	private static unsafe IntPtr UnityEngine_MeshCollider_Property_get_gameObject(IntPtr thiz, IntPtr* reinteropException)
	{
		try
		{
			UnityEngine.GameObject result = ((UnityEngine.MeshCollider)ObjectHandleUtility.GetObjectFromHandle(thiz)).gameObject;
			return ObjectHandleUtility.CreateHandle(result);
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(IntPtr);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshCollider_Property_get_hideFlagsType))]
	private static unsafe UnityEngine.HideFlags UnityEngine_MeshCollider_Property_get_hideFlags(IntPtr thiz, IntPtr* reinteropException)
	{
		try
		{
			UnityEngine.HideFlags result = ((UnityEngine.MeshCollider)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
			return result;
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(UnityEngine.HideFlags);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshCollider_Property_get_nameType))]
	private static unsafe IntPtr UnityEngine_MeshCollider_Property_get_name(IntPtr thiz, IntPtr* reinteropException)
	{
		try
		{
			System.String result = ((UnityEngine.MeshCollider)ObjectHandleUtility.GetObjectFromHandle(thiz)).name;
			return ObjectHandleUtility.CreateHandle(result);
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(IntPtr);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshCollider_Property_get_sharedMeshType))]
	private static unsafe IntPtr UnityEngine_MeshCollider_Property_get_sharedMesh(IntPtr thiz, IntPtr* reinteropException)
	{
		try
		{
			UnityEngine.Mesh result = ((UnityEngine.MeshCollider)ObjectHandleUtility.GetObjectFromHandle(thiz)).sharedMesh;
			return ObjectHandleUtility.CreateHandle(result);
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(IntPtr);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshCollider_Property_get_transformType))]
	private static unsafe IntPtr UnityEngine_MeshCollider_Property_get_transform(IntPtr thiz, IntPtr* reinteropException)
	{
		try
		{
			UnityEngine.Transform result = ((UnityEngine.MeshCollider)ObjectHandleUtility.GetObjectFromHandle(thiz)).transform;
			return ObjectHandleUtility.CreateHandle(result);
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(IntPtr);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshCollider_Property_set_hideFlagsType))]
	private static unsafe void UnityEngine_MeshCollider_Property_set_hideFlags(IntPtr thiz, UnityEngine.HideFlags value, IntPtr* reinteropException)
	{
		try
		{
			
			((UnityEngine.MeshCollider)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;

		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshCollider_Property_set_nameType))]
	private static unsafe void UnityEngine_MeshCollider_Property_set_name(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
	{
		try
		{
			
			((UnityEngine.MeshCollider)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (System.String)ObjectHandleUtility.GetObjectFromHandle(value);

		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshCollider_Property_set_sharedMeshType))]
	private static unsafe void UnityEngine_MeshCollider_Property_set_sharedMesh(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
	{
		try
		{
			
			((UnityEngine.MeshCollider)ObjectHandleUtility.GetObjectFromHandle(thiz)).sharedMesh = (UnityEngine.Mesh)ObjectHandleUtility.GetObjectFromHandle(value);

		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshData_CallGetIndexData_Ce46szGfJ6vmevqnTM9T9AType))]
	private static unsafe IntPtr UnityEngine_MeshData_CallGetIndexData_Ce46szGfJ6vmevqnTM9T9A(IntPtr thiz, IntPtr* reinteropException)
	{
		try
		{
			var thizHandled = (UnityEngine.Mesh.MeshData)ObjectHandleUtility.GetObjectFromHandle(thiz);
			Unity.Collections.NativeArray<System.UInt32> result = thizHandled.GetIndexData<System.UInt32>();
			ObjectHandleUtility.ResetHandleObject(thiz, thizHandled);
			return ObjectHandleUtility.CreateHandle(result);
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(IntPtr);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshData_CallGetIndexData_YAIddHPxvLNUfgMxRDxChwType))]
	private static unsafe IntPtr UnityEngine_MeshData_CallGetIndexData_YAIddHPxvLNUfgMxRDxChw(IntPtr thiz, IntPtr* reinteropException)
	{
		try
		{
			var thizHandled = (UnityEngine.Mesh.MeshData)ObjectHandleUtility.GetObjectFromHandle(thiz);
			Unity.Collections.NativeArray<System.UInt16> result = thizHandled.GetIndexData<System.UInt16>();
			ObjectHandleUtility.ResetHandleObject(thiz, thizHandled);
			return ObjectHandleUtility.CreateHandle(result);
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(IntPtr);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshData_CallGetVertexData__7GtY91GOoYBBL6__e7IK3gType))]
	private static unsafe IntPtr UnityEngine_MeshData_CallGetVertexData__7GtY91GOoYBBL6__e7IK3g(IntPtr thiz, System.Int32 stream, IntPtr* reinteropException)
	{
		try
		{
			var thizHandled = (UnityEngine.Mesh.MeshData)ObjectHandleUtility.GetObjectFromHandle(thiz);
			Unity.Collections.NativeArray<UnityEngine.Vector3> result = thizHandled.GetVertexData<UnityEngine.Vector3>(stream);
			ObjectHandleUtility.ResetHandleObject(thiz, thizHandled);
			return ObjectHandleUtility.CreateHandle(result);
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(IntPtr);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshData_CallGetVertexData_5pXb_vZ42FUJBb__NBZAGDQType))]
	private static unsafe IntPtr UnityEngine_MeshData_CallGetVertexData_5pXb_vZ42FUJBb__NBZAGDQ(IntPtr thiz, System.Int32 stream, IntPtr* reinteropException)
	{
		try
		{
			var thizHandled = (UnityEngine.Mesh.MeshData)ObjectHandleUtility.GetObjectFromHandle(thiz);
			Unity.Collections.NativeArray<System.Byte> result = thizHandled.GetVertexData<System.Byte>(stream);
			ObjectHandleUtility.ResetHandleObject(thiz, thizHandled);
			return ObjectHandleUtility.CreateHandle(result);
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(IntPtr);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshData_CallGetVertexData_dyQZuDnE0veN17wSKpECqgType))]
	private static unsafe IntPtr UnityEngine_MeshData_CallGetVertexData_dyQZuDnE0veN17wSKpECqg(IntPtr thiz, System.Int32 stream, IntPtr* reinteropException)
	{
		try
		{
			var thizHandled = (UnityEngine.Mesh.MeshData)ObjectHandleUtility.GetObjectFromHandle(thiz);
			Unity.Collections.NativeArray<UnityEngine.Vector2> result = thizHandled.GetVertexData<UnityEngine.Vector2>(stream);
			ObjectHandleUtility.ResetHandleObject(thiz, thizHandled);
			return ObjectHandleUtility.CreateHandle(result);
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(IntPtr);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshData_CallSetIndexBufferParams_33DrxW_6gBzitFJX1cCsNwType))]
	private static unsafe void UnityEngine_MeshData_CallSetIndexBufferParams_33DrxW_6gBzitFJX1cCsNw(IntPtr thiz, System.Int32 indexCount, UnityEngine.Rendering.IndexFormat format, IntPtr* reinteropException)
	{
		try
		{
			var thizHandled = (UnityEngine.Mesh.MeshData)ObjectHandleUtility.GetObjectFromHandle(thiz);
			thizHandled.SetIndexBufferParams(indexCount, format);
			ObjectHandleUtility.ResetHandleObject(thiz, thizHandled);

		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshData_CallSetSubMesh_UefU0znm5VK66Qs__Aa2BMQType))]
	private static unsafe void UnityEngine_MeshData_CallSetSubMesh_UefU0znm5VK66Qs__Aa2BMQ(IntPtr thiz, System.Int32 index, UnityEngine.Rendering.SubMeshDescriptor* desc, UnityEngine.Rendering.MeshUpdateFlags flags, IntPtr* reinteropException)
	{
		try
		{
			var thizHandled = (UnityEngine.Mesh.MeshData)ObjectHandleUtility.GetObjectFromHandle(thiz);
			thizHandled.SetSubMesh(index, *desc, flags);
			ObjectHandleUtility.ResetHandleObject(thiz, thizHandled);

		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshData_CallSetVertexBufferParams_rY4e33oFKB7g68Q__VYd3ZAType))]
	private static unsafe void UnityEngine_MeshData_CallSetVertexBufferParams_rY4e33oFKB7g68Q__VYd3ZA(IntPtr thiz, System.Int32 vertexCount, IntPtr attributes, IntPtr* reinteropException)
	{
		try
		{
			var thizHandled = (UnityEngine.Mesh.MeshData)ObjectHandleUtility.GetObjectFromHandle(thiz);
			thizHandled.SetVertexBufferParams(vertexCount, (UnityEngine.Rendering.VertexAttributeDescriptor[])ObjectHandleUtility.GetObjectFromHandle(attributes));
			ObjectHandleUtility.ResetHandleObject(thiz, thizHandled);

		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshData_Property_get_subMeshCountType))]
	private static unsafe System.Int32 UnityEngine_MeshData_Property_get_subMeshCount(IntPtr thiz, IntPtr* reinteropException)
	{
		try
		{
			var thizHandled = (UnityEngine.Mesh.MeshData)ObjectHandleUtility.GetObjectFromHandle(thiz);
			System.Int32 result = thizHandled.subMeshCount;
			ObjectHandleUtility.ResetHandleObject(thiz, thizHandled);
			return result;
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return 0;
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshData_Property_set_subMeshCountType))]
	private static unsafe void UnityEngine_MeshData_Property_set_subMeshCount(IntPtr thiz, System.Int32 value, IntPtr* reinteropException)
	{
		try
		{
			var thizHandled = (UnityEngine.Mesh.MeshData)ObjectHandleUtility.GetObjectFromHandle(thiz);
			thizHandled.subMeshCount = value;
			ObjectHandleUtility.ResetHandleObject(thiz, thizHandled);

		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshDataArray_CallDispose_1B2M2Y8AsgTpgAmY7PhCfgType))]
	private static unsafe void UnityEngine_MeshDataArray_CallDispose_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
	{
		try
		{
			var thizHandled = (UnityEngine.Mesh.MeshDataArray)ObjectHandleUtility.GetObjectFromHandle(thiz);
			thizHandled.Dispose();
			ObjectHandleUtility.ResetHandleObject(thiz, thizHandled);

		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshDataArray_Property_get_ItemType))]
	private static unsafe IntPtr UnityEngine_MeshDataArray_Property_get_Item(IntPtr thiz, System.Int32 index, IntPtr* reinteropException)
	{
		try
		{
			var thizHandled = (UnityEngine.Mesh.MeshDataArray)ObjectHandleUtility.GetObjectFromHandle(thiz);
			UnityEngine.Mesh.MeshData result = thizHandled[index];
			ObjectHandleUtility.ResetHandleObject(thiz, thizHandled);
			return ObjectHandleUtility.CreateHandle(result);
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(IntPtr);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshDataArray_Property_get_LengthType))]
	private static unsafe System.Int32 UnityEngine_MeshDataArray_Property_get_Length(IntPtr thiz, IntPtr* reinteropException)
	{
		try
		{
			var thizHandled = (UnityEngine.Mesh.MeshDataArray)ObjectHandleUtility.GetObjectFromHandle(thiz);
			System.Int32 result = thizHandled.Length;
			ObjectHandleUtility.ResetHandleObject(thiz, thizHandled);
			return result;
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return 0;
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshFilter_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
	private static unsafe IntPtr UnityEngine_MeshFilter_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(IntPtr thiz, IntPtr* reinteropException)
	{
		try
		{
			BelsadexForUnity.BelsadexPrimitiveFeatures result = ((UnityEngine.MeshFilter)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetComponent<BelsadexForUnity.BelsadexPrimitiveFeatures>();
			return ObjectHandleUtility.CreateHandle(result);
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(IntPtr);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshFilter_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
	private static unsafe System.Int32 UnityEngine_MeshFilter_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
	{
		try
		{
			System.Int32 result = ((UnityEngine.MeshFilter)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
			return result;
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return 0;
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshFilter_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
	private static unsafe System.Byte UnityEngine_MeshFilter_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException)
	{
		try
		{
			return (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (System.Byte)1 : (System.Byte)0;
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(System.Byte);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshFilter_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
	private static unsafe System.Byte UnityEngine_MeshFilter_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException)
	{
		try
		{
			return (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) != (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (System.Byte)1 : (System.Byte)0;
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(System.Byte);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshFilter_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
	private static unsafe IntPtr UnityEngine_MeshFilter_Construct_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr* reinteropException)
	{
		try
		{
			UnityEngine.MeshFilter result = new UnityEngine.MeshFilter();
			return ObjectHandleUtility.CreateHandle(result);
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(IntPtr);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshFilter_Property_get_gameObjectType))]
	private static unsafe IntPtr UnityEngine_MeshFilter_Property_get_gameObject(IntPtr thiz, IntPtr* reinteropException)
	{
		try
		{
			UnityEngine.GameObject result = ((UnityEngine.MeshFilter)ObjectHandleUtility.GetObjectFromHandle(thiz)).gameObject;
			return ObjectHandleUtility.CreateHandle(result);
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(IntPtr);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshFilter_Property_get_hideFlagsType))]
	private static unsafe UnityEngine.HideFlags UnityEngine_MeshFilter_Property_get_hideFlags(IntPtr thiz, IntPtr* reinteropException)
	{
		try
		{
			UnityEngine.HideFlags result = ((UnityEngine.MeshFilter)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
			return result;
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(UnityEngine.HideFlags);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshFilter_Property_get_meshType))]
	private static unsafe IntPtr UnityEngine_MeshFilter_Property_get_mesh(IntPtr thiz, IntPtr* reinteropException)
	{
		try
		{
			UnityEngine.Mesh result = ((UnityEngine.MeshFilter)ObjectHandleUtility.GetObjectFromHandle(thiz)).mesh;
			return ObjectHandleUtility.CreateHandle(result);
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(IntPtr);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshFilter_Property_get_nameType))]
	private static unsafe IntPtr UnityEngine_MeshFilter_Property_get_name(IntPtr thiz, IntPtr* reinteropException)
	{
		try
		{
			System.String result = ((UnityEngine.MeshFilter)ObjectHandleUtility.GetObjectFromHandle(thiz)).name;
			return ObjectHandleUtility.CreateHandle(result);
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(IntPtr);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshFilter_Property_get_sharedMeshType))]
	private static unsafe IntPtr UnityEngine_MeshFilter_Property_get_sharedMesh(IntPtr thiz, IntPtr* reinteropException)
	{
		try
		{
			UnityEngine.Mesh result = ((UnityEngine.MeshFilter)ObjectHandleUtility.GetObjectFromHandle(thiz)).sharedMesh;
			return ObjectHandleUtility.CreateHandle(result);
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(IntPtr);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshFilter_Property_get_transformType))]
	private static unsafe IntPtr UnityEngine_MeshFilter_Property_get_transform(IntPtr thiz, IntPtr* reinteropException)
	{
		try
		{
			UnityEngine.Transform result = ((UnityEngine.MeshFilter)ObjectHandleUtility.GetObjectFromHandle(thiz)).transform;
			return ObjectHandleUtility.CreateHandle(result);
		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
			return default(IntPtr);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshFilter_Property_set_hideFlagsType))]
	private static unsafe void UnityEngine_MeshFilter_Property_set_hideFlags(IntPtr thiz, UnityEngine.HideFlags value, IntPtr* reinteropException)
	{
		try
		{
			
			((UnityEngine.MeshFilter)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;

		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshFilter_Property_set_meshType))]
	private static unsafe void UnityEngine_MeshFilter_Property_set_mesh(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
	{
		try
		{
			
			((UnityEngine.MeshFilter)ObjectHandleUtility.GetObjectFromHandle(thiz)).mesh = (UnityEngine.Mesh)ObjectHandleUtility.GetObjectFromHandle(value);

		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
		}
	}
[AOT.MonoPInvokeCallbackAttribute(typeof(UnityEngine_MeshFilter_Property_set_nameType))]
	private static unsafe void UnityEngine_MeshFilter_Property_set_name(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
	{
		try
		{
			
			((UnityEngine.MeshFilter)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (System.String)ObjectHandleUtility.GetObjectFromHandle(value);

		}
		catch (Exception exception)
		{
			*reinteropException = ObjectHandleUtility.CreateHandle(exception);
		}
	}
    }
}
