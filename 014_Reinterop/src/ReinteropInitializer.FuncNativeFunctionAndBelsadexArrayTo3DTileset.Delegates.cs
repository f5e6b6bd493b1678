#if UNITY_IOS && !UNITY_EDITOR
#define REINTEROP_STATIC_INITIALIZER
#endif
using AOT;
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using Unity.Mathematics;
using Reinterop;

namespace Reinterop
{
    unsafe partial class ReinteropInitializer
    {
        private class Funcu__stcAS3lXeZrStajZs7AANativeFunction : IDisposable
        {
            [NonSerialized]
            private ImplementationHandle _callbackFunction;

            [DllImport("BelsadexForUnityNative", EntryPoint = "System_Funcu__stcAS3lXeZrStajZs7AA_DisposeCallback", CallingConvention = CallingConvention.Cdecl)]
            private static extern void System_Funcu__stcAS3lXeZrStajZs7AA_DisposeCallback(nint callbackFunction);

            [DllImport("BelsadexForUnityNative", EntryPoint = "System_Funcu__stcAS3lXeZrStajZs7AA_InvokeCallback", CallingConvention = CallingConvention.Cdecl)]
            private static extern unsafe nint System_Funcu__stcAS3lXeZrStajZs7AA_InvokeCallback(ImplementationHandle callbackFunction, nint arg, nint* reinteropException);

            public Funcu__stcAS3lXeZrStajZs7AANativeFunction(nint callbackFunction)
            {
                _callbackFunction = new ImplementationHandle(callbackFunction);
            }

            public void Dispose()
            {
                if (_callbackFunction != null && !_callbackFunction.IsInvalid)
                    _callbackFunction.Dispose();
                _callbackFunction = null;
            }

            public unsafe object Invoke(object arg)
            {
                if (_callbackFunction == null)
                    throw new ObjectDisposedException("Func");

                nint reinteropException = IntPtr.Zero;
                nint result = System_Funcu__stcAS3lXeZrStajZs7AA_InvokeCallback(_callbackFunction, ObjectHandleUtility.CreateHandle(arg), &reinteropException);
                if (reinteropException != IntPtr.Zero)
                    throw (Exception)ObjectHandleUtility.GetObjectAndFreeHandle(reinteropException);
                return ObjectHandleUtility.GetObjectAndFreeHandle(result);
            }

            internal class ImplementationHandle : SafeHandleZeroOrMinusOneIsInvalid
            {
                public ImplementationHandle(nint nativeImplementation) : base(true)
                {
                    SetHandle(nativeImplementation);
                }

                [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
                protected override bool ReleaseHandle()
                {
                    System_Funcu__stcAS3lXeZrStajZs7AA_DisposeCallback(handle);
                    return true;
                }
            }
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint BelsadexForUnity_Array10EgxpGTzCG1YTfWqwgLniw_Constructor_SizeType(int size);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint BelsadexForUnity_Array10EgxpGTzCG1YTfWqwgLniw_Property_get_ItemType(nint thiz, int index, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_Array10EgxpGTzCG1YTfWqwgLniw_Property_get_LengthType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void BelsadexForUnity_Array10EgxpGTzCG1YTfWqwgLniw_SetItemType(nint thiz, int index, nint value);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate nint BelsadexForUnity_Array11g__zxvFq4T2Le_MrgpawSg_Constructor_SizeType(int size);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint BelsadexForUnity_Array11g__zxvFq4T2Le_MrgpawSg_Property_get_ItemType(nint thiz, int index, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_Array11g__zxvFq4T2Le_MrgpawSg_Property_get_LengthType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void BelsadexForUnity_Array11g__zxvFq4T2Le_MrgpawSg_SetItemType(nint thiz, int index, nint value);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate nint BelsadexForUnity_Array15cYXJenC2831by5N6skAPw_Constructor_SizeType(int size);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint BelsadexForUnity_Array15cYXJenC2831by5N6skAPw_Property_get_ItemType(nint thiz, int index, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_Array15cYXJenC2831by5N6skAPw_Property_get_LengthType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void BelsadexForUnity_Array15cYXJenC2831by5N6skAPw_SetItemType(nint thiz, int index, nint value);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate nint BelsadexForUnity_Array18__EDS9mWrTPUCwv1MlTGhg_Constructor_SizeType(int size);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint BelsadexForUnity_Array18__EDS9mWrTPUCwv1MlTGhg_Property_get_ItemType(nint thiz, int index, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_Array18__EDS9mWrTPUCwv1MlTGhg_Property_get_LengthType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void BelsadexForUnity_Array18__EDS9mWrTPUCwv1MlTGhg_SetItemType(nint thiz, int index, nint value);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate nint BelsadexForUnity_Array1H1UZCBm__Pf6NnqpE7xQ8NQ_Constructor_SizeType(int size);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint BelsadexForUnity_Array1H1UZCBm__Pf6NnqpE7xQ8NQ_Property_get_ItemType(nint thiz, int index, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_Array1H1UZCBm__Pf6NnqpE7xQ8NQ_Property_get_LengthType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void BelsadexForUnity_Array1H1UZCBm__Pf6NnqpE7xQ8NQ_SetItemType(nint thiz, int index, nint value);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate nint BelsadexForUnity_Array1ZGDJSmHIWkpdZUA2__x4YSg_Constructor_SizeType(int size);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint BelsadexForUnity_Array1ZGDJSmHIWkpdZUA2__x4YSg_Property_get_ItemType(nint thiz, int index, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_Array1ZGDJSmHIWkpdZUA2__x4YSg_Property_get_LengthType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void BelsadexForUnity_Array1ZGDJSmHIWkpdZUA2__x4YSg_SetItemType(nint thiz, int index, nint value);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate nint BelsadexForUnity_Array1kNiDVzSGuzF8qqiZrHNiBQ_Constructor_SizeType(int size);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint BelsadexForUnity_Array1kNiDVzSGuzF8qqiZrHNiBQ_Property_get_ItemType(nint thiz, int index, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_Array1kNiDVzSGuzF8qqiZrHNiBQ_Property_get_LengthType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void BelsadexForUnity_Array1kNiDVzSGuzF8qqiZrHNiBQ_SetItemType(nint thiz, int index, nint value);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate nint BelsadexForUnity_Array1z_rdtaHehbYFGG7_o6BG8A_Constructor_SizeType(int size);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint BelsadexForUnity_Array1z_rdtaHehbYFGG7_o6BG8A_Property_get_ItemType(nint thiz, int index, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_Array1z_rdtaHehbYFGG7_o6BG8A_Property_get_LengthType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void BelsadexForUnity_Array1z_rdtaHehbYFGG7_o6BG8A_SetItemType(nint thiz, int index, nint value);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint BelsadexForUnity_Belsadex3DTile_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint BelsadexForUnity_Belsadex3DTile_Field_get__pTileEllipsoidType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint BelsadexForUnity_Belsadex3DTile_Field_get__pTileType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTile_Field_get__transformType(nint thiz, double4x4* pReturnValue, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTile_Field_set__pTileEllipsoidType(nint thiz, nint value, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTile_Field_set__pTileType(nint thiz, nint value, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTile_Field_set__transformType(nint thiz, double4x4* value, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint BelsadexForUnity_Belsadex3DTilesetLoadFailureDetails_Construct_lQ2_FlEU3TadAE4hjbl4MwType(nint tileset, BelsadexForUnity.Belsadex3DTilesetLoadType type, long httpStatusCode, nint message, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_CallBroadcastBelsadex3DTilesetLoadFailure_EA9gid9gf99C0Ye5ZgnZYwType(nint details, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_CallBroadcastNewGameObjectCreated_PB2O3_b6vvn_5vRyfrXK8gType(nint thiz, nint go, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint BelsadexForUnity_Belsadex3DTileset_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int BelsadexForUnity_Belsadex3DTileset_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_CallRecreateTileset_1B2M2Y8AsgTpgAmY7PhCfgType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint BelsadexForUnity_Belsadex3DTileset_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType(nint thiz, nint routine, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_Belsadex3DTileset_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType(nint x, nint y, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_Belsadex3DTileset_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType(nint x, nint y, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint BelsadexForUnity_Belsadex3DTileset_Construct_1B2M2Y8AsgTpgAmY7PhCfgType(nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate nint BelsadexForUnity_Belsadex3DTileset_Property_get_NativeImplementationType(nint thiz);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_Belsadex3DTileset_Property_get_createPhysicsMeshesType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate float BelsadexForUnity_Belsadex3DTileset_Property_get_culledScreenSpaceErrorType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_Belsadex3DTileset_Property_get_enableFogCullingType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_Belsadex3DTileset_Property_get_enableFrustumCullingType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_Belsadex3DTileset_Property_get_enabledType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_Belsadex3DTileset_Property_get_enforceCulledScreenSpaceErrorType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_Belsadex3DTileset_Property_get_forbidHolesType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint BelsadexForUnity_Belsadex3DTileset_Property_get_gameObjectType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_Belsadex3DTileset_Property_get_generateSmoothNormalsType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate UnityEngine.HideFlags BelsadexForUnity_Belsadex3DTileset_Property_get_hideFlagsType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_Belsadex3DTileset_Property_get_ignoreKhrMaterialsUnlitType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint BelsadexForUnity_Belsadex3DTileset_Property_get_ionAccessTokenType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate long BelsadexForUnity_Belsadex3DTileset_Property_get_ionAssetIDType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint BelsadexForUnity_Belsadex3DTileset_Property_get_ionServerType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate uint BelsadexForUnity_Belsadex3DTileset_Property_get_loadingDescendantLimitType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_Belsadex3DTileset_Property_get_logSelectionStatsType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate long BelsadexForUnity_Belsadex3DTileset_Property_get_maximumCachedBytesType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate float BelsadexForUnity_Belsadex3DTileset_Property_get_maximumScreenSpaceErrorType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate uint BelsadexForUnity_Belsadex3DTileset_Property_get_maximumSimultaneousTileLoadsType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint BelsadexForUnity_Belsadex3DTileset_Property_get_nameType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint BelsadexForUnity_Belsadex3DTileset_Property_get_opaqueMaterialType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_Belsadex3DTileset_Property_get_preloadAncestorsType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_Belsadex3DTileset_Property_get_preloadSiblingsType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_Belsadex3DTileset_Property_get_previousSuspendUpdateType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_Belsadex3DTileset_Property_get_showCreditsOnScreenType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_Belsadex3DTileset_Property_get_showTilesInHierarchyType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_Belsadex3DTileset_Property_get_suspendUpdateType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate BelsadexForUnity.BelsadexDataSource BelsadexForUnity_Belsadex3DTileset_Property_get_tilesetSourceType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint BelsadexForUnity_Belsadex3DTileset_Property_get_transformType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate byte BelsadexForUnity_Belsadex3DTileset_Property_get_updateInEditorType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate nint BelsadexForUnity_Belsadex3DTileset_Property_get_urlType(nint thiz, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_createPhysicsMeshesType(nint thiz, byte value, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_culledScreenSpaceErrorType(nint thiz, float value, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_enableFogCullingType(nint thiz, byte value, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_enableFrustumCullingType(nint thiz, byte value, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_enabledType(nint thiz, byte value, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_enforceCulledScreenSpaceErrorType(nint thiz, byte value, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_forbidHolesType(nint thiz, byte value, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_generateSmoothNormalsType(nint thiz, byte value, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_hideFlagsType(nint thiz, UnityEngine.HideFlags value, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_ignoreKhrMaterialsUnlitType(nint thiz, byte value, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_ionAccessTokenType(nint thiz, nint value, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_ionAssetIDType(nint thiz, long value, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_ionServerType(nint thiz, nint value, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_loadingDescendantLimitType(nint thiz, uint value, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_logSelectionStatsType(nint thiz, byte value, nint* reinteropException);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void BelsadexForUnity_Belsadex3DTileset_Property_set_maximumCachedBytesType(nint thiz, long value, nint* reinteropException);

    }
}
