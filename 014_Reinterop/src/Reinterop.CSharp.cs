/*
 * Exposes a set of UnityEngine GameObject, Material, Matrix4x4 and Mesh operations as static
 * callbacks that native code can call through function pointers. Each one is marked
 * MonoPInvokeCallback with a matching delegate type so it stays callable under ahead-of-time
 * compilation. Managed references never cross directly: each reference argument arrives as an nint
 * handle that ObjectHandleUtility.GetObjectFromHandle resolves and the code casts, and each
 * reference result is wrapped into a handle with CreateHandle. Booleans travel as bytes, structs
 * travel by pointer, and enums pass by value. Every callback catches any exception and stores a
 * handle to it through the reinteropException pointer, so the caller must check that slot to tell
 * a failure from a genuine zero result.
 */
using System;
using System.Runtime.CompilerServices;

namespace Reinterop
{
    internal partial class ReinteropInitializer
    {
        /// <summary>
        /// The attribute names a delegate type that describes how native code calls this method. If
        /// a parameter is added, removed or retyped here, that delegate has to change the same way,
        /// or native callers will pass arguments that no longer line up.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetComponentsInParent_5cYXJenC2831by5N6skAPwType))]
        private unsafe static nint UnityEngine_GameObject_CallGetComponentsInParent_5cYXJenC2831by5N6skAPw(nint thiz, nint* reinteropException)
        {
            // The handle lookup and the cast both sit inside the try. A handle that resolves to
            // something other than a GameObject raises InvalidCastException, which is reported
            // through reinteropException instead of propagating out of the callback.
            try
            {
                // This returns a handle to a new managed array of the BelsadexTileExcluder
                // components found on this object and its ancestors. With the default overload,
                // components on inactive objects are left out. An empty result is still an array,
                // not a zero handle.
                return ObjectHandleUtility.CreateHandle(((global::UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetComponentsInParent<global::BelsadexForUnity.BelsadexTileExcluder>());
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // The exception slot is written only in this catch and never cleared on success. A
                // caller that reads it afterwards to detect failure must set it to zero before the
                // call, or a stale value would look like a new error.
                return (nint)0;
            }
        }
        /// <summary>
        /// GetInstanceID returns the engine's integer identifier for the object. It crosses as a
        /// plain int, so no handle is created for the result.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private unsafe static int UnityEngine_GameObject_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(nint thiz, nint* reinteropException)
        {
            try
            {
                return ((global::UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // Failure returns 0 here, but only the exception slot marks a call as failed; this
                // value alone is not a reliable signal.
                return (int)0;
            }
        }
        /// <summary>
        /// Both operands are cast to UnityEngine.Object rather than GameObject, so Unity's
        /// overloaded == is used. That operator also treats a destroyed object as equal to null.
        /// For example, two handles to the same live GameObject give 1.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_GameObject_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private unsafe static byte UnityEngine_GameObject_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(nint x, nint y, nint* reinteropException)
        {
            try
            {
                // The bool is narrowed to a byte, 1 for equal and 0 otherwise, because booleans
                // cross this boundary as bytes.
                return ((global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x)) == ((global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // A failed comparison returns 0, which means the same as "not equal", so the
                // exception slot has to be checked before a 0 can be trusted.
                return (byte)0;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_GameObject_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private unsafe static byte UnityEngine_GameObject_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(nint x, nint y, nint* reinteropException)
        {
            try
            {
                // Inequality calls Unity's != directly instead of negating the equality callback,
                // so one crossing gives the answer. A GameObject handle compared with itself gives
                // 0 here.
                return ((global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x)) != ((global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // Here the failure value 0 reads as "equal", the opposite of what the equality
                // callback's failure 0 means. Callers therefore cannot treat either value as a
                // safe default and must read the exception slot first.
                return (byte)0;
            }
        }
        /// <summary>
        /// The byte flag becomes a bool through value != 0. Any nonzero byte, for example 2 or 255,
        /// activates the object, and only 0 deactivates it.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_GameObject_CallSetActive_5DHWh79LLGX72UsSrgy12QType))]
        private unsafe static void UnityEngine_GameObject_CallSetActive_5DHWh79LLGX72UsSrgy12Q(nint thiz, byte value, nint* reinteropException)
        {
            try
            {
                ((global::UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetActive(value != (byte)0);
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// The parameterless GameObject constructor places the new object in the active scene
        /// before CreateHandle runs. If wrapping the object were to fail, the GameObject would
        /// still exist in the scene even though an exception is reported.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_GameObject_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private unsafe static nint UnityEngine_GameObject_Construct_1B2M2Y8AsgTpgAmY7PhCfg(nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(new global::UnityEngine.GameObject());
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return (nint)0;
            }
        }
        /// <summary>
        /// The name handle is resolved and cast to string before the constructor runs. A handle to
        /// any other type throws InvalidCastException, and no GameObject is created.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_GameObject_Construct_wfPSjxsETIcebv8un8PGZwType))]
        private unsafe static nint UnityEngine_GameObject_Construct_wfPSjxsETIcebv8un8PGZw(nint name, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(new global::UnityEngine.GameObject((string)ObjectHandleUtility.GetObjectFromHandle(name)));
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return (nint)0;
            }
        }
        /// <summary>
        /// activeInHierarchy is false when the object itself or any of its ancestors is inactive,
        /// so it can differ from what was last passed to the SetActive callback. For example, an
        /// active child under an inactive parent reads 0.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_GameObject_Property_get_activeInHierarchyType))]
        private unsafe static byte UnityEngine_GameObject_Property_get_activeInHierarchy(nint thiz, nint* reinteropException)
        {
            try
            {
                return ((global::UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(thiz)).activeInHierarchy ? (byte)1 : (byte)0;
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return (byte)0;
            }
        }
        /// <summary>
        /// The HideFlags enum crosses by value as its underlying integer, so no handle is needed.
        /// The failure value (HideFlags)0 is the same as "no flags set", so it cannot be told apart
        /// from a real result without the exception slot.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_GameObject_Property_get_hideFlagsType))]
        private unsafe static global::UnityEngine.HideFlags UnityEngine_GameObject_Property_get_hideFlags(nint thiz, nint* reinteropException)
        {
            try
            {
                return ((global::UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return (global::UnityEngine.HideFlags)0;
            }
        }
        /// <summary>
        /// The layer crosses as a plain int index. A failure returns 0, which is also the index of
        /// Unity's default layer.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_GameObject_Property_get_layerType))]
        private unsafe static int UnityEngine_GameObject_Property_get_layer(nint thiz, nint* reinteropException)
        {
            try
            {
                return ((global::UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(thiz)).layer;
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return (int)0;
            }
        }
        /// <summary>
        /// The name string is returned through a handle, and each read calls CreateHandle again
        /// rather than reusing an earlier handle.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_GameObject_Property_get_nameType))]
        private unsafe static nint UnityEngine_GameObject_Property_get_name(nint thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((global::UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(thiz)).name);
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return (nint)0;
            }
        }
        /// <summary>
        /// Every GameObject has exactly one Transform, so this read returns that component's handle
        /// instead of searching for a component that might be missing.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_GameObject_Property_get_transformType))]
        private unsafe static nint UnityEngine_GameObject_Property_get_transform(nint thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((global::UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(thiz)).transform);
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return (nint)0;
            }
        }
        /// <summary>
        /// The enum value is assigned as given with no check here, so combined flags pass through
        /// unchanged as a bit mask.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_GameObject_Property_set_hideFlagsType))]
        private unsafe static void UnityEngine_GameObject_Property_set_hideFlags(nint thiz, global::UnityEngine.HideFlags value, nint* reinteropException)
        {
            try
            {
                ((global::UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_GameObject_Property_set_layerType))]
        private unsafe static void UnityEngine_GameObject_Property_set_layer(nint thiz, int value, nint* reinteropException)
        {
            try
            {
                ((global::UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(thiz)).layer = value;
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// The value handle is resolved and cast before the assignment. A handle of the wrong type
        /// throws first and leaves the existing name unchanged.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_GameObject_Property_set_nameType))]
        private unsafe static void UnityEngine_GameObject_Property_set_name(nint thiz, nint value, nint* reinteropException)
        {
            try
            {
                ((global::UnityEngine.GameObject)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// ComputeCRC returns an int checksum of the material's state. As with the other int
        /// results, a failure also yields 0, so check the exception slot before comparing
        /// checksums.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Material_CallComputeCRC_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private unsafe static int UnityEngine_Material_CallComputeCRC_1B2M2Y8AsgTpgAmY7PhCfg(nint thiz, nint* reinteropException)
        {
            try
            {
                return ((global::UnityEngine.Material)ObjectHandleUtility.GetObjectFromHandle(thiz)).ComputeCRC();
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return (int)0;
            }
        }
        /// <summary>
        /// The keyword arrives as a string handle and is passed straight to DisableKeyword.
        /// Enabling and disabling are separate callbacks rather than one callback that takes a
        /// flag.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Material_CallDisableKeyword_OjhTXlNYqXjpgz6Nd_41__AType))]
        private unsafe static void UnityEngine_Material_CallDisableKeyword_OjhTXlNYqXjpgz6Nd_41__A(nint thiz, nint keyword, nint* reinteropException)
        {
            try
            {
                ((global::UnityEngine.Material)ObjectHandleUtility.GetObjectFromHandle(thiz)).DisableKeyword((string)ObjectHandleUtility.GetObjectFromHandle(keyword));
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Material_CallEnableKeyword_OjhTXlNYqXjpgz6Nd_41__AType))]
        private unsafe static void UnityEngine_Material_CallEnableKeyword_OjhTXlNYqXjpgz6Nd_41__A(nint thiz, nint keyword, nint* reinteropException)
        {
            try
            {
                ((global::UnityEngine.Material)ObjectHandleUtility.GetObjectFromHandle(thiz)).EnableKeyword((string)ObjectHandleUtility.GetObjectFromHandle(keyword));
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Material_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private unsafe static int UnityEngine_Material_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(nint thiz, nint* reinteropException)
        {
            try
            {
                return ((global::UnityEngine.Material)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return (int)0;
            }
        }
        /// <summary>
        /// The texture is looked up by an integer shader property ID rather than by a name string.
        /// The result goes back as a handle typed only as Texture, whatever its concrete subtype
        /// is.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Material_CallGetTexture_FH4N7HzmeU2VNRINVzNxBQType))]
        private unsafe static nint UnityEngine_Material_CallGetTexture_FH4N7HzmeU2VNRINVzNxBQ(nint thiz, int nameID, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Material)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetTexture(nameID));
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return (nint)0;
            }
        }
        /// <summary>
        /// The result comes back through the caller-supplied List&lt;int&gt;, reached by its
        /// handle, not through a return value. The native side has to pass a handle to an existing
        /// list and read that list after the call. A handle to anything other than List&lt;int&gt;
        /// fails the cast.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Material_CallGetTexturePropertyNameIDs_HlbsadfaizcXlyyoqQEA3QType))]
        private unsafe static void UnityEngine_Material_CallGetTexturePropertyNameIDs_HlbsadfaizcXlyyoqQEA3Q(nint thiz, nint outNames, nint* reinteropException)
        {
            try
            {
                ((global::UnityEngine.Material)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetTexturePropertyNameIDs((global::System.Collections.Generic.List<int>)ObjectHandleUtility.GetObjectFromHandle(outNames));
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// This is the same comparison as the GameObject equality callback, since both cast to
        /// UnityEngine.Object. The Material, Mesh and GameObject equality callbacks therefore give
        /// identical answers for any pair of Unity objects.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Material_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private unsafe static byte UnityEngine_Material_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(nint x, nint y, nint* reinteropException)
        {
            try
            {
                return ((global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x)) == ((global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return (byte)0;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Material_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private unsafe static byte UnityEngine_Material_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(nint x, nint y, nint* reinteropException)
        {
            try
            {
                return ((global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x)) != ((global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return (byte)0;
            }
        }
        /// <summary>
        /// Both the property ID and the float cross by value, so this call needs no handle other
        /// than the material itself.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Material_CallSetFloat_D__nDm70ZmOnS4ff1jXmV2gType))]
        private unsafe static void UnityEngine_Material_CallSetFloat_D__nDm70ZmOnS4ff1jXmV2g(nint thiz, int nameID, float value, nint* reinteropException)
        {
            try
            {
                ((global::UnityEngine.Material)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetFloat(nameID, value);
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// The value handle is cast to the Texture base class, so any Texture subtype is accepted
        /// as the new texture.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Material_CallSetTexture_RautZzWeb93ejEP2lTHyaQType))]
        private unsafe static void UnityEngine_Material_CallSetTexture_RautZzWeb93ejEP2lTHyaQ(nint thiz, int nameID, nint value, nint* reinteropException)
        {
            try
            {
                ((global::UnityEngine.Material)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetTexture(nameID, (global::UnityEngine.Texture)ObjectHandleUtility.GetObjectFromHandle(value));
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// The Vector2 arrives by pointer and is copied when it is dereferenced for the call. The
        /// native memory only needs to stay valid for this call, and the Material keeps its own
        /// copy.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Material_CallSetTextureOffset_ZCDR2hJmAGOF0Xsc__aBBJAType))]
        private unsafe static void UnityEngine_Material_CallSetTextureOffset_ZCDR2hJmAGOF0Xsc__aBBJA(nint thiz, int nameID, global::UnityEngine.Vector2* value, nint* reinteropException)
        {
            try
            {
                ((global::UnityEngine.Material)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetTextureOffset(nameID, *value);
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// Uses the same pointer convention as the offset callback. For example, a scale of (2, 2)
        /// with an offset of (0, 0) tiles the texture twice in each direction.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Material_CallSetTextureScale_ZCDR2hJmAGOF0Xsc__aBBJAType))]
        private unsafe static void UnityEngine_Material_CallSetTextureScale_ZCDR2hJmAGOF0Xsc__aBBJA(nint thiz, int nameID, global::UnityEngine.Vector2* value, nint* reinteropException)
        {
            try
            {
                ((global::UnityEngine.Material)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetTextureScale(nameID, *value);
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// The Vector4 is passed by address like the Vector2 callbacks, and one dereference copies
        /// all four components into the call.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Material_CallSetVector_O_6hMsPoe8Mxh6B7ktm1dwType))]
        private unsafe static void UnityEngine_Material_CallSetVector_O_6hMsPoe8Mxh6B7ktm1dw(nint thiz, int nameID, global::UnityEngine.Vector4* value, nint* reinteropException)
        {
            try
            {
                ((global::UnityEngine.Material)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetVector(nameID, *value);
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Material_Property_get_hideFlagsType))]
        private unsafe static global::UnityEngine.HideFlags UnityEngine_Material_Property_get_hideFlags(nint thiz, nint* reinteropException)
        {
            try
            {
                return ((global::UnityEngine.Material)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return (global::UnityEngine.HideFlags)0;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Material_Property_get_nameType))]
        private unsafe static nint UnityEngine_Material_Property_get_name(nint thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Material)ObjectHandleUtility.GetObjectFromHandle(thiz)).name);
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return (nint)0;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Material_Property_get_shaderType))]
        private unsafe static nint UnityEngine_Material_Property_get_shader(nint thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Material)ObjectHandleUtility.GetObjectFromHandle(thiz)).shader);
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return (nint)0;
            }
        }
        /// <summary>
        /// Returns a handle to a string array of the material's enabled keywords. The setter below
        /// replaces the whole set from a string[] handle, while EnableKeyword and DisableKeyword
        /// change one keyword at a time.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Material_Property_get_shaderKeywordsType))]
        private unsafe static nint UnityEngine_Material_Property_get_shaderKeywords(nint thiz, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Material)ObjectHandleUtility.GetObjectFromHandle(thiz)).shaderKeywords);
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return (nint)0;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Material_Property_set_hideFlagsType))]
        private unsafe static void UnityEngine_Material_Property_set_hideFlags(nint thiz, global::UnityEngine.HideFlags value, nint* reinteropException)
        {
            try
            {
                ((global::UnityEngine.Material)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Material_Property_set_nameType))]
        private unsafe static void UnityEngine_Material_Property_set_name(nint thiz, nint value, nint* reinteropException)
        {
            try
            {
                ((global::UnityEngine.Material)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// The value handle must resolve to a Shader; any other type fails the cast, and the
        /// material keeps its current shader.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Material_Property_set_shaderType))]
        private unsafe static void UnityEngine_Material_Property_set_shader(nint thiz, nint value, nint* reinteropException)
        {
            try
            {
                ((global::UnityEngine.Material)ObjectHandleUtility.GetObjectFromHandle(thiz)).shader = (global::UnityEngine.Shader)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Material_Property_set_shaderKeywordsType))]
        private unsafe static void UnityEngine_Material_Property_set_shaderKeywords(nint thiz, nint value, nint* reinteropException)
        {
            try
            {
                ((global::UnityEngine.Material)ObjectHandleUtility.GetObjectFromHandle(thiz)).shaderKeywords = (string[])ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// The matrix and the point are read through pointers, and the product is written to
        /// pReturnValue, so the native side supplies storage for the result. MultiplyPoint3x4
        /// applies rotation, scale and translation but skips the projective divide. For example, a
        /// matrix that translates by (1, 2, 3) maps the point (1, 1, 1) to (2, 3, 4).
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Matrix4x4_CallMultiplyPoint3x4_nRoP5wpLbrdr_ZZudXtbFAType))]
        private unsafe static void UnityEngine_Matrix4x4_CallMultiplyPoint3x4_nRoP5wpLbrdr_ZZudXtbFA(global::UnityEngine.Matrix4x4* thiz, global::UnityEngine.Vector3* point, global::UnityEngine.Vector3* pReturnValue, nint* reinteropException)
        {
            try
            {
                // The product is held in a local and written afterwards, so if any step throws,
                // pReturnValue keeps whatever the caller stored there.
                var returnValue = (*thiz).MultiplyPoint3x4(*point);
                *pReturnValue = returnValue;
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// Allocates writable data for meshCount meshes and returns the MeshDataArray struct boxed
        /// behind a handle. This pairs with the ApplyAndDispose callback below, which must later
        /// receive that handle for the data to be applied and released.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Mesh_CallAllocateWritableMeshData_a7RdxWIDVq3m4GTzSAxtDwType))]
        private unsafe static nint UnityEngine_Mesh_CallAllocateWritableMeshData_a7RdxWIDVq3m4GTzSAxtDw(int meshCount, nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(global::UnityEngine.Mesh.AllocateWritableMeshData(meshCount));
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return (nint)0;
            }
        }
        /// <summary>
        /// Unboxing the data handle gives a copy of the MeshDataArray struct that refers to the
        /// same native data. Unity expects the meshes array to hold one Mesh per entry in the data
        /// array. After the call the data is disposed, so its handle should not be passed here or
        /// used again.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Mesh_CallApplyAndDisposeWritableMeshData_K7gsr9XXVwYV61pKjp0FlwType))]
        private unsafe static void UnityEngine_Mesh_CallApplyAndDisposeWritableMeshData_K7gsr9XXVwYV61pKjp0Flw(nint data, nint meshes, global::UnityEngine.Rendering.MeshUpdateFlags flags, nint* reinteropException)
        {
            try
            {
                global::UnityEngine.Mesh.ApplyAndDisposeWritableMeshData((global::UnityEngine.Mesh.MeshDataArray)ObjectHandleUtility.GetObjectFromHandle(data), (global::UnityEngine.Mesh[])ObjectHandleUtility.GetObjectFromHandle(meshes), flags);
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Mesh_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private unsafe static int UnityEngine_Mesh_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(nint thiz, nint* reinteropException)
        {
            try
            {
                return ((global::UnityEngine.Mesh)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return (int)0;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Mesh_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private unsafe static byte UnityEngine_Mesh_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(nint x, nint y, nint* reinteropException)
        {
            try
            {
                return ((global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x)) == ((global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return (byte)0;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Mesh_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private unsafe static byte UnityEngine_Mesh_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(nint x, nint y, nint* reinteropException)
        {
            try
            {
                return ((global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x)) != ((global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return (byte)0;
            }
        }
        /// <summary>
        /// Recomputes the mesh bounds from its current vertices. This is useful after vertices are
        /// set through the NativeArray callbacks below.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Mesh_CallRecalculateBounds_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private unsafe static void UnityEngine_Mesh_CallRecalculateBounds_1B2M2Y8AsgTpgAmY7PhCfg(nint thiz, nint* reinteropException)
        {
            try
            {
                ((global::UnityEngine.Mesh)ObjectHandleUtility.GetObjectFromHandle(thiz)).RecalculateBounds();
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// The indices handle is unboxed as NativeArray&lt;int&gt;, so an array of any other
        /// element type fails the cast. baseVertex is added to every index, and any nonzero
        /// calculateBounds byte means true. For example, Triangles topology with six indices gives
        /// submesh two triangles.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Mesh_CallSetIndices_ojn8dGiQbch02RdGWlLnpAType))]
        private unsafe static void UnityEngine_Mesh_CallSetIndices_ojn8dGiQbch02RdGWlLnpA(nint thiz, nint indices, global::UnityEngine.MeshTopology topology, int submesh, byte calculateBounds, int baseVertex, nint* reinteropException)
        {
            try
            {
                ((global::UnityEngine.Mesh)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetIndices<int>((global::Unity.Collections.NativeArray<int>)ObjectHandleUtility.GetObjectFromHandle(indices), topology, submesh, calculateBounds != (byte)0, baseVertex);
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// Normals arrive as a boxed NativeArray&lt;Vector3&gt;, which the cast unboxes. A handle
        /// to a managed Vector3[] or any other type fails the cast.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Mesh_CallSetNormals_Jwfug4VcNnAHDEO5Mr1VPQType))]
        private unsafe static void UnityEngine_Mesh_CallSetNormals_Jwfug4VcNnAHDEO5Mr1VPQ(nint thiz, nint inNormals, nint* reinteropException)
        {
            try
            {
                ((global::UnityEngine.Mesh)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetNormals<global::UnityEngine.Vector3>((global::Unity.Collections.NativeArray<global::UnityEngine.Vector3>)ObjectHandleUtility.GetObjectFromHandle(inNormals));
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// channel picks the UV set, which Unity numbers 0 to 7. The NativeArray&lt;Vector2&gt;
        /// cast means this callback only handles two-component UVs.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Mesh_CallSetUVs_xhGznZ6iubWLgUmOC8daogType))]
        private unsafe static void UnityEngine_Mesh_CallSetUVs_xhGznZ6iubWLgUmOC8daog(nint thiz, int channel, nint uvs, nint* reinteropException)
        {
            try
            {
                ((global::UnityEngine.Mesh)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetUVs<global::UnityEngine.Vector2>(channel, (global::Unity.Collections.NativeArray<global::UnityEngine.Vector2>)ObjectHandleUtility.GetObjectFromHandle(uvs));
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// Vertex positions use the same boxed NativeArray&lt;Vector3&gt; convention as the normals
        /// callback.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Mesh_CallSetVertices_8SVQMDrqHKz8KuxxeLnZAwType))]
        private unsafe static void UnityEngine_Mesh_CallSetVertices_8SVQMDrqHKz8KuxxeLnZAw(nint thiz, nint inVertices, nint* reinteropException)
        {
            try
            {
                ((global::UnityEngine.Mesh)ObjectHandleUtility.GetObjectFromHandle(thiz)).SetVertices<global::UnityEngine.Vector3>((global::Unity.Collections.NativeArray<global::UnityEngine.Vector3>)ObjectHandleUtility.GetObjectFromHandle(inVertices));
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// Creates an empty Mesh with no vertices. Unlike the GameObject constructors above, it
        /// does not place anything in a scene.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(UnityEngine_Mesh_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private unsafe static nint UnityEngine_Mesh_Construct_1B2M2Y8AsgTpgAmY7PhCfg(nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(new global::UnityEngine.Mesh());
            }
            catch(Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // As with the other handle results, a zero handle together with a written
                // exception slot is how native code learns the Mesh was not created.
                return (nint)0;
            }
        }
    }
}
