// Stand-in for ZXing.Net's non-generic ZXing.BarcodeWriter (its .NET Framework builds only): the generic writer with a Bitmap renderer.
using System.Drawing;
using ZXing.Rendering;

namespace ZXing
{
    /// <summary>
    /// Encodes with ZXing.Net's own writer (Format, Options) and renders the result as a
    /// System.Drawing.Bitmap.
    /// </summary>
    public class BarcodeWriter : BarcodeWriter<Bitmap>
    {
        public BarcodeWriter()
        {
            Renderer = new MonochromeBitmapRenderer();
        }
    }
}
