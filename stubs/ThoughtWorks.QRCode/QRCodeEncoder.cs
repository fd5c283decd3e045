// Stand-in for ThoughtWorks.QRCode's QRCodeEncoder: encodes text as a QR code Bitmap through QRCoder.
using System.Drawing;
using System.IO;
using System.Text;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
    /// <summary>
    /// Encodes a string's bytes (in the given encoding) in byte mode, at error-correction level M,
    /// in the smallest version that holds them (QRCodeVersion 0), four pixels a module with a
    /// four-module white margin.
    /// </summary>
    public class QRCodeEncoder
    {
        public enum ENCODE_MODE
        {
            BYTE
        }

        public enum ERROR_CORRECTION
        {
            M
        }

        private const int PixelsPerModule = 4;

        public ENCODE_MODE QRCodeEncodeMode { get; set; } = ENCODE_MODE.BYTE;

        public ERROR_CORRECTION QRCodeErrorCorrect { get; set; } = ERROR_CORRECTION.M;

        public int QRCodeVersion { get; set; }

        public Bitmap Encode(string content, Encoding encoding)
        {
            byte[] png;
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(encoding.GetBytes(content), QRCodeGenerator.ECCLevel.M))
            using (PngByteQRCode renderer = new PngByteQRCode(data))
            {
                png = renderer.GetGraphic(PixelsPerModule, true);
            }
            using (MemoryStream stream = new MemoryStream(png))
            using (Bitmap decoded = new Bitmap(stream))
            {
                // A copy, so the Bitmap does not depend on the stream staying open.
                return new Bitmap(decoded);
            }
        }
    }
}
