/*
 * Draws a string as a QR code into an existing texture. A ZXing BarcodeWriter sized to the texture
 * returns a Color32 array, which is written to the texture and then uploaded with Apply.
 */
using ZXing;
using ZXing.QrCode;
using UnityEngine;

public class PQRCodeManager
{
    public void create(string inputString, Texture2D textture)
    {
        // Using the texture's own size makes the pixel count equal width × height, which
        // SetPixels32 requires.
        Color32[] encoded = Write(inputString, textture.width, textture.height);
        textture.SetPixels32(encoded);
        textture.Apply();
    }

    Color32[] Write(string content, int width, int height)
    {
        var writer = new BarcodeWriter
        {
            Format = BarcodeFormat.QR_CODE,
            Options = new QrCodeEncodingOptions
            {
                Height = height,
                Width = width
            }
        };
        return writer.Write(content);
    }
}
