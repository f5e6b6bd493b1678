/*
 * Base for the composers. Init binds to the UIDocument on the same object and reads the panel's
 * target render texture and the user's unit system. Compose then copies that render texture into a
 * new readable Texture2D. Subclasses fill the root tree after Init, await Compose and receive the
 * capture. Close calls whatever CloseAction the owner set, and Compose ends by calling it.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.User;
using Sydenor.UI.Common;
using PeldaRia.UI.Controller;
using PeldaRia.Utils.Units;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Composers
{
    public class UitkComposer : MonoBehaviourWithLog
    {
        private UIDocument document;
        private RenderTexture renderTexture;

        protected VisualElement root;
        
        public UnitSystem UnitSystem { get; private set; }
        
        public Action CloseAction { get; set; }

        protected void Close() => CloseAction?.Invoke();
        
        public virtual void Init()
        {
            document = GetComponent<UIDocument>();
            root = document.rootVisualElement;
            
            var panelSettings = document.panelSettings;
            renderTexture = panelSettings.targetTexture;

            // Falls back to the enum default when there is no profile manager, no user or no unit
            // system.
            UnitSystem = IoC.Get<IUserProfileManager>()?.GetUser()?.UnitSystem ?? default;
        }
        
        public async Task<Texture2D> Compose()
        {
            // Two frames pass so the panel can lay out and draw the new content into the render
            // texture before it is read.
            await Awaitable.NextFrameAsync();
            await Awaitable.NextFrameAsync();
            return RenderAndClose();
        }

        private Texture2D RenderAndClose()
        {
            var texture = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.RGBA32, false);

            // ReadPixels copies from the active render texture, so the target is made active for
            // the read and then reset.
            RenderTexture.active = renderTexture;
            texture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
            texture.Apply(false);

            RenderTexture.active = null;
            
            Close();
            return texture;
        }
    }
}
