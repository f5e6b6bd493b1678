// Stand-in for QRCoder's Unity renderer UnityQRCode (shipped with the Unity build of QRCoder, which
// no registry serves): draws the QR code's modules into a Texture2D, dark modules black on white.
using UnityEngine;

namespace QRCoder
{
    public class UnityQRCode : AbstractQRCode
    {
        public UnityQRCode(QRCodeData data) : base(data)
        {
        }

        public Texture2D GetGraphic(int pixelsPerModule)
        {
            var modules = QrCodeData.ModuleMatrix;
            var size = modules.Count * pixelsPerModule;
            var texture = new Texture2D(size, size, TextureFormat.RGBA32, false);
            var pixels = new Color[size * size];
            for (var y = 0; y < size; y++)
            {
                for (var x = 0; x < size; x++)
                {
                    // Texture rows run bottom-up, the module matrix top-down.
                    var dark = modules[(size - 1 - y) / pixelsPerModule][x / pixelsPerModule];
                    pixels[y * size + x] = dark ? Color.black : Color.white;
                }
            }

            texture.SetPixels(pixels);
            texture.Apply();
            return texture;
        }
    }
}
