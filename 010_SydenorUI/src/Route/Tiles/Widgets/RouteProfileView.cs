/*
 * Draws a route's elevation profile into a texture and shows it in a raw image. Set stores the
 * geometry with user progress or workout segments and requests layout. LayoutChildren then finds
 * whether the texture from GetTexture is already shown, already being filled, or must be generated
 * now. GenerateTexture fills it through TileRouteProfileGenerator with a color provider chosen by
 * whether workout segments were given. The tile variant picks a small or large texture by width,
 * and the detail variant has a single texture.
 */
using System.Collections.Generic;
using System.Threading;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Workout.Model;
using static Sydenor.UI.Common.Consts.Colors;
using Sydenor.UI.Route.Tiles.Utils;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Route.Tiles.Widgets
{
    public class TileRouteProfileView : RouteProfileView
    {
        #region SERIALIZED FIELDS

        Texture2D textureSmall;
        Texture2D textureLarge;

        #endregion
        
        #region BASE API
        
        protected override int LineThickness => 4;

        /// <summary>
        /// Widths above 600 use the 840×60 texture and others the 408×50 one. A width change across
        /// 600 makes LayoutChildren regenerate, because the shown texture no longer matches.
        /// </summary>
        protected override Texture2D GetTexture() => Width > 600f ? textureLarge : textureSmall;

        protected override void Initialize()
        {
            base.Initialize();

            // 2*192+24 gives 408 pixels wide and 2*396+48 gives 840; the last argument requests a
            // mipmap chain.
            textureSmall = new Texture2D(2 * 192 + 24, 50, TextureFormat.RGBA32, true);
            textureLarge = new Texture2D(2 * 396 + 48, 60, TextureFormat.RGBA32, true);
        }

        protected override void OnDestroy()
        {
            if (textureSmall != null)
            {
                Destroy(textureSmall);
            }

            if (textureLarge != null)
            {
                Destroy(textureLarge);
            }
            base.OnDestroy();
        }

        #endregion

   }

    public class DetailRouteProfileView : RouteProfileView
    {
        #region SERIALIZED FIELDS

        Texture2D texture;
        #endregion
        
        #region BASE API
        
        protected override int LineThickness => 6;

        protected override Texture2D GetTexture() => texture;

        protected override void Initialize()
        {
            base.Initialize();

            // 1704 pixels wide and 168 high.
            texture = new Texture2D(2 * 852, 168, TextureFormat.RGBA32, true);
        }

        protected override void OnDestroy()
        {
            if (texture != null)
            {
                Destroy(texture);
            }
            base.OnDestroy();
        }

        #endregion
    }

    public abstract class RouteProfileView : UIView
    {
        #region SERIALIZED FIELDS

        protected UIRawImage image;
        
        #endregion
        #region PRIVATE FIELDS

        /// <summary>
        /// Deserialized route geometry
        /// </summary>
        protected List<RouteGeometryPointData> geometry;

        /// <summary>
        /// User progress along the route
        /// </summary>
        protected float userProgress;
        
        /// <summary>
        /// Used when texture is generated
        /// Contains texture used for generating or null when image contains generated
        /// </summary>
        protected Texture2D generatingTexture;
        
        /// <summary>
        /// Cancellation token for interrupting texture to the generator
        /// </summary>
        CancellationTokenSource generatorCancellation;
        
        protected int ascendedMeters;

        IReadOnlyList<WorkoutSegment> workoutSegments;
        float ftp;
        float weight;

        #endregion

        #region PROPERTY INTERFACE

        protected abstract int LineThickness { get; }
        
        #endregion
   

        #region BASE API
        protected override void Initialize()
        {
            base.Initialize();
            image = UIRect.Create<UIRawImage>(transform, "image");
            image.Active = false;
        }

        protected override void OnDestroy()
        {
            if (generatingTexture != null)
            {
                Destroy(generatingTexture);
            }
            base.OnDestroy();
        }

        /// <summary>
        /// The image is hidden and emptied first, so an old profile never shows for new data. Null
        /// geometry returns without a layout request and keeps the previous fields.
        /// </summary>
        public void Set(List<RouteGeometryPointData> geometry, float userProgress, int ascendedMeters)
        {
            image.Active = false;
            image.Texture = null;
            
            if (geometry is null)
            {
                return;
            }
            
            this.geometry = geometry;
            this.ascendedMeters = ascendedMeters;
            this.userProgress = userProgress;
            // Clearing the segments makes GenerateTexture use the default two-color provider with
            // user progress.
            this.workoutSegments = null;

            NeedsLayoutChildren = true;
        }

        public void Set(List<RouteGeometryPointData> geometry, int ascendedMeters, IReadOnlyList<WorkoutSegment> segments, float ftp = 150f, float weight = 80f)
        {
            image.Active = false;
            image.Texture = null;
            
            if (geometry is null)
            {
                return;
            }
            
            this.geometry = geometry;
            this.ascendedMeters = ascendedMeters;
            // Workout profiles have no user progress; ftp and weight default to 150 and 80 when
            // not given.
            this.userProgress = 0f;
            this.workoutSegments = segments;
            this.ftp = ftp;
            this.weight = weight;

            NeedsLayoutChildren = true;
        }
        
        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            image.Width = Width;
            image.Height = Height;
            if (this.geometry == null || geometry.Count == 0)
            {
                image.Active = false;
                return;
            }
            
            image.Active = true;
            
            // The target texture is already shown, so nothing is redrawn. Set empties
            // image.Texture, so new data always reaches the generation branch.
            if (image.Texture == GetTexture())
            {
                image.Active = true;
                return;
            }

            // Generation for this texture is already under way, so the image stays hidden until
            // GenerateTexture assigns it.
            if (generatingTexture == GetTexture())
            {
                image.Active = false;
                return;
            }
            
            // Cancels the token handed to any earlier generation before starting a new one; the
            // existing texture object is filled again, not replaced.
            generatorCancellation?.Cancel();
            generatorCancellation = new CancellationTokenSource();
            generatingTexture = GetTexture();
            image.Active = false;
            GenerateTexture(generatorCancellation.Token);
        }

        #endregion
        #region API

        /// <summary>
        /// Texture that should be filled based on specified geometry
        /// </summary>
        protected abstract Texture2D GetTexture();

        public virtual void GenerateTexture(CancellationToken ct)
        {
            TileRouteProfileGenerator.IColorProvider colorProvider;
            if (workoutSegments == null)
            {
                colorProvider =
                    new TileRouteProfileGenerator.DefaultColorProvider(Design3.NonContextual.JonquilYellow.Default,
                        Design3.NonContextual.ElectricIndigo.Default, userProgress);
            }
            else
            {
                colorProvider = new TileRouteProfileGenerator.WorkoutColorProvider(workoutSegments, ftp, weight);
            }
            TileRouteProfileGenerator.CreateProfileTexture(generatingTexture, LineThickness, geometry, ascendedMeters, colorProvider);
            // The base implementation checks the token only after drawing; a cancelled or
            // image-less run leaves generatingTexture set and assigns nothing.
            if (ct.IsCancellationRequested || image == null)
            {
                return;
            }

            // Handing the texture to the image and clearing generatingTexture makes the next
            // layout pass take the already-shown branch.
            image.Texture = generatingTexture;
            generatingTexture = null;
            image.Active = true;
        }

        #endregion
    }
}
