/*
 * Exposes Unity members from Shader, SystemInfo, Texture, Texture2D, Time and Transform as static
 * callbacks that native code can call through function pointers. Managed objects cross as nint
 * handles: each callback resolves its handle arguments with
 * ObjectHandleUtility.GetObjectFromHandle, casts them to the expected Unity type, and performs one
 * call or property access. Reference results go back as new handles made by CreateHandle. Booleans
 * travel as bytes, 1 for true and 0 for false. Each callback catches every exception, stores a
 * handle to it through the reinteropException pointer and returns its type's default, so the
 * caller must inspect that slot after each call.
 */
namespace Reinterop {
internal partial class ReinteropInitializer {
    /// <summary>
    /// The attribute names the delegate type that describes this callback's native signature, which
    /// AOT compilation needs in order to produce an entry point native code can call; the parameter
    /// list here and in that delegate describe the same call.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Shader_CallPropertyToID_wfPSjxsETIcebv8un8PGZwType))]
    private static unsafe int UnityEngine_Shader_CallPropertyToID_wfPSjxsETIcebv8un8PGZw(nint name, nint* reinteropException) {
        // The name arrives as a handle to a managed string, not as raw characters; if the handle
        // holds some other type, the string cast throws InvalidCastException and the catch below
        // reports it.
        try {
            return global::UnityEngine.Shader.PropertyToID((string)ObjectHandleUtility.GetObjectFromHandle(name));
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            // On failure this returns 0, which looks like an ordinary property ID. The slot is
            // written only on failure, so the caller can tell the two cases apart only by checking
            // it, and a value left in the slot from before the call would look like a failure.
            return default;
        }
    }
    /// <summary>
    /// The double cast first checks that the handle holds a Shader and then reads hideFlags through
    /// the UnityEngine.Object base. A handle to any other Unity object fails the Shader cast and is
    /// reported as an exception instead of being read.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Shader_Property_get_hideFlagsType))]
    private static unsafe global::UnityEngine.HideFlags UnityEngine_Shader_Property_get_hideFlags(nint thiz, nint* reinteropException) {
        try {
            return ((global::UnityEngine.Object)((global::UnityEngine.Shader)ObjectHandleUtility.GetObjectFromHandle(thiz))).hideFlags;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            // default for HideFlags is the zero value, so a failed read is indistinguishable from
            // an object with no flags set unless the exception slot is checked.
            return default;
        }
    }
    /// <summary>
    /// Strings cross as handles in both directions: this getter wraps the name with CreateHandle,
    /// and the matching setter below unwraps the incoming value with GetObjectFromHandle.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Shader_Property_get_nameType))]
    private static unsafe nint UnityEngine_Shader_Property_get_name(nint thiz, nint* reinteropException) {
        try {
            return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Object)((global::UnityEngine.Shader)ObjectHandleUtility.GetObjectFromHandle(thiz))).name);
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            // A failed read returns the default nint, 0, instead of a string handle.
            return default;
        }
    }
    /// <summary>
    /// Setters return void, so the exception slot is their only failure signal. If the Shader cast
    /// throws, the assignment is never reached and the flags stay as they were.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Shader_Property_set_hideFlagsType))]
    private static unsafe void UnityEngine_Shader_Property_set_hideFlags(nint thiz, global::UnityEngine.HideFlags value, nint* reinteropException) {
        try {
            ((global::UnityEngine.Object)((global::UnityEngine.Shader)ObjectHandleUtility.GetObjectFromHandle(thiz))).hideFlags = value;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
        }
    }
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Shader_Property_set_nameType))]
    private static unsafe void UnityEngine_Shader_Property_set_name(nint thiz, nint value, nint* reinteropException) {
        // C# evaluates the receiver before the right-hand side, so the Shader cast is checked
        // first and the string cast second. If either cast throws, the name is not assigned.
        try {
            ((global::UnityEngine.Object)((global::UnityEngine.Shader)ObjectHandleUtility.GetObjectFromHandle(thiz))).name = (string)ObjectHandleUtility.GetObjectFromHandle(value);
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
        }
    }
    /// <summary>
    /// Both enum arguments are passed by value straight to SystemInfo.IsFormatSupported. No handles
    /// are involved because the method is static and takes no object arguments.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_SystemInfo_CallIsFormatSupported_DuaX37kfZJZ9DeCzoZGKPAType))]
    private static unsafe byte UnityEngine_SystemInfo_CallIsFormatSupported_DuaX37kfZJZ9DeCzoZGKPA(global::UnityEngine.Experimental.Rendering.GraphicsFormat format, global::UnityEngine.Experimental.Rendering.FormatUsage usage, nint* reinteropException) {
        try {
            // The bool is narrowed to a single byte: a supported format and usage yield 1, an
            // unsupported pair yields 0. Because 0 is also the failure return, a 0 needs the
            // exception slot checked before it is read as "unsupported".
            return global::UnityEngine.SystemInfo.IsFormatSupported(format, usage) ? (byte)1 : (byte)0;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    /// <summary>
    /// The handle is cast to Texture, so this accepts a Texture2D or any other Texture subclass.
    /// The instance ID is read through the UnityEngine.Object base.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
    private static unsafe int UnityEngine_Texture_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(nint thiz, nint* reinteropException) {
        try {
            return ((global::UnityEngine.Object)((global::UnityEngine.Texture)ObjectHandleUtility.GetObjectFromHandle(thiz))).GetInstanceID();
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    /// <summary>
    /// Both operands are cast to UnityEngine.Object, not to Texture, so the comparison uses Unity's
    /// overloaded == on Object instead of plain reference equality; that overload also treats a
    /// destroyed object as equal to null.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
    private static unsafe byte UnityEngine_Texture_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(nint x, nint y, nint* reinteropException) {
        try {
            // For example, two handles to the same texture give 1 and handles to two different
            // textures give 0. A handle holding something that is not a UnityEngine.Object fails
            // the cast and is reported instead of compared.
            return (global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    /// <summary>
    /// Inequality uses Unity's != on Object, the negation of the equality callback above. A failure
    /// returns 0, the same byte as "not unequal", so the slot decides which case occurred.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
    private static unsafe byte UnityEngine_Texture_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(nint x, nint y, nint* reinteropException) {
        try {
            return (global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) != (global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    /// <summary>
    /// anisoLevel is read directly on Texture with no base-class cast, because Texture itself
    /// declares the property.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture_Property_get_anisoLevelType))]
    private static unsafe int UnityEngine_Texture_Property_get_anisoLevel(nint thiz, nint* reinteropException) {
        try {
            return ((global::UnityEngine.Texture)ObjectHandleUtility.GetObjectFromHandle(thiz)).anisoLevel;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    /// <summary>
    /// The FilterMode enum is returned by value, so no handle is created and nothing needs
    /// releasing on the native side for this result.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture_Property_get_filterModeType))]
    private static unsafe global::UnityEngine.FilterMode UnityEngine_Texture_Property_get_filterMode(nint thiz, nint* reinteropException) {
        try {
            return ((global::UnityEngine.Texture)ObjectHandleUtility.GetObjectFromHandle(thiz)).filterMode;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture_Property_get_hideFlagsType))]
    private static unsafe global::UnityEngine.HideFlags UnityEngine_Texture_Property_get_hideFlags(nint thiz, nint* reinteropException) {
        try {
            return ((global::UnityEngine.Object)((global::UnityEngine.Texture)ObjectHandleUtility.GetObjectFromHandle(thiz))).hideFlags;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    /// <summary>
    /// Each call wraps the current name in a fresh handle through CreateHandle; the Texture cast
    /// means any Texture subclass is accepted.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture_Property_get_nameType))]
    private static unsafe nint UnityEngine_Texture_Property_get_name(nint thiz, nint* reinteropException) {
        try {
            return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Object)((global::UnityEngine.Texture)ObjectHandleUtility.GetObjectFromHandle(thiz))).name);
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture_Property_get_wrapModeType))]
    private static unsafe global::UnityEngine.TextureWrapMode UnityEngine_Texture_Property_get_wrapMode(nint thiz, nint* reinteropException) {
        try {
            return ((global::UnityEngine.Texture)ObjectHandleUtility.GetObjectFromHandle(thiz)).wrapMode;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    /// <summary>
    /// The U, V and W getters differ from the wrapMode getter only in the property they read. Each
    /// returns the enum value itself, and on failure returns the enum's zero value.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture_Property_get_wrapModeUType))]
    private static unsafe global::UnityEngine.TextureWrapMode UnityEngine_Texture_Property_get_wrapModeU(nint thiz, nint* reinteropException) {
        try {
            return ((global::UnityEngine.Texture)ObjectHandleUtility.GetObjectFromHandle(thiz)).wrapModeU;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture_Property_get_wrapModeVType))]
    private static unsafe global::UnityEngine.TextureWrapMode UnityEngine_Texture_Property_get_wrapModeV(nint thiz, nint* reinteropException) {
        try {
            return ((global::UnityEngine.Texture)ObjectHandleUtility.GetObjectFromHandle(thiz)).wrapModeV;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture_Property_get_wrapModeWType))]
    private static unsafe global::UnityEngine.TextureWrapMode UnityEngine_Texture_Property_get_wrapModeW(nint thiz, nint* reinteropException) {
        try {
            return ((global::UnityEngine.Texture)ObjectHandleUtility.GetObjectFromHandle(thiz)).wrapModeW;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    /// <summary>
    /// The int is assigned unchanged. Any range check on the anisotropy level is left to Unity's
    /// setter, and an exception it throws is reported through the slot like any other.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture_Property_set_anisoLevelType))]
    private static unsafe void UnityEngine_Texture_Property_set_anisoLevel(nint thiz, int value, nint* reinteropException) {
        try {
            ((global::UnityEngine.Texture)ObjectHandleUtility.GetObjectFromHandle(thiz)).anisoLevel = value;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
        }
    }
    /// <summary>
    /// The enum is assigned exactly as it arrives, with no validation here, so the native caller
    /// supplies the FilterMode value as a number of the enum's underlying type.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture_Property_set_filterModeType))]
    private static unsafe void UnityEngine_Texture_Property_set_filterMode(nint thiz, global::UnityEngine.FilterMode value, nint* reinteropException) {
        try {
            ((global::UnityEngine.Texture)ObjectHandleUtility.GetObjectFromHandle(thiz)).filterMode = value;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
        }
    }
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture_Property_set_hideFlagsType))]
    private static unsafe void UnityEngine_Texture_Property_set_hideFlags(nint thiz, global::UnityEngine.HideFlags value, nint* reinteropException) {
        try {
            ((global::UnityEngine.Object)((global::UnityEngine.Texture)ObjectHandleUtility.GetObjectFromHandle(thiz))).hideFlags = value;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
        }
    }
    /// <summary>
    /// The texture handle is cast before the value handle is resolved, so a wrong texture handle is
    /// reported even when the string handle is valid.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture_Property_set_nameType))]
    private static unsafe void UnityEngine_Texture_Property_set_name(nint thiz, nint value, nint* reinteropException) {
        try {
            ((global::UnityEngine.Object)((global::UnityEngine.Texture)ObjectHandleUtility.GetObjectFromHandle(thiz))).name = (string)ObjectHandleUtility.GetObjectFromHandle(value);
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
        }
    }
    /// <summary>
    /// Only the combined wrapMode property is written here; the per-axis setters below each write
    /// one axis property instead.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture_Property_set_wrapModeType))]
    private static unsafe void UnityEngine_Texture_Property_set_wrapMode(nint thiz, global::UnityEngine.TextureWrapMode value, nint* reinteropException) {
        try {
            ((global::UnityEngine.Texture)ObjectHandleUtility.GetObjectFromHandle(thiz)).wrapMode = value;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
        }
    }
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture_Property_set_wrapModeUType))]
    private static unsafe void UnityEngine_Texture_Property_set_wrapModeU(nint thiz, global::UnityEngine.TextureWrapMode value, nint* reinteropException) {
        try {
            ((global::UnityEngine.Texture)ObjectHandleUtility.GetObjectFromHandle(thiz)).wrapModeU = value;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
        }
    }
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture_Property_set_wrapModeVType))]
    private static unsafe void UnityEngine_Texture_Property_set_wrapModeV(nint thiz, global::UnityEngine.TextureWrapMode value, nint* reinteropException) {
        try {
            ((global::UnityEngine.Texture)ObjectHandleUtility.GetObjectFromHandle(thiz)).wrapModeV = value;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
        }
    }
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture_Property_set_wrapModeWType))]
    private static unsafe void UnityEngine_Texture_Property_set_wrapModeW(nint thiz, global::UnityEngine.TextureWrapMode value, nint* reinteropException) {
        try {
            ((global::UnityEngine.Texture)ObjectHandleUtility.GetObjectFromHandle(thiz)).wrapModeW = value;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
        }
    }
    /// <summary>
    /// Both flags are bytes tested with != 0, so any nonzero byte means true. For example,
    /// updateMipmaps = 1 and makeNoLongerReadable = 0 call Apply(true, false), and updateMipmaps =
    /// 255 also counts as true.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture2D_CallApply_FZiaA8ur57jmvHTqox9BngType))]
    private static unsafe void UnityEngine_Texture2D_CallApply_FZiaA8ur57jmvHTqox9Bng(nint thiz, byte updateMipmaps, byte makeNoLongerReadable, nint* reinteropException) {
        try {
            ((global::UnityEngine.Texture2D)ObjectHandleUtility.GetObjectFromHandle(thiz)).Apply(updateMipmaps != 0, makeNoLongerReadable != 0);
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
        }
    }
    /// <summary>
    /// The body matches the Texture version, but the handle must hold a Texture2D. A handle to
    /// another Texture subclass fails that cast and is reported through the exception slot.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture2D_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
    private static unsafe int UnityEngine_Texture2D_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(nint thiz, nint* reinteropException) {
        try {
            return ((global::UnityEngine.Object)((global::UnityEngine.Texture2D)ObjectHandleUtility.GetObjectFromHandle(thiz))).GetInstanceID();
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    /// <summary>
    /// GetRawTextureData&lt;byte&gt;() returns a NativeArray&lt;byte&gt;. That value goes to
    /// CreateHandle, so the native side receives a handle to the array value, not a pointer to the
    /// pixel bytes themselves.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture2D_CallGetRawTextureData_z79ECk55IqLfMIqXBYg_8wType))]
    private static unsafe nint UnityEngine_Texture2D_CallGetRawTextureData_z79ECk55IqLfMIqXBYg_8w(nint thiz, nint* reinteropException) {
        try {
            return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Texture2D)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetRawTextureData<byte>());
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    /// <summary>
    /// data is a raw address and size a byte count, and both go straight to LoadRawTextureData. The
    /// native caller must keep at least size readable bytes at data for the duration of the call.
    /// Nothing here checks size against the texture's width, height or format.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture2D_CallLoadRawTextureData_C8JeOQhDs2O3mbZ4aC21YAType))]
    private static unsafe void UnityEngine_Texture2D_CallLoadRawTextureData_C8JeOQhDs2O3mbZ4aC21YA(nint thiz, nint data, int size, nint* reinteropException) {
        try {
            ((global::UnityEngine.Texture2D)ObjectHandleUtility.GetObjectFromHandle(thiz)).LoadRawTextureData(data, size);
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
        }
    }
    /// <summary>
    /// The body matches the Texture comparison: both operands are cast only to UnityEngine.Object,
    /// so Texture2D in the name does not restrict what the handles may hold.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture2D_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
    private static unsafe byte UnityEngine_Texture2D_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(nint x, nint y, nint* reinteropException) {
        try {
            return (global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    /// <summary>
    /// Inequality follows the same rule as the Texture version. A failure also yields 0, so the
    /// exception slot must be checked before the byte is trusted.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture2D_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
    private static unsafe byte UnityEngine_Texture2D_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(nint x, nint y, nint* reinteropException) {
        try {
            return (global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) != (global::UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    /// <summary>
    /// This overload takes a byte mipChain flag. For example, width 256, height 128, mipChain 1 and
    /// linear 0 construct new Texture2D(256, 128, textureFormat, true, false).
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture2D_Construct_7_RAqfRCmreonOQ53TO4OgType))]
    private static unsafe nint UnityEngine_Texture2D_Construct_7_RAqfRCmreonOQ53TO4Og(int width, int height, global::UnityEngine.TextureFormat textureFormat, byte mipChain, byte linear, nint* reinteropException) {
        try {
            // The new texture is returned only as a handle from CreateHandle. If the constructor
            // throws, no handle is made and the default nint, 0, is returned.
            return ObjectHandleUtility.CreateHandle(new global::UnityEngine.Texture2D(width, height, textureFormat, mipChain != 0, linear != 0));
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    /// <summary>
    /// This overload takes an int mipCount instead of a mipChain flag and passes it through
    /// unchanged: mipCount 3 reaches the constructor as 3. linear is still a byte tested with != 0.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture2D_Construct_IFL2bOqlLrYHuwg5z0d8CgType))]
    private static unsafe nint UnityEngine_Texture2D_Construct_IFL2bOqlLrYHuwg5z0d8Cg(int width, int height, global::UnityEngine.TextureFormat textureFormat, int mipCount, byte linear, nint* reinteropException) {
        try {
            return ObjectHandleUtility.CreateHandle(new global::UnityEngine.Texture2D(width, height, textureFormat, mipCount, linear != 0));
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    /// <summary>
    /// The Texture2D accessors cast twice. The inner cast enforces the Texture2D type, and the
    /// outer one only selects the base-class property. A Texture handle that is not a Texture2D
    /// therefore fails here, though the same handle succeeds with the Texture accessors above.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture2D_Property_get_anisoLevelType))]
    private static unsafe int UnityEngine_Texture2D_Property_get_anisoLevel(nint thiz, nint* reinteropException) {
        try {
            return ((global::UnityEngine.Texture)(global::UnityEngine.Texture2D)ObjectHandleUtility.GetObjectFromHandle(thiz)).anisoLevel;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture2D_Property_get_filterModeType))]
    private static unsafe global::UnityEngine.FilterMode UnityEngine_Texture2D_Property_get_filterMode(nint thiz, nint* reinteropException) {
        try {
            return ((global::UnityEngine.Texture)(global::UnityEngine.Texture2D)ObjectHandleUtility.GetObjectFromHandle(thiz)).filterMode;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    /// <summary>
    /// hideFlags is reached through UnityEngine.Object after the Texture2D check. The result
    /// matches what the Shader and Texture versions would return for the same object.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture2D_Property_get_hideFlagsType))]
    private static unsafe global::UnityEngine.HideFlags UnityEngine_Texture2D_Property_get_hideFlags(nint thiz, nint* reinteropException) {
        try {
            return ((global::UnityEngine.Object)((global::UnityEngine.Texture2D)ObjectHandleUtility.GetObjectFromHandle(thiz))).hideFlags;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    /// <summary>
    /// Each call creates a new handle around the current name string.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture2D_Property_get_nameType))]
    private static unsafe nint UnityEngine_Texture2D_Property_get_name(nint thiz, nint* reinteropException) {
        try {
            return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Object)((global::UnityEngine.Texture2D)ObjectHandleUtility.GetObjectFromHandle(thiz))).name);
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    /// <summary>
    /// wrapMode is read through the Texture base after the Texture2D check. The U, V and W getters
    /// that follow use the same pattern for one axis each.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture2D_Property_get_wrapModeType))]
    private static unsafe global::UnityEngine.TextureWrapMode UnityEngine_Texture2D_Property_get_wrapMode(nint thiz, nint* reinteropException) {
        try {
            return ((global::UnityEngine.Texture)(global::UnityEngine.Texture2D)ObjectHandleUtility.GetObjectFromHandle(thiz)).wrapMode;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture2D_Property_get_wrapModeUType))]
    private static unsafe global::UnityEngine.TextureWrapMode UnityEngine_Texture2D_Property_get_wrapModeU(nint thiz, nint* reinteropException) {
        try {
            return ((global::UnityEngine.Texture)(global::UnityEngine.Texture2D)ObjectHandleUtility.GetObjectFromHandle(thiz)).wrapModeU;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture2D_Property_get_wrapModeVType))]
    private static unsafe global::UnityEngine.TextureWrapMode UnityEngine_Texture2D_Property_get_wrapModeV(nint thiz, nint* reinteropException) {
        try {
            return ((global::UnityEngine.Texture)(global::UnityEngine.Texture2D)ObjectHandleUtility.GetObjectFromHandle(thiz)).wrapModeV;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture2D_Property_get_wrapModeWType))]
    private static unsafe global::UnityEngine.TextureWrapMode UnityEngine_Texture2D_Property_get_wrapModeW(nint thiz, nint* reinteropException) {
        try {
            return ((global::UnityEngine.Texture)(global::UnityEngine.Texture2D)ObjectHandleUtility.GetObjectFromHandle(thiz)).wrapModeW;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    /// <summary>
    /// The Texture2D cast rejects other Texture subclasses before the level is written through the
    /// Texture base, so a failed cast leaves the texture untouched.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture2D_Property_set_anisoLevelType))]
    private static unsafe void UnityEngine_Texture2D_Property_set_anisoLevel(nint thiz, int value, nint* reinteropException) {
        try {
            ((global::UnityEngine.Texture)(global::UnityEngine.Texture2D)ObjectHandleUtility.GetObjectFromHandle(thiz)).anisoLevel = value;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
        }
    }
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture2D_Property_set_filterModeType))]
    private static unsafe void UnityEngine_Texture2D_Property_set_filterMode(nint thiz, global::UnityEngine.FilterMode value, nint* reinteropException) {
        try {
            ((global::UnityEngine.Texture)(global::UnityEngine.Texture2D)ObjectHandleUtility.GetObjectFromHandle(thiz)).filterMode = value;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
        }
    }
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture2D_Property_set_hideFlagsType))]
    private static unsafe void UnityEngine_Texture2D_Property_set_hideFlags(nint thiz, global::UnityEngine.HideFlags value, nint* reinteropException) {
        try {
            ((global::UnityEngine.Object)((global::UnityEngine.Texture2D)ObjectHandleUtility.GetObjectFromHandle(thiz))).hideFlags = value;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
        }
    }
    /// <summary>
    /// As in the other name setters, the receiver cast runs before the value handle is resolved and
    /// cast to string. Neither failure assigns anything.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture2D_Property_set_nameType))]
    private static unsafe void UnityEngine_Texture2D_Property_set_name(nint thiz, nint value, nint* reinteropException) {
        try {
            ((global::UnityEngine.Object)((global::UnityEngine.Texture2D)ObjectHandleUtility.GetObjectFromHandle(thiz))).name = (string)ObjectHandleUtility.GetObjectFromHandle(value);
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
        }
    }
    /// <summary>
    /// The enum value is written unchanged through the Texture base once the handle is confirmed to
    /// hold a Texture2D.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture2D_Property_set_wrapModeType))]
    private static unsafe void UnityEngine_Texture2D_Property_set_wrapMode(nint thiz, global::UnityEngine.TextureWrapMode value, nint* reinteropException) {
        try {
            ((global::UnityEngine.Texture)(global::UnityEngine.Texture2D)ObjectHandleUtility.GetObjectFromHandle(thiz)).wrapMode = value;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
        }
    }
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture2D_Property_set_wrapModeUType))]
    private static unsafe void UnityEngine_Texture2D_Property_set_wrapModeU(nint thiz, global::UnityEngine.TextureWrapMode value, nint* reinteropException) {
        try {
            ((global::UnityEngine.Texture)(global::UnityEngine.Texture2D)ObjectHandleUtility.GetObjectFromHandle(thiz)).wrapModeU = value;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
        }
    }
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture2D_Property_set_wrapModeVType))]
    private static unsafe void UnityEngine_Texture2D_Property_set_wrapModeV(nint thiz, global::UnityEngine.TextureWrapMode value, nint* reinteropException) {
        try {
            ((global::UnityEngine.Texture)(global::UnityEngine.Texture2D)ObjectHandleUtility.GetObjectFromHandle(thiz)).wrapModeV = value;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
        }
    }
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Texture2D_Property_set_wrapModeWType))]
    private static unsafe void UnityEngine_Texture2D_Property_set_wrapModeW(nint thiz, global::UnityEngine.TextureWrapMode value, nint* reinteropException) {
        try {
            ((global::UnityEngine.Texture)(global::UnityEngine.Texture2D)ObjectHandleUtility.GetObjectFromHandle(thiz)).wrapModeW = value;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
        }
    }
    /// <summary>
    /// Static property, so there is no receiver handle, only the exception slot. A failure returns
    /// 0.0f, which is also a possible real delta, so the slot decides.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Time_Property_get_deltaTimeType))]
    private static unsafe float UnityEngine_Time_Property_get_deltaTime(nint* reinteropException) {
        try {
            return global::UnityEngine.Time.deltaTime;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    /// <summary>
    /// frameCount is read from Unity's static Time class and returned as an int. A failure returns
    /// 0, which the caller distinguishes from a real count only through the slot.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Time_Property_get_frameCountType))]
    private static unsafe int UnityEngine_Time_Property_get_frameCount(nint* reinteropException) {
        try {
            return global::UnityEngine.Time.frameCount;
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
            return default;
        }
    }
    /// <summary>
    /// The handle must hold a Transform. The method returns nothing, so success or failure of
    /// DetachChildren shows only in whether the exception slot was written.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(UnityEngine_Transform_CallDetachChildren_1B2M2Y8AsgTpgAmY7PhCfgType))]
    private static unsafe void UnityEngine_Transform_CallDetachChildren_1B2M2Y8AsgTpgAmY7PhCfg(nint thiz, nint* reinteropException) {
        try {
            ((global::UnityEngine.Transform)ObjectHandleUtility.GetObjectFromHandle(thiz)).DetachChildren();
        } catch (global::System.Exception ex) {
            *reinteropException = ObjectHandleUtility.CreateHandle(ex);
        }
    }
}
}
