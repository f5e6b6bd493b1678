/*
 * Encodes text as a QR code with error-correction level Q and renders it to a Texture2D at 20
 * pixels per module.
 */
using QRCoder;
using UnityEngine;

namespace Sydenor.UI.Utils;

public static class QRCodeUtils
{
	public static Texture2D GetQRTexture(string text)
	{
		var generator = new QRCodeGenerator();
		var data = generator.CreateQrCode(text, QRCodeGenerator.ECCLevel.Q);
		var qrCode = new UnityQRCode(data);
		return qrCode.GetGraphic(20);
	}
}
