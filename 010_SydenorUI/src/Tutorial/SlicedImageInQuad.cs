/*
 * Draws an overlay with a rounded cutout by building its own UI mesh instead of the Image's usual
 * sprite geometry. Set loads or generates a sprite: a cutout-coloured disc with a border, inside a
 * glow that fades into the outside colour. OnPopulateMesh stretches that sprite over a 6 × 6
 * vertex grid, so the curved parts land only in the four corner cells of the cutout. SetMeshToQuad
 * switches the component to one flat-coloured rectangle. The clearMesh flag set by these two
 * methods decides which mesh the next rebuild produces.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Tutorial
{
    public class SlicedImageInQuad : Image
    {
        private Vector2 size;
        private int cornerSize;
        private Rect rect;
        private bool clearMesh;
        private Color vertexColor;

        protected override void Awake()
        {
            base.Awake();
            // Not a raycast target, so UI raycasts pass through the overlay to what lies beneath.
            raycastTarget = false;
        }

        public void Set(Vector2 size, string spritePath, int cornerSize, int outlineSize, int borderSize, Rect rect, Color colorOutside, Color colorCutout, Color colorGlow, Color colorBorder)
        {
            clearMesh = false;
            
            this.size = size;

            // The sprite is loaded only when none is assigned yet and a path is given; in that
            // case cornerSize and rect keep their earlier values. Every other call builds a new
            // texture, even when a sprite already exists.
            if (!sprite && !string.IsNullOrWhiteSpace(spritePath))
            {
                sprite = Resources.Load<Sprite>(spritePath);
            }
            else
            {
                this.cornerSize = cornerSize;
                this.rect = rect;

                // Sizes are doubled in texture pixels: cornerSize 10 and outlineSize 5 give a
                // circle of radius 20, a 10-pixel glow and a 60 × 60 texture.
                var texture = CreateTexture(
                    radius: cornerSize * 2,
                    outlineSize: outlineSize * 2,
                    borderSize: borderSize,
                    colorOutside: colorOutside,
                    colorGlow: colorGlow,
                    colorCutOut: colorCutout,
                    colorBorder: colorBorder);

                sprite = Sprite.Create(
                    texture: texture,
                    rect: new Rect(0, 0, texture.width, texture.height),
                    pivot: new Vector2(texture.width / 2f, texture.height / 2f),
                    pixelsPerUnit: 200);
            }

            UpdateGeometry();
        }

        public void SetMeshToQuad(Vector2 size, Color vertexColor)
        {
            clearMesh = true;

            this.size = size;
            this.vertexColor = vertexColor;
            
            sprite = null;
        }
        
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            Helper h;
            h.vh = vh;
            h.image = this;

            h.vh.Clear();

            // Positions are local to the RectTransform, with downward as negative y, so both
            // meshes run from the pivot to (size.x, -size.y).
            if (clearMesh)
            {
                h.vh.AddVert(position: new Vector2(0, 0), color: vertexColor, uv0: new Vector2(0, 0));
                h.vh.AddVert(position: new Vector2(size.x, 0), color: vertexColor, uv0: new Vector2(1, 0));
                h.vh.AddVert(position: new Vector2(0, -size.y), color: vertexColor, uv0: new Vector2(0, 1));
                h.vh.AddVert(position: new Vector2(size.x, -size.y), color: vertexColor, uv0: new Vector2(1, 1));
                h.vh.AddTriangle(0, 1, 2);
                h.vh.AddTriangle(1, 3, 2);
                return;
            }

            // Rows at the panel top, the cutout top, the cutout top plus cornerSize, the cutout
            // bottom minus cornerSize, the cutout bottom and the panel bottom. V is 0 above the
            // cutout, 0.5 across its straight middle and 1 below it, so the outer strips sample
            // only the texture's edge. The grid stays in order only while rect lies inside size
            // and is at least 2 × cornerSize wide and high.
            ColumnVertexes(0, 0, ref h);
            ColumnVertexes(-rect.y, 0, ref h);
            ColumnVertexes(-(rect.y + cornerSize), 0.5f, ref h);
            ColumnVertexes(-(rect.y + rect.height - cornerSize), 0.5f, ref h);
            ColumnVertexes(-(rect.y + rect.height), 1, ref h);
            ColumnVertexes(-size.y, 1, ref h);

            // Each call stitches one band of five cells between two rows. The flags change the
            // split of the top-right and bottom-left corner cells.
            RowTriangles(0, false, false, ref h);
            RowTriangles(6, false, true, ref h);
            RowTriangles(12, false, false, ref h);
            RowTriangles(18, true, false, ref h);
            RowTriangles(24, false, false, ref h);
        }

        /// <summary>
        /// Columns mirror the rows, with U values 0, 0, 0.5, 0.5, 1, 1. All vertices are white,
        /// which leaves the colour to the texture.
        /// </summary>
        void ColumnVertexes(float y, float uv, ref Helper h)
        {
            float x;
            
            x = 0;
            h.vh.AddVert(position: new Vector2(x, y), color: Color.white, uv0: new Vector2(0, uv));

            x = rect.x;
            h.vh.AddVert(position: new Vector2(x, y), color: Color.white, uv0: new Vector2(0, uv));

            x = rect.x + cornerSize;
            h.vh.AddVert(position: new Vector2(x, y), color: Color.white, uv0: new Vector2(0.5f, uv));

            x = rect.x + rect.width - cornerSize;
            h.vh.AddVert(position: new Vector2(x, y), color: Color.white, uv0: new Vector2(0.5f, uv));

            x = rect.x + rect.width;
            h.vh.AddVert(position: new Vector2(x, y), color: Color.white, uv0: new Vector2(1, uv));

            x = size.x;
            h.vh.AddVert(position: new Vector2(x, y), color: Color.white, uv0: new Vector2(1, uv));
        }

        /// <summary>
        /// Vertex k and vertex k + 6 lie one above the other, so each cell is two triangles over k,
        /// k+1, k+6 and k+7. Corner cells are split from upper-right to lower-left (k+1 to k+6) by
        /// default, and from upper-left to lower-right (k to k+7) when flipped.
        /// </summary>
        void RowTriangles(int increment, bool flipLeft, bool flipRight, ref Helper h)
        {
            h.vh.AddTriangle(0 + increment, 1 + increment, 6 + increment);
            h.vh.AddTriangle(1 + increment, 7 + increment, 6 + increment);

            if (flipLeft)
            {
                h.vh.AddTriangle(1 + increment, 2 + increment, 8 + increment);
                h.vh.AddTriangle(1 + increment, 8 + increment, 7 + increment);
            }
            else
            {
                h.vh.AddTriangle(1 + increment, 2 + increment, 7 + increment);
                h.vh.AddTriangle(2 + increment, 8 + increment, 7 + increment);
            }

            h.vh.AddTriangle(2 + increment, 3 + increment, 8 + increment);
            h.vh.AddTriangle(3 + increment, 9 + increment, 8 + increment);

            if (flipRight)
            {
                h.vh.AddTriangle(3 + increment, 4 + increment, 10 + increment);
                h.vh.AddTriangle(3 + increment, 10 + increment, 9 + increment);
            }
            else
            {
                h.vh.AddTriangle(3 + increment, 4 + increment, 9 + increment);
                h.vh.AddTriangle(4 + increment, 10 + increment, 9 + increment);
            }

            h.vh.AddTriangle(4 + increment, 5 + increment, 10 + increment);
            h.vh.AddTriangle(5 + increment, 11 + increment, 10 + increment);
        }

        /// <summary>
        /// The texture is filled with colorOutside and then painted from the outside in: the glow
        /// ring, a border disc, then the cutout disc. The cutout covers most of the border disc, so
        /// the border shows only as a band borderSize wide. makeNoLongerReadable means the pixels
        /// cannot be read back after Apply.
        /// </summary>
        private Texture2D CreateTexture(int radius, int outlineSize, int borderSize, Color colorOutside, Color colorGlow, Color colorCutOut, Color colorBorder)
        {
            int textureSize = (radius + outlineSize) * 2;
            var tex = new Texture2D(textureSize, textureSize, TextureFormat.ARGB32, false);

            // Paints only pixels strictly closer than radius; a pixel exactly radius away is left
            // unchanged.
            void DrawCircle(Color color, int x, int y, int radius)
            {
                var radiusSquare = radius * radius;
                for (var i = x - radius; i < x + radius + 1; i++)
                {
                    for (var j = y - radius; j < y + radius + 1; j++)
                    {
                        if ((x - i) * (x - i) + (y - j) * (y - j) < radiusSquare)
                        {
                            tex.SetPixel(i, j, color);
                        }
                    }
                }
            }

            void DrawCircleGradient(Color innerColor, Color outerColor, int x, int y, int innerRadius, int outlineSize)
            {
                float innerSquared = innerRadius * innerRadius;
                float outerSquared = (innerRadius + outlineSize) * (innerRadius + outlineSize);

                for (var i = x - (innerRadius + outlineSize); i < x + (innerRadius + outlineSize) + 1; i++)
                {
                    for (var j = y - (innerRadius + outlineSize); j < y + (innerRadius + outlineSize) + 1; j++)
                    {
                        var distSqrd = (x - i) * (x - i) + (y - j) * (y - j);
                        if (distSqrd >= innerSquared && distSqrd <= outerSquared)
                        {
                            // t is measured from the centre, not from the ring's inner edge: with
                            // radius 20 and outline 10, the ring starts 20/30 ≈ 0.67 of the way
                            // toward colorOutside and reaches 1 at its outer edge.
                            var t = Mathf.Sqrt(distSqrd)/(innerRadius + outlineSize);
                            tex.SetPixel(i, j, Color.Lerp(innerColor, outerColor, t));
                        }
                    }
                }
            }
            
            int length = textureSize * textureSize;
            var colours = new Color[length];
            for (var i = 0; i < length; i++)
            {
                colours[i] = colorOutside;
            }
            tex.SetPixels(colours);

            DrawCircleGradient(colorGlow, colorOutside, textureSize / 2, textureSize / 2, radius, outlineSize);
            DrawCircle(colorBorder, textureSize / 2, textureSize / 2, radius + borderSize);
            DrawCircle(colorCutOut, textureSize / 2, textureSize / 2, radius);
            tex.Apply(updateMipmaps: false, makeNoLongerReadable: true);

            return tex;
        }

        /// <summary>
        /// Carries the vertex helper and the image to the mesh helpers in one ref argument.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct Helper
        {
            public VertexHelper vh;
            public SlicedImageInQuad image;
        }
    }
}
