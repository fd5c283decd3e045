// Stand-in for ThoughtWorks.QRCode's QRCodeEncoder: encodes text as a QR code Bitmap through QRCoder.
using System;
using System.Drawing;
using System.IO;
using System.Text;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
    /// <summary>
    /// Encodes a string's bytes (in the given encoding) in byte mode, at the error-correction level
    /// set, four pixels a module with a four-module white margin.
    /// </summary>
    public class QRCodeEncoder
    {
        public enum ENCODE_MODE
        {
            BYTE
        }

        public enum ERROR_CORRECTION
        {
            L,
            M,
            Q,
            H
        }

        private const int PixelsPerModule = 4;
        private int m_version = 0;

        public ENCODE_MODE QRCodeEncodeMode { get; set; } = ENCODE_MODE.BYTE;

        public ERROR_CORRECTION QRCodeErrorCorrect { get; set; } = ERROR_CORRECTION.M;

        /// <summary>
        /// 0 picks the smallest version that holds the data; 1 to 40 asks for that version.
        /// </summary>
        public int QRCodeVersion
        {
            get { return m_version; }
            set
            {
                if (value < 0 || value > 40)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "QR code versions are 0 (automatic) to 40.");
                }
                m_version = value;
            }
        }

        public Bitmap Encode(string content, Encoding encoding)
        {
            byte[] png = EncodePng(content, encoding);
            using (MemoryStream stream = new MemoryStream(png))
            using (Bitmap decoded = new Bitmap(stream))
            {
                // A copy, so the Bitmap does not depend on the stream staying open.
                return new Bitmap(decoded);
            }
        }

        private byte[] EncodePng(string content, Encoding encoding)
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }
            if (encoding == null)
            {
                throw new ArgumentNullException(nameof(encoding));
            }
            QRCodeGenerator.ECCLevel level = ToEccLevel(QRCodeErrorCorrect);
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = CreateData(generator, content, encoding, level))
            using (PngByteQRCode renderer = new PngByteQRCode(data))
            {
                return renderer.GetGraphic(PixelsPerModule, true);
            }
        }

        private QRCodeData CreateData(QRCodeGenerator generator, string content, Encoding encoding, QRCodeGenerator.ECCLevel level)
        {
            if (m_version == 0)
            {
                return generator.CreateQrCode(encoding.GetBytes(content), level);
            }
            if (encoding.CodePage == Encoding.UTF8.CodePage)
            {
                // Byte mode with UTF-8 and no byte-order mark: the same bytes as above, at the
                // version asked for.
                return generator.CreateQrCode(content, level, true, false, QRCodeGenerator.EciMode.Default, m_version);
            }
            throw new NotSupportedException("A fixed QR code version is taken only with UTF-8; set QRCodeVersion to 0.");
        }

        private static QRCodeGenerator.ECCLevel ToEccLevel(ERROR_CORRECTION level)
        {
            switch (level)
            {
                case ERROR_CORRECTION.L: return QRCodeGenerator.ECCLevel.L;
                case ERROR_CORRECTION.M: return QRCodeGenerator.ECCLevel.M;
                case ERROR_CORRECTION.Q: return QRCodeGenerator.ECCLevel.Q;
                case ERROR_CORRECTION.H: return QRCodeGenerator.ECCLevel.H;
                default: throw new ArgumentOutOfRangeException(nameof(level));
            }
        }
    }
}
