// Stand-in for the Bitmap renderer of ZXing.Net's .NET Framework builds: turns a BitMatrix into black and white pixels.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using ZXing.Common;

namespace ZXing.Rendering
{
    /// <summary>
    /// One pixel per matrix cell: set cells black, the rest white. The writer has already scaled
    /// the matrix to the requested Width and Height. No text is drawn under the bars.
    /// </summary>
    public class MonochromeBitmapRenderer : IBarcodeRenderer<Bitmap>
    {
        private const int Black = unchecked((int)0xFF000000);
        private const int White = unchecked((int)0xFFFFFFFF);

        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content)
        {
            return Render(matrix, format, content, null);
        }

        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            if (matrix == null)
            {
                throw new ArgumentNullException(nameof(matrix));
            }
            int width = matrix.Width;
            int height = matrix.Height;
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            try
            {
                int[] row = new int[width];
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        row[x] = matrix[x, y] ? Black : White;
                    }
                    Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, width);
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
            return bitmap;
        }
    }
}
