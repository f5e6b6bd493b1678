/*
 * Exposes Unity component, game-object and logging operations as static callbacks that native code
 * can call, with every managed object passed across as an nint handle. Each callback turns its
 * handle arguments back into objects with ObjectHandleUtility.GetObjectFromHandle, casts them to
 * the expected Unity type and makes one engine call. Object results are wrapped in a handle with
 * CreateHandle. Any exception, including a cast of a handle to the wrong type, is written as a
 * handle through the reinteropException pointer, and the callback then returns 0 or default, so
 * native callers must check that slot.
 */
using System;
using AOT;
using Unity.Mathematics;


namespace Reinterop
{
    unsafe partial class ReinteropInitializer
    {
        /// <summary>
        /// Compares two handles' targets for inequality and answers 1 for "different" and 0 for
        /// "same". It returns a byte rather than bool so the result has a fixed one-byte layout on
        /// the native side.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Component_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static byte UnityEngine_Component_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(nint _x, nint _y, nint* reinteropException)
        {
            // Each callback in this class catches every exception and reports it through the
            // pointer instead of letting it propagate. The slot is written only in the catch
            // branch, so the caller must clear it before the call to tell success from failure.
            try
            {
                // Both operands are cast to UnityEngine.Object, so Unity's overloaded != is used
                // instead of plain reference comparison. Under that operator a destroyed object
                // compares equal to null. Example: a handle to a destroyed component compared with
                // a handle to null yields 0. Two handles to the same live component also yield 0.
                return ((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(_x)) != ((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(_y)) ? (byte)1 : (byte)0;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // A failure returns 0, which also means "equal", so only the exception slot
                // distinguishes the two outcomes.
                return 0;
            }
        }

        /// <summary>
        /// Returns a handle to the GameObject that owns the component behind _thiz.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Component_Property_get_gameObjectType))]
        private static nint UnityEngine_Component_Property_get_gameObject(nint _thiz, nint* reinteropException)
        {
            try
            {
                // The target is cast to Component, so passing a handle to a GameObject or any
                // non-component raises InvalidCastException. That exception is reported through
                // the slot, and no handle is created for a result.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)ObjectHandleUtility.GetObjectFromHandle(_thiz)).gameObject);
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // 0 is returned in place of a handle, so callers must not treat the result as a
                // valid object when the slot is set.
                return 0;
            }
        }

        /// <summary>
        /// Reads the component's hideFlags and returns the enum by value, so no handle is created
        /// for the result.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Component_Property_get_hideFlagsType))]
        private static UnityEngine.HideFlags UnityEngine_Component_Property_get_hideFlags(nint _thiz, nint* reinteropException)
        {
            try
            {
                // The inner cast to Component comes first and enforces that the handle names a
                // component. A handle to a GameObject is rejected here even though GameObject also
                // has hideFlags. The outer cast to Object reaches the property declared on the
                // base type.
                return ((UnityEngine.Object)((UnityEngine.Component)ObjectHandleUtility.GetObjectFromHandle(_thiz))).hideFlags;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                // default for HideFlags is None (0), which is also a valid flag value, so the
                // exception slot is the only sign of failure.
                return default;
            }
        }

        /// <summary>
        /// Returns the component's name as a handle to a managed string rather than as native
        /// characters. The native side must read the string back through the handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Component_Property_get_nameType))]
        private static nint UnityEngine_Component_Property_get_name(nint _thiz, nint* reinteropException)
        {
            try
            {
                // The name comes from the base UnityEngine.Object, reached by the same
                // Component-then-Object cast sequence used for hideFlags.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Object)((UnityEngine.Component)ObjectHandleUtility.GetObjectFromHandle(_thiz))).name);
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Returns a handle to the Transform attached to the component's GameObject.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Component_Property_get_transformType))]
        private static nint UnityEngine_Component_Property_get_transform(nint _thiz, nint* reinteropException)
        {
            try
            {
                // Every component has a Transform through its GameObject, so on a successful cast
                // this result is not expected to be missing.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)ObjectHandleUtility.GetObjectFromHandle(_thiz)).transform);
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Writes the component's hideFlags. The flags value arrives directly as the enum, not as a
        /// handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Component_Property_set_hideFlagsType))]
        private static void UnityEngine_Component_Property_set_hideFlags(nint _thiz, UnityEngine.HideFlags value, nint* reinteropException)
        {
            // The method returns nothing, so a caller can detect failure only by inspecting the
            // exception slot afterwards.
            try
            {
                ((UnityEngine.Object)((UnityEngine.Component)ObjectHandleUtility.GetObjectFromHandle(_thiz))).hideFlags = value;
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Sets the component's name from value, which is a handle to a managed string rather than
        /// a native string pointer.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Component_Property_set_nameType))]
        private static void UnityEngine_Component_Property_set_name(nint _thiz, nint value, nint* reinteropException)
        {
            // The receiver cast is evaluated first, then the string cast, then the setter runs. If
            // value does not refer to a string, InvalidCastException is raised before assignment
            // and the name stays unchanged.
            try
            {
                ((UnityEngine.Object)((UnityEngine.Component)ObjectHandleUtility.GetObjectFromHandle(_thiz))).name = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Writes the object behind message to the Unity console at normal log level.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Debug_CallLog_FA05wu8x__otZNsgdHTnU9AType))]
        private static void UnityEngine_Debug_CallLog_FA05wu8x__otZNsgdHTnU9A(nint message, nint* reinteropException)
        {
            try
            {
                // The object is passed to Debug.Log uncast, so a handle to any type is accepted
                // and Unity formats it for display. No cast here can fail.
                UnityEngine.Debug.Log(ObjectHandleUtility.GetObjectFromHandle(message));
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Writes the object behind message to the Unity console as an error. Apart from the level,
        /// it follows the same rules as the plain log callback.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Debug_CallLogError_FA05wu8x__otZNsgdHTnU9AType))]
        private static void UnityEngine_Debug_CallLogError_FA05wu8x__otZNsgdHTnU9A(nint message, nint* reinteropException)
        {
            try
            {
                UnityEngine.Debug.LogError(ObjectHandleUtility.GetObjectFromHandle(message));
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Writes the object behind message to the Unity console as a warning, with the same handle
        /// rules as the other log callbacks.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_Debug_CallLogWarning_FA05wu8x__otZNsgdHTnU9AType))]
        private static void UnityEngine_Debug_CallLogWarning_FA05wu8x__otZNsgdHTnU9A(nint message, nint* reinteropException)
        {
            try
            {
                UnityEngine.Debug.LogWarning(ObjectHandleUtility.GetObjectFromHandle(message));
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            }
        }

        /// <summary>
        /// Adds a new MeshCollider to the GameObject behind _thiz and returns a handle to it.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallAddComponent_9Dl3F62kv4jRdRrSCaAhWgType))]
        private static nint UnityEngine_GameObject_CallAddComponent_9Dl3F62kv4jRdRrSCaAhWg(nint _thiz, nint* reinteropException)
        {
            try
            {
                // _thiz must name a GameObject; a handle to a Component fails the cast. Each call
                // performs a fresh AddComponent, so calling twice adds two colliders unless Unity
                // refuses a duplicate.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).AddComponent<UnityEngine.MeshCollider>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Adds a new component of the type named in the type argument and returns its handle. It
        /// follows the same cast and failure rules as the other AddComponent callbacks.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallAddComponent_bqVePTBqqV2QqVo4ESth7QType))]
        private static nint UnityEngine_GameObject_CallAddComponent_bqVePTBqqV2QqVo4ESth7Q(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).AddComponent<BelsadexForUnity.BelsadexGeoreference>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Adds a component of the type named in the type argument to the GameObject behind _thiz
        /// and returns a handle to the new instance.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallAddComponent_cgILpkZPip9MNREZc7j5sAType))]
        private static nint UnityEngine_GameObject_CallAddComponent_cgILpkZPip9MNREZc7j5sA(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).AddComponent<BelsadexForUnity.BelsadexMetadata>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Adds a component of the type named in the type argument; repeated calls add further
        /// instances rather than reusing an existing one.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallAddComponent_jKezPd1C5klHWmgOl3TpSgType))]
        private static nint UnityEngine_GameObject_CallAddComponent_jKezPd1C5klHWmgOl3TpSg(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).AddComponent<BelsadexForUnity.BelsadexCreditSystem>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Adds a component of the type named in the type argument and returns a handle to it, or 0
        /// with the exception slot set on failure.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallAddComponent_kHO1FlHzBtTx__KiumABg0gType))]
        private static nint UnityEngine_GameObject_CallAddComponent_kHO1FlHzBtTx__KiumABg0g(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).AddComponent<BelsadexForUnity.BelsadexModelMetadata>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Adds a MeshFilter to the GameObject behind _thiz and returns a handle to the added
        /// component.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallAddComponent_NF_PuZoAY7qn_PtfB0gOuAType))]
        private static nint UnityEngine_GameObject_CallAddComponent_NF_PuZoAY7qn_PtfB0gOuA(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).AddComponent<UnityEngine.MeshFilter>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Adds a component of the type named in the type argument to the GameObject behind _thiz
        /// and returns a handle to it.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallAddComponent_NuZsWWrRz5eMwjHbcVsVwAType))]
        private static nint UnityEngine_GameObject_CallAddComponent_NuZsWWrRz5eMwjHbcVsVwA(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).AddComponent<BelsadexForUnity.BelsadexPointCloudRenderer>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Adds a MeshRenderer to the GameObject behind _thiz and returns a handle to the added
        /// component.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallAddComponent_PYIqvoB6xIJFucZLpuXW4gType))]
        private static nint UnityEngine_GameObject_CallAddComponent_PYIqvoB6xIJFucZLpuXW4g(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).AddComponent<UnityEngine.MeshRenderer>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Adds a component of the type named in the type argument and returns a handle to it.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallAddComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
        private static nint UnityEngine_GameObject_CallAddComponent_rQkkHgP4S0DBS3JoaG7KAw(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).AddComponent<BelsadexForUnity.BelsadexPrimitiveFeatures>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Adds a component of the type named in the type argument to the GameObject behind _thiz
        /// and returns a handle to it.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallAddComponent_z_rdtaHehbYFGG7_o6BG8AType))]
        private static nint UnityEngine_GameObject_CallAddComponent_z_rdtaHehbYFGG7_o6BG8A(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).AddComponent<BelsadexForUnity.BelsadexGlobeAnchor>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Looks up all active GameObjects carrying the tag behind the tag handle. It is static, so
        /// unlike the other GameObject callbacks it takes no _thiz.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallFindGameObjectsWithTag_X3GzO_w9lbBwSL5__E4yHEAType))]
        private static nint UnityEngine_GameObject_CallFindGameObjectsWithTag_X3GzO_w9lbBwSL5__E4yHEA(nint tag, nint* reinteropException)
        {
            try
            {
                // The whole result array is wrapped as one handle, not one handle per element. No
                // matches yields an empty array. A tag that is not defined in the project makes
                // Unity throw, and that exception is reported through the slot.
                return ObjectHandleUtility.CreateHandle(UnityEngine.GameObject.FindGameObjectsWithTag((string)ObjectHandleUtility.GetObjectFromHandle(tag)));
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Finds the first component of the type named in the type argument on the GameObject
        /// behind _thiz and returns a handle to it.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponent_0EgxpGTzCG1YTfWqwgLniwType))]
        private static nint UnityEngine_GameObject_CallGetComponent_0EgxpGTzCG1YTfWqwgLniw(nint _thiz, nint* reinteropException)
        {
            try
            {
                // When the GameObject has no such component, GetComponent yields null and that
                // null is what gets passed to CreateHandle. A missing component is therefore not
                // reported as an exception.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).GetComponent<BelsadexForUnity.Belsadex3DTileset>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Returns a handle to the first component of the type named in the type argument,
        /// searching only the GameObject itself.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponent_6Whoj_6qM2__sUah3I8fbaAType))]
        private static nint UnityEngine_GameObject_CallGetComponent_6Whoj_6qM2__sUah3I8fbaA(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).GetComponent<BelsadexForUnity.BelsadexUrlTemplateRasterOverlay>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Looks up a component of the type named in the type argument on this GameObject only;
        /// children and parents are not searched.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponent_a430lQ0omIr32Y9qAs_ZdwType))]
        private static nint UnityEngine_GameObject_CallGetComponent_a430lQ0omIr32Y9qAs_Zdw(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).GetComponent<BelsadexForUnity.BelsadexCartographicPolygon>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Returns a handle to the component of the type named in the type argument, or whatever
        /// CreateHandle makes of null when it is absent.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponent_BAtcoWNWVoAVplmna6OgsQType))]
        private static nint UnityEngine_GameObject_CallGetComponent_BAtcoWNWVoAVplmna6OgsQ(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).GetComponent<BelsadexForUnity.BelsadexIonRasterOverlay>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Searches only the GameObject itself. The parent search for the same type is done by the
        /// GetComponentInParent callback.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponent_bqVePTBqqV2QqVo4ESth7QType))]
        private static nint UnityEngine_GameObject_CallGetComponent_bqVePTBqqV2QqVo4ESth7Q(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).GetComponent<BelsadexForUnity.BelsadexGeoreference>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Returns a handle to the first matching component of the type named in the type argument
        /// on the GameObject behind _thiz.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponent_ceANxxBRdEpPcfCIAtIDbwType))]
        private static nint UnityEngine_GameObject_CallGetComponent_ceANxxBRdEpPcfCIAtIDbw(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).GetComponent<BelsadexForUnity.BelsadexWebMapServiceRasterOverlay>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Searches only the GameObject itself for the type named in the type argument. The parent
        /// search is done by its GetComponentInParent counterpart.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponent_cgILpkZPip9MNREZc7j5sAType))]
        private static nint UnityEngine_GameObject_CallGetComponent_cgILpkZPip9MNREZc7j5sA(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).GetComponent<BelsadexForUnity.BelsadexMetadata>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Returns a handle to the first component of the type named in the type argument on the
        /// GameObject, searching the object itself only.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponent_D9Lae__zo_r27FE__dPPON_QType))]
        private static nint UnityEngine_GameObject_CallGetComponent_D9Lae__zo_r27FE__dPPON_Q(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).GetComponent<BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Returns only the first matching component. The GetComponents callback for the same type
        /// returns all of them as an array.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponent_H1UZCBm__Pf6NnqpE7xQ8NQType))]
        private static nint UnityEngine_GameObject_CallGetComponent_H1UZCBm__Pf6NnqpE7xQ8NQ(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).GetComponent<BelsadexForUnity.BelsadexRasterOverlay>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Returns a handle to the first component of the type named in the type argument on the
        /// GameObject behind _thiz.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponent_h3Dg1fHhPAsIOJVZ_EBQ0QType))]
        private static nint UnityEngine_GameObject_CallGetComponent_h3Dg1fHhPAsIOJVZ_EBQ0Q(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).GetComponent<BelsadexForUnity.BelsadexAzureMapsRasterOverlay>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Finds the first component of the type named in the type argument on the GameObject
        /// itself.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponent_Is4miIX63ogCDpU56JfOjwType))]
        private static nint UnityEngine_GameObject_CallGetComponent_Is4miIX63ogCDpU56JfOjw(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).GetComponent<BelsadexForUnity.BelsadexPolygonRasterOverlay>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Looks up the component type whose instance the matching AddComponent callback above
        /// creates, returning a handle to the existing one.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponent_kHO1FlHzBtTx__KiumABg0gType))]
        private static nint UnityEngine_GameObject_CallGetComponent_kHO1FlHzBtTx__KiumABg0g(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).GetComponent<BelsadexForUnity.BelsadexModelMetadata>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Returns a handle to the GameObject's MeshFilter; a GameObject without one yields null
        /// before handle creation.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponent_NF_PuZoAY7qn_PtfB0gOuAType))]
        private static nint UnityEngine_GameObject_CallGetComponent_NF_PuZoAY7qn_PtfB0gOuA(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).GetComponent<UnityEngine.MeshFilter>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Returns a handle to the GameObject's MeshRenderer, with null passed to CreateHandle if
        /// none is attached.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponent_PYIqvoB6xIJFucZLpuXW4gType))]
        private static nint UnityEngine_GameObject_CallGetComponent_PYIqvoB6xIJFucZLpuXW4g(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).GetComponent<UnityEngine.MeshRenderer>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Returns a handle to the existing component of the type named in the type argument, the
        /// one the matching AddComponent callback adds.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
        private static nint UnityEngine_GameObject_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).GetComponent<BelsadexForUnity.BelsadexPrimitiveFeatures>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Returns a handle to the first component of the type named in the type argument on the
        /// GameObject itself.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponent_xszYH1Pc7IFeB_VsZOpLAgType))]
        private static nint UnityEngine_GameObject_CallGetComponent_xszYH1Pc7IFeB_VsZOpLAg(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).GetComponent<BelsadexForUnity.BelsadexBingMapsRasterOverlay>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Finds the first component of the type named in the type argument on the GameObject
        /// behind _thiz.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponent_xv03rkZpw_Znk_k8us1wKwType))]
        private static nint UnityEngine_GameObject_CallGetComponent_xv03rkZpw_Znk_k8us1wKw(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).GetComponent<BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Looks only at the GameObject itself. The array-returning GetComponentsInChildren
        /// callbacks cover its descendants.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponent_z_rdtaHehbYFGG7_o6BG8AType))]
        private static nint UnityEngine_GameObject_CallGetComponent_z_rdtaHehbYFGG7_o6BG8A(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).GetComponent<BelsadexForUnity.BelsadexGlobeAnchor>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Returns a handle to the first component of the type named in the type argument on the
        /// GameObject behind _thiz.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponent_zSXCS__EpLjNvbypxgiLwTwType))]
        private static nint UnityEngine_GameObject_CallGetComponent_zSXCS__EpLjNvbypxgiLwTw(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).GetComponent<BelsadexForUnity.BelsadexTileMapServiceRasterOverlay>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Searches the GameObject itself first, then each parent upward, and returns the first
        /// match found as a handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponentInParent_bqVePTBqqV2QqVo4ESth7QType))]
        private static nint UnityEngine_GameObject_CallGetComponentInParent_bqVePTBqqV2QqVo4ESth7Q(nint _thiz, nint* reinteropException)
        {
            try
            {
                // Uses the parameterless overload, which does not consider inactive objects. Null
                // is passed to CreateHandle when no object in the chain has the component.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).GetComponentInParent<BelsadexForUnity.BelsadexGeoreference>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Walks from the GameObject up through its parents for the type named in the type argument
        /// and returns the nearest match as a handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponentInParent_cgILpkZPip9MNREZc7j5sAType))]
        private static nint UnityEngine_GameObject_CallGetComponentInParent_cgILpkZPip9MNREZc7j5sA(nint _thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).GetComponentInParent<BelsadexForUnity.BelsadexMetadata>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Returns every component of the type named in the type argument on the GameObject itself,
        /// as a single handle to an array.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponents_H1UZCBm__Pf6NnqpE7xQ8NQType))]
        private static nint UnityEngine_GameObject_CallGetComponents_H1UZCBm__Pf6NnqpE7xQ8NQ(nint _thiz, nint* reinteropException)
        {
            try
            {
                // An object with no matches gives an empty array rather than null. Example: two
                // attached instances produce a two-element array behind one handle.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).GetComponents<BelsadexForUnity.BelsadexRasterOverlay>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Collects matching components from the GameObject and all its descendants into one array
        /// and returns a handle to that array.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponentsInChildren_0EgxpGTzCG1YTfWqwgLniwType))]
        private static nint UnityEngine_GameObject_CallGetComponentsInChildren_0EgxpGTzCG1YTfWqwgLniw(nint _thiz, nint* reinteropException)
        {
            try
            {
                // The parameterless overload leaves out components on inactive GameObjects.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).GetComponentsInChildren<BelsadexForUnity.Belsadex3DTileset>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Collects the type named in the type argument from the GameObject and its descendants.
        /// The caller chooses whether inactive objects are included.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponentsInChildren_STJODArO5i8B0kejx7otTAType))]
        private static nint UnityEngine_GameObject_CallGetComponentsInChildren_STJODArO5i8B0kejx7otTA(nint _thiz, byte includeInactive, nint* reinteropException)
        {
            try
            {
                // The byte flag is read as C truthiness: 0 means false and any other value means
                // true. Example: 1 or 2 both include inactive objects.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).GetComponentsInChildren<BelsadexForUnity.BelsadexGlobeAnchor>(includeInactive != 0));
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }

        /// <summary>
        /// Collects the same component type as the callback above but without a flag, so inactive
        /// objects are always left out.
        /// </summary>
        [MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponentsInChildren_z_rdtaHehbYFGG7_o6BG8AType))]
        private static nint UnityEngine_GameObject_CallGetComponentsInChildren_z_rdtaHehbYFGG7_o6BG8A(nint _thiz, nint* reinteropException)
        {
            try
            {
                // The array is returned as one handle; an empty hierarchy match still produces an
                // array, not null.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(_thiz)).GetComponentsInChildren<BelsadexForUnity.BelsadexGlobeAnchor>());
            }
            catch (Exception ex)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(ex);
                return 0;
            }
        }
    }
}
