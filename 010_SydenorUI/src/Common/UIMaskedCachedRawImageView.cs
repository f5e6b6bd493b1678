/*
 * Draws a cached raw image through a transparency-mask shader material. The displayed texture is
 * bound to _MainTex and MaskTexture to _AlphaTex. Each path that changes either texture calls
 * UpdateShader to re-bind both and reassign the material.
 */
using UnityEngine;

namespace Sydenor.UI.Common
{
    public class UIMaskedCachedRawImageView : UICachedRawImageView
    {
        private const string MaskShaderPath = "Shaders/Image/TransparencyMaskShader";
        /// <summary>
        /// Shader property IDs are resolved once and shared by all instances.
        /// </summary>
        private static readonly int ShaderMainTextureParam = Shader.PropertyToID("_MainTex");
        private static readonly int ShaderMaskTextureParam = Shader.PropertyToID("_AlphaTex");

        private Material maskMaterial;

        private Texture2D maskTexture;
        public Texture2D MaskTexture
        {
            get => maskTexture;
            set
            {
                // Setting the same mask object again does nothing; a different one rebuilds the
                // material.
                if (ReferenceEquals(maskTexture, value))
                    return;
                maskTexture = value;
                UpdateShader(true);
            }
        }

        private Texture texture;
        public Texture DefaultTexture
        {
            get => Texture;
            set
            {
                Texture = value;
                // The local copy is what UpdateShader binds as the main texture.
                texture = value;
                UpdateShader();
            }
        }
        
        protected override void Initialize()
        {
            base.Initialize();
            var shader = Resources.Load<Shader>(MaskShaderPath);
            maskMaterial = new Material(shader);
            RawImage.RawImageComponent.material = maskMaterial;
        }

        public void SetTextureFromResource(Texture2D texture)
        {
            Texture = texture;
            Loaded?.Invoke();
        }

        protected override void SetTexture(Texture2D texture)
        {
            base.SetTexture(texture);
            // Textures that arrive through the cache are also recorded for the shader before it is
            // updated.
            this.texture = texture;
            UpdateShader();
        }
        
        private void UpdateShader(bool forceNewMaterial = false)
        {
            // A mask change builds a fresh Material from the shader instead of changing the
            // current one in place.
            if (forceNewMaterial)
            {
                var shader = Resources.Load<Shader>(MaskShaderPath);
                maskMaterial = new Material(shader);
            }
            
            maskMaterial.SetTexture(ShaderMainTextureParam, texture);
            maskMaterial.SetTexture(ShaderMaskTextureParam, maskTexture);
            RawImage.RawImageComponent.material = maskMaterial;
        }
    }
}
