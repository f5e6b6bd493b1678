/*
 * Declares the Cdecl delegate signatures for one ordinal-sorted run of Unity members, from
 * Matrix4x4 through UnityWebRequest. They belong to the partial ReinteropInitializer class, so
 * other parts of that class can use these private types. Every signature ends with an IntPtr*
 * reinteropException slot. Reference-type arguments and results cross as pointer-sized values, and
 * booleans cross as byte. Enums cross by value, while Matrix4x4, Vector3 and SubMeshDescriptor
 * cross by address. Nothing here runs code: these are only the shapes the delegates must match.
 */
using Reinterop;
using System;
using System.Runtime.InteropServices;

namespace Reinterop {
    internal partial class ReinteropInitializer {

        /// <summary>
        /// UnmanagedFunctionPointer fixes the Cdecl convention for any function pointer made from,
        /// or wrapped as, this delegate. Both sides must agree on it, or the stack and arguments
        /// are read wrongly. Unlike the other receivers here, thiz is a Matrix4x4* rather than an
        /// IntPtr, because Matrix4x4 is a struct whose value is passed by address. The Vector3
        /// result is not returned. It is written through pReturnValue, so the caller must supply
        /// storage for one Vector3 before the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Matrix4x4_CallMultiplyPoint3x4_nRoP5wpLbrdr_ZZudXtbFAType(global::UnityEngine.Matrix4x4* thiz, global::UnityEngine.Vector3* point, global::UnityEngine.Vector3* pReturnValue, global::System.IntPtr* reinteropException);
        /// <summary>
        /// GetComponent takes only thiz and the exception slot, so no parameter carries a component
        /// type. The type each delegate yields is therefore fixed by which delegate is called, and
        /// the result comes back as an nint. The unsafe modifier on every delegate here is required
        /// by the IntPtr* parameter.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MeshCollider_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        /// <summary>
        /// The instance ID is a plain 32-bit int, which is blittable and returned directly. The
        /// exception slot is still present even though the result needs no conversion.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int UnityEngine_MeshCollider_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        /// <summary>
        /// The equality operator has no thiz: x and y are both operands. The bool result is
        /// declared as byte because bool is not blittable and marshals by default as a four-byte
        /// value. Using byte keeps a single byte that both sides read the same way.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_MeshCollider_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(global::System.IntPtr x, global::System.IntPtr y, global::System.IntPtr* reinteropException);
        /// <summary>
        /// Mirrors the equality delegate exactly, with the same parameters and the same byte
        /// result. Only the name tells the two apart, which is also why they share the same suffix.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_MeshCollider_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(global::System.IntPtr x, global::System.IntPtr y, global::System.IntPtr* reinteropException);
        /// <summary>
        /// The gameObject getter returns an nint rather than an object reference. The caller
        /// receives a pointer-sized value and must turn it back into an object on its own side.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MeshCollider_Property_get_gameObjectType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        /// <summary>
        /// HideFlags is an enum, so it crosses as its underlying integer with no conversion. Its
        /// declared type is kept so both sides agree on its width.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate UnityEngine.HideFlags UnityEngine_MeshCollider_Property_get_hideFlagsType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        /// <summary>
        /// The name getter returns the string as an nint rather than a marshaled string. No
        /// character encoding is chosen at this boundary.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MeshCollider_Property_get_nameType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        /// <summary>
        /// sharedMesh and transform follow the same getter shape as gameObject: thiz plus the
        /// exception slot, with an nint result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MeshCollider_Property_get_sharedMeshType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MeshCollider_Property_get_transformType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        /// <summary>
        /// Setters return void and place the new value between thiz and the exception slot. The
        /// exception slot is always the last parameter in every delegate of this file.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_MeshCollider_Property_set_hideFlagsType(global::System.IntPtr thiz, UnityEngine.HideFlags value, global::System.IntPtr* reinteropException);
        /// <summary>
        /// The string value of the name setter is passed as an IntPtr, matching the getter. Strings
        /// therefore travel as pointer-sized values in both directions.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_MeshCollider_Property_set_nameType(global::System.IntPtr thiz, global::System.IntPtr value, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_MeshCollider_Property_set_sharedMeshType(global::System.IntPtr thiz, global::System.IntPtr value, global::System.IntPtr* reinteropException);
        /// <summary>
        /// Dispose on MeshDataArray takes only thiz and returns nothing. Any failure can therefore
        /// surface only through the exception slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_MeshDataArray_CallDispose_1B2M2Y8AsgTpgAmY7PhCfgType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        /// <summary>
        /// The indexer getter adds an int index after thiz. Range checking is not part of this
        /// signature, so an out-of-range index can only be reported through the exception slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MeshDataArray_Property_get_ItemType(global::System.IntPtr thiz, int index, global::System.IntPtr* reinteropException);
        /// <summary>
        /// Length returns an int, the count that valid indexes for the indexer getter lie below.
        /// For example, a length of 3 allows indexes 0 through 2.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int UnityEngine_MeshDataArray_Property_get_LengthType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        /// <summary>
        /// Both GetIndexData delegates have identical parameters and return types. Only their
        /// suffixes tell them apart, so swapping one for the other would compile and still bind to
        /// the wrong member.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MeshData_CallGetIndexData_Ce46szGfJ6vmevqnTM9T9AType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MeshData_CallGetIndexData_YAIddHPxvLNUfgMxRDxChwType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        /// <summary>
        /// These three GetVertexData delegates also share one signature: thiz, an int stream, and
        /// the exception slot, returning an nint. Only the suffix distinguishes them, so take care
        /// to pick the right one.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MeshData_CallGetVertexData_5pXb_vZ42FUJBb__NBZAGDQType(global::System.IntPtr thiz, int stream, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MeshData_CallGetVertexData__7GtY91GOoYBBL6__e7IK3gType(global::System.IntPtr thiz, int stream, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MeshData_CallGetVertexData_dyQZuDnE0veN17wSKpECqgType(global::System.IntPtr thiz, int stream, global::System.IntPtr* reinteropException);
        /// <summary>
        /// IndexFormat is an enum passed by value after the int indexCount. The order of parameters
        /// must match the function's order exactly, since Cdecl binds by position, not by name.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_MeshData_CallSetIndexBufferParams_33DrxW_6gBzitFJX1cCsNwType(global::System.IntPtr thiz, int indexCount, UnityEngine.Rendering.IndexFormat format, global::System.IntPtr* reinteropException);
        /// <summary>
        /// SubMeshDescriptor is passed by pointer, so the callee reads the struct from the caller's
        /// memory and the caller must keep it valid for the call. MeshUpdateFlags follows it by
        /// value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_MeshData_CallSetSubMesh_UefU0znm5VK66Qs__Aa2BMQType(global::System.IntPtr thiz, int index, UnityEngine.Rendering.SubMeshDescriptor* desc, UnityEngine.Rendering.MeshUpdateFlags flags, global::System.IntPtr* reinteropException);
        /// <summary>
        /// The attributes argument is a single IntPtr, not an array or a count. Its element layout
        /// is not described by this signature.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_MeshData_CallSetVertexBufferParams_rY4e33oFKB7g68Q__VYd3ZAType(global::System.IntPtr thiz, int vertexCount, global::System.IntPtr attributes, global::System.IntPtr* reinteropException);
        /// <summary>
        /// The subMeshCount getter and setter form a pair of int values. The setter places the
        /// value between thiz and the exception slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int UnityEngine_MeshData_Property_get_subMeshCountType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_MeshData_Property_set_subMeshCountType(global::System.IntPtr thiz, int value, global::System.IntPtr* reinteropException);
        /// <summary>
        /// MeshFilter repeats the same member shapes as MeshCollider, yet each type has its own
        /// delegate. Equal signatures across types do not mean the entries are interchangeable.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MeshFilter_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int UnityEngine_MeshFilter_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_MeshFilter_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(global::System.IntPtr x, global::System.IntPtr y, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_MeshFilter_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(global::System.IntPtr x, global::System.IntPtr y, global::System.IntPtr* reinteropException);
        /// <summary>
        /// Construct takes only the exception slot and returns an nint for the new object. No
        /// constructor arguments are passed, unlike the UnityWebRequest constructor further down.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MeshFilter_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MeshFilter_Property_get_gameObjectType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate UnityEngine.HideFlags UnityEngine_MeshFilter_Property_get_hideFlagsType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        /// <summary>
        /// The mesh getter sits beside the sharedMesh getter with the same shape. The two are told
        /// apart only by name.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MeshFilter_Property_get_meshType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MeshFilter_Property_get_nameType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MeshFilter_Property_get_sharedMeshType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MeshFilter_Property_get_transformType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_MeshFilter_Property_set_hideFlagsType(global::System.IntPtr thiz, UnityEngine.HideFlags value, global::System.IntPtr* reinteropException);
        /// <summary>
        /// The mesh setter passes the new mesh as an IntPtr, matching the nint that the mesh getter
        /// returns.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_MeshFilter_Property_set_meshType(global::System.IntPtr thiz, global::System.IntPtr value, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_MeshFilter_Property_set_nameType(global::System.IntPtr thiz, global::System.IntPtr value, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_MeshFilter_Property_set_sharedMeshType(global::System.IntPtr thiz, global::System.IntPtr value, global::System.IntPtr* reinteropException);
        /// <summary>
        /// MeshRenderer repeats the component pattern seen for MeshFilter: GetComponent,
        /// GetInstanceID, the equality pair, and a Construct with no arguments.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MeshRenderer_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int UnityEngine_MeshRenderer_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_MeshRenderer_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(global::System.IntPtr x, global::System.IntPtr y, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_MeshRenderer_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(global::System.IntPtr x, global::System.IntPtr y, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MeshRenderer_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MeshRenderer_Property_get_gameObjectType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate UnityEngine.HideFlags UnityEngine_MeshRenderer_Property_get_hideFlagsType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        /// <summary>
        /// The material and sharedMaterial getters return nint values, and their setters take
        /// IntPtr values. These four keep the same paired layout used for mesh and sharedMesh.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MeshRenderer_Property_get_materialType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MeshRenderer_Property_get_nameType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MeshRenderer_Property_get_sharedMaterialType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MeshRenderer_Property_get_transformType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_MeshRenderer_Property_set_hideFlagsType(global::System.IntPtr thiz, UnityEngine.HideFlags value, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_MeshRenderer_Property_set_materialType(global::System.IntPtr thiz, global::System.IntPtr value, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_MeshRenderer_Property_set_nameType(global::System.IntPtr thiz, global::System.IntPtr value, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_MeshRenderer_Property_set_sharedMaterialType(global::System.IntPtr thiz, global::System.IntPtr value, global::System.IntPtr* reinteropException);
        /// <summary>
        /// AllocateWritableMeshData is static and has no thiz. It takes an int meshCount and
        /// returns the allocated data as an nint.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Mesh_CallAllocateWritableMeshData_a7RdxWIDVq3m4GTzSAxtDwType(int meshCount, global::System.IntPtr* reinteropException);
        /// <summary>
        /// ApplyAndDisposeWritableMeshData is static. It takes the data and the meshes as IntPtr
        /// values, followed by MeshUpdateFlags by value. The data argument has the same
        /// pointer-sized form that the allocation delegate returns.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Mesh_CallApplyAndDisposeWritableMeshData_K7gsr9XXVwYV61pKjp0FlwType(global::System.IntPtr data, global::System.IntPtr meshes, UnityEngine.Rendering.MeshUpdateFlags flags, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int UnityEngine_Mesh_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        /// <summary>
        /// RecalculateBounds takes only thiz and returns void. Its result is any change it makes to
        /// the object, not a returned value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Mesh_CallRecalculateBounds_1B2M2Y8AsgTpgAmY7PhCfgType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        /// <summary>
        /// SetIndices mixes kinds of parameter: indices as an IntPtr, the MeshTopology enum by
        /// value, and submesh as an int. calculateBounds is a byte for the same blittability reason
        /// as the equality results, and baseVertex is an int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Mesh_CallSetIndices_ojn8dGiQbch02RdGWlLnpAType(global::System.IntPtr thiz, global::System.IntPtr indices, UnityEngine.MeshTopology topology, int submesh, byte calculateBounds, int baseVertex, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Mesh_CallSetNormals_Jwfug4VcNnAHDEO5Mr1VPQType(global::System.IntPtr thiz, global::System.IntPtr inNormals, global::System.IntPtr* reinteropException);
        /// <summary>
        /// SetUVs places the int channel before the uvs pointer. Swapping them would still compile,
        /// because int and IntPtr cannot be confused by order here only if the function agrees on
        /// the order.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Mesh_CallSetUVs_xhGznZ6iubWLgUmOC8daogType(global::System.IntPtr thiz, int channel, global::System.IntPtr uvs, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Mesh_CallSetVertices_8SVQMDrqHKz8KuxxeLnZAwType(global::System.IntPtr thiz, global::System.IntPtr inVertices, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_Mesh_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(global::System.IntPtr x, global::System.IntPtr y, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_Mesh_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(global::System.IntPtr x, global::System.IntPtr y, global::System.IntPtr* reinteropException);
        /// <summary>
        /// The Mesh constructor, like those for MeshFilter and MeshRenderer, takes no arguments
        /// besides the exception slot.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Mesh_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate UnityEngine.HideFlags UnityEngine_Mesh_Property_get_hideFlagsType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Mesh_Property_get_nameType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        /// <summary>
        /// vertexCount returns an int. The vertices getter returns the whole collection as a single
        /// nint, not as a count and pointer pair.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int UnityEngine_Mesh_Property_get_vertexCountType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Mesh_Property_get_verticesType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Mesh_Property_set_hideFlagsType(global::System.IntPtr thiz, UnityEngine.HideFlags value, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Mesh_Property_set_nameType(global::System.IntPtr thiz, global::System.IntPtr value, global::System.IntPtr* reinteropException);
        /// <summary>
        /// The vertices setter takes an IntPtr, the same form as the SetVertices call. These are
        /// two separate entries with matching parameters.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Mesh_Property_set_verticesType(global::System.IntPtr thiz, global::System.IntPtr value, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MonoBehaviour_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int UnityEngine_MonoBehaviour_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        /// <summary>
        /// StartCoroutine takes the routine as an IntPtr and returns an nint for its result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MonoBehaviour_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType(global::System.IntPtr thiz, global::System.IntPtr routine, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_MonoBehaviour_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(global::System.IntPtr x, global::System.IntPtr y, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_MonoBehaviour_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(global::System.IntPtr x, global::System.IntPtr y, global::System.IntPtr* reinteropException);
        /// <summary>
        /// The enabled getter returns byte, and its setter takes a byte value. Booleans use the
        /// same single-byte form in both directions.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_MonoBehaviour_Property_get_enabledType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MonoBehaviour_Property_get_gameObjectType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate UnityEngine.HideFlags UnityEngine_MonoBehaviour_Property_get_hideFlagsType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MonoBehaviour_Property_get_nameType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_MonoBehaviour_Property_get_transformType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_MonoBehaviour_Property_set_enabledType(global::System.IntPtr thiz, byte value, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_MonoBehaviour_Property_set_hideFlagsType(global::System.IntPtr thiz, UnityEngine.HideFlags value, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_MonoBehaviour_Property_set_nameType(global::System.IntPtr thiz, global::System.IntPtr value, global::System.IntPtr* reinteropException);
        /// <summary>
        /// Dispose for DownloadHandler has the same signature as the other Dispose delegates. Only
        /// the declaring type in its name separates them.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Networking_DownloadHandler_CallDispose_1B2M2Y8AsgTpgAmY7PhCfgType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        /// <summary>
        /// The add and remove entries for the completed event take the handler as an IntPtr value.
        /// They share a suffix because their parameter lists are the same.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Networking_UnityWebRequestAsyncOperation_Calladd_completed_89b__Riirtgd1Q5mmRzPojAType(global::System.IntPtr thiz, global::System.IntPtr value, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Networking_UnityWebRequestAsyncOperation_Callremove_completed_89b__Riirtgd1Q5mmRzPojAType(global::System.IntPtr thiz, global::System.IntPtr value, global::System.IntPtr* reinteropException);
        /// <summary>
        /// GetTexture is static and takes only a uri as an IntPtr. It has the same suffix and shape
        /// as the static Get delegate below.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Networking_UnityWebRequestTexture_CallGetTexture_Y2__l4HVQ8CbSg4jpXDip9AType(global::System.IntPtr uri, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Networking_UnityWebRequest_CallAbort_1B2M2Y8AsgTpgAmY7PhCfgType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Networking_UnityWebRequest_CallDispose_1B2M2Y8AsgTpgAmY7PhCfgType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        /// <summary>
        /// GetResponseHeader takes the header name as an IntPtr and returns an nint.
        /// GetResponseHeaders takes no name and returns the whole set as one nint.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Networking_UnityWebRequest_CallGetResponseHeader_wfPSjxsETIcebv8un8PGZwType(global::System.IntPtr thiz, global::System.IntPtr name, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Networking_UnityWebRequest_CallGetResponseHeaders_1B2M2Y8AsgTpgAmY7PhCfgType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        /// <summary>
        /// Get is static. Its uri argument and its nint result mirror GetTexture, although the two
        /// are declared on different types.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Networking_UnityWebRequest_CallGet_Y2__l4HVQ8CbSg4jpXDip9AType(global::System.IntPtr uri, global::System.IntPtr* reinteropException);
        /// <summary>
        /// SendWebRequest returns an nint, of the same pointer-sized form accepted as thiz by the
        /// add and remove entries for the completed event above.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Networking_UnityWebRequest_CallSendWebRequest_1B2M2Y8AsgTpgAmY7PhCfgType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        /// <summary>
        /// SetRequestHeader takes name then value, both as IntPtr. Passing them in reverse order
        /// would compile but swap their meaning.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void UnityEngine_Networking_UnityWebRequest_CallSetRequestHeader_tEfBle3aSdR47_HxLakNjwType(global::System.IntPtr thiz, global::System.IntPtr name, global::System.IntPtr value, global::System.IntPtr* reinteropException);
        /// <summary>
        /// This constructor takes four IntPtr arguments in a fixed order: url, method,
        /// downloadHandler, then uploadHandler. It returns the new request as an nint.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Networking_UnityWebRequest_Construct_N5nF6s7__PflIcgtgQgj6DAType(global::System.IntPtr url, global::System.IntPtr method, global::System.IntPtr downloadHandler, global::System.IntPtr uploadHandler, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Networking_UnityWebRequest_Property_get_downloadHandlerType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Networking_UnityWebRequest_Property_get_errorType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        /// <summary>
        /// isDone returns byte rather than bool, for the same single-byte agreement used by the
        /// other boolean results here.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte UnityEngine_Networking_UnityWebRequest_Property_get_isDoneType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Networking_UnityWebRequest_Property_get_methodType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        /// <summary>
        /// responseCode returns a 64-bit long, the only long result in this file. The return type
        /// must stay long so the full value crosses the boundary intact.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate long UnityEngine_Networking_UnityWebRequest_Property_get_responseCodeType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        /// <summary>
        /// Result is a nested enum returned by value as its underlying integer, like HideFlags.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate UnityEngine.Networking.UnityWebRequest.Result UnityEngine_Networking_UnityWebRequest_Property_get_resultType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
        /// <summary>
        /// The url getter returns an nint like the other string-valued getters. It is the last
        /// entry in this ordinal run.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint UnityEngine_Networking_UnityWebRequest_Property_get_urlType(global::System.IntPtr thiz, global::System.IntPtr* reinteropException);
    }
}
