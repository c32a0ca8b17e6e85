// Stand-in for the WebP wrapper library, which no registry here serves. It hands the decoding
// on to SkiaSharp.
using System;
using System.Drawing;
using System.IO;
using SkiaSharp;

namespace rEASYze
{
    public class WebP : IDisposable
    {
        /// <summary>
        /// Decodes the bytes of a WebP file into a 32-bit ARGB bitmap.
        /// </summary>
        public Bitmap Decode(byte[] data)
        {
            using (SKBitmap decoded = SKBitmap.Decode(data))
            using (SKData png = decoded.Encode(SKEncodedImageFormat.Png, 100))
            using (MemoryStream stream = new MemoryStream(png.ToArray()))
            using (Bitmap loaded = new Bitmap(stream))
            {
                // A copy, so the bitmap does not depend on the stream.
                return new Bitmap(loaded);
            }
        }

        public void Dispose()
        {
        }
    }
}
