using System;
using System.Text;

namespace Sydenor.Imagor
{
    /// <summary>
    /// The operations asked of the image service for one image; each call sets one and returns
    /// the same setup, and ToFullUrl gives the signed URL.
    /// </summary>
    public class ImagorImageSetup
    {
        private readonly ImagorBuilder builder;
        private readonly string imageUrl;
        private int width;
        private int height;
        private bool fitIn;
        private ImagorBuilder.ImageHorizontalAlign horizontalAlign = ImagorBuilder.ImageHorizontalAlign.Center;
        private ImagorBuilder.ImageVerticalAlign verticalAlign = ImagorBuilder.ImageVerticalAlign.Middle;
        private int blurRadius;

        internal ImagorImageSetup(ImagorBuilder builder, string imageUrl)
        {
            this.builder = builder;
            this.imageUrl = imageUrl;
        }

        /// <summary>
        /// Target size in pixels; 0 keeps that side in proportion to the other.
        /// </summary>
        public ImagorImageSetup Resize(int width, int height)
        {
            this.width = Math.Max(0, width);
            this.height = Math.Max(0, height);
            return this;
        }

        /// <summary>
        /// Fits the whole image inside the size instead of cropping it to fill the size.
        /// </summary>
        public ImagorImageSetup FitIn(bool fitIn)
        {
            this.fitIn = fitIn;
            return this;
        }

        /// <summary>
        /// Which part of the image a crop keeps.
        /// </summary>
        public ImagorImageSetup HorizontalAlign(ImagorBuilder.ImageHorizontalAlign align)
        {
            horizontalAlign = align;
            return this;
        }

        public ImagorImageSetup VerticalAlign(ImagorBuilder.ImageVerticalAlign align)
        {
            verticalAlign = align;
            return this;
        }

        /// <summary>
        /// Gaussian blur of the given radius; 0 is none.
        /// </summary>
        public ImagorImageSetup Blur(int radius)
        {
            blurRadius = Math.Max(0, radius);
            return this;
        }

        public string ToFullUrl()
        {
            var path = new StringBuilder();
            if (fitIn)
            {
                path.Append("fit-in/");
            }
            if (width > 0 || height > 0)
            {
                path.Append(width).Append('x').Append(height).Append('/');
            }
            if (horizontalAlign == ImagorBuilder.ImageHorizontalAlign.Left)
            {
                path.Append("left/");
            }
            else if (horizontalAlign == ImagorBuilder.ImageHorizontalAlign.Right)
            {
                path.Append("right/");
            }
            if (verticalAlign == ImagorBuilder.ImageVerticalAlign.Up)
            {
                path.Append("top/");
            }
            else if (verticalAlign == ImagorBuilder.ImageVerticalAlign.Down)
            {
                path.Append("bottom/");
            }
            if (blurRadius > 0)
            {
                path.Append("filters:blur(").Append(blurRadius).Append(")/");
            }
            path.Append(Uri.EscapeDataString(imageUrl ?? string.Empty));
            return builder.Sign(path.ToString());
        }
    }
}
