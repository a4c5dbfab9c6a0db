// Stand-in for Mono.Android's Android.Graphics and Android.Graphics.Drawables: bitmaps, matrices and canvases hand
// their pixel work on to SixLabors.ImageSharp, so decoding, scaling, turning, drawing and compressing give real
// pixels. Canvas.DrawText draws each character but a space as a filled block of the paint's colour.
using System;
using System.IO;
using System.Numerics;
using System.Threading.Tasks;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using SixLabors.ImageSharp.Processing.Processors.Transforms;
using Image = SixLabors.ImageSharp.Image;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public static Color Transparent => new Color(0, 0, 0, 0);
        public static Color Black => new Color(0, 0, 0, 255);
        public static Color White => new Color(255, 255, 255, 255);

        public static implicit operator int(Color color)
        {
            return color.A << 24 | color.R << 16 | color.G << 8 | color.B;
        }

        internal Rgba32 ToRgba32()
        {
            return new Rgba32(R, G, B, A);
        }
    }

    public enum Format
    {
        Rgb565 = 4
    }

    public enum ImageFormat
    {
        Jpeg = 256
    }

    public class Point : Java.Lang.Object
    {
    }

    public class Rect : Java.Lang.Object
    {
    }

    public class RectF : Java.Lang.Object
    {
        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Left { get; }
        public float Top { get; }
        public float Right { get; }
        public float Bottom { get; }
    }

    /// <summary>An affine transform; a point is mapped by the pre operations first and the post operations last.</summary>
    public class Matrix : Java.Lang.Object
    {
        internal Matrix3x2 Value { get; private set; } = Matrix3x2.Identity;

        public bool PostRotate(float degrees)
        {
            Value *= Matrix3x2.CreateRotation(degrees * MathF.PI / 180);
            return true;
        }

        public bool PreRotate(float degrees)
        {
            Value = Matrix3x2.CreateRotation(degrees * MathF.PI / 180) * Value;
            return true;
        }

        public bool PreScale(float sx, float sy)
        {
            Value = Matrix3x2.CreateScale(sx, sy) * Value;
            return true;
        }
    }

    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(Image<Rgba32> image)
        {
            Image = image;
        }

        internal Image<Rgba32> Image { get; }

        public int Width => Image.Width;
        public int Height => Image.Height;
        public bool IsRecycled { get; private set; }

        public enum CompressFormat
        {
            Jpeg,
            Png
        }

        public enum Config
        {
            Argb8888
        }

        public Config GetConfig()
        {
            return Config.Argb8888;
        }

        public void Recycle()
        {
            // Only sets the flag here: the pixels stay usable, and drawing or compressing a
            // recycled bitmap still works. On Android that throws.
            IsRecycled = true;
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            // Returns true whenever it returns. A failure to encode throws out of ImageSharp here,
            // where Android's Compress reports false.
            if (format == CompressFormat.Jpeg)
                Image.SaveAsJpeg(stream, new SixLabors.ImageSharp.Formats.Jpeg.JpegEncoder { Quality = quality });
            else
                Image.SaveAsPng(stream);
            return true;
        }

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            return new Bitmap(new Image<Rgba32>(width, height));
        }

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height)
        {
            // A rectangle that leaves the source throws ImageSharp's exception here. Android
            // throws IllegalArgumentException.
            return new Bitmap(source.Image.Clone(c => c.Crop(new Rectangle(x, y, width, height))));
        }

        /// <summary>The part of the source drawn through the matrix, in a bitmap just large enough for it.</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            var transform = m?.Value ?? Matrix3x2.Identity;
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            foreach (var corner in new[] { new Vector2(0, 0), new Vector2(width, 0), new Vector2(0, height), new Vector2(width, height) })
            {
                var p = Vector2.Transform(corner, transform);
                minX = Math.Min(minX, p.X);
                minY = Math.Min(minY, p.Y);
                maxX = Math.Max(maxX, p.X);
                maxY = Math.Max(maxY, p.Y);
            }
            var target = new Size((int)Math.Round(maxX - minX), (int)Math.Round(maxY - minY));
            transform *= Matrix3x2.CreateTranslation(-minX, -minY);
            IResampler sampler = filter ? KnownResamplers.Bicubic : KnownResamplers.NearestNeighbor;
            return new Bitmap(source.Image.Clone(c => c.Transform(new Rectangle(x, y, width, height), transform, target, sampler)));
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            IResampler sampler = filter ? KnownResamplers.Bicubic : KnownResamplers.NearestNeighbor;
            return new Bitmap(src.Image.Clone(c => c.Resize(dstWidth, dstHeight, sampler)));
        }
    }

    public static class BitmapFactory
    {
        /// <summary>Null where the bytes are no picture.</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            try
            {
                return new Bitmap(Image.Load<Rgba32>(new ReadOnlySpan<byte>(data, offset, length)));
            }
            catch (UnknownImageFormatException)
            {
                return null;
            }
            catch (InvalidImageContentException)
            {
                return null;
            }
        }

        public static Bitmap DecodeFile(string pathName)
        {
            var data = File.ReadAllBytes(pathName);
            return DecodeByteArray(data, 0, data.Length);
        }

        public static async Task<Bitmap> DecodeStreamAsync(Stream stream)
        {
            using (var copy = new MemoryStream())
            {
                await stream.CopyToAsync(copy);
                return DecodeByteArray(copy.GetBuffer(), 0, (int)copy.Length);
            }
        }
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1
    }

    public class Paint : Java.Lang.Object
    {
        /// <summary>
        /// The flags are ignored. A new paint's colour is transparent here, so text drawn before
        /// Color is set leaves nothing. Android's Paint starts black.
        /// </summary>
        public Paint(PaintFlags flags)
        {
        }

        public Paint(Paint paint)
        {
            TextSize = paint.TextSize;
            Color = paint.Color;
            TextAlign = paint.TextAlign;
        }

        public float TextSize { get; set; }
        public Color Color { get; set; }
        public Align TextAlign { get; set; }

        /// <summary>The width the stand-in gives every character: half the text size.</summary>
        internal float CharWidth => TextSize / 2;

        public enum Align
        {
            Left,
            Center,
            Right
        }

        public enum Style
        {
            Fill,
            Stroke
        }

        public void SetStyle(Style style)
        {
        }

        /// <summary>How many characters fit in maxWidth, each taken as half the text size wide.</summary>
        public int BreakText(string text, bool measureForwards, float maxWidth, float[] measuredWidth)
        {
            // measureForwards is ignored; counting always starts at the text's first character.
            // Android counts from the end when it is false.
            var count = Math.Min(text.Length, (int)(maxWidth / CharWidth));
            if (measuredWidth != null && measuredWidth.Length > 0)
                measuredWidth[0] = count * CharWidth;
            return count;
        }
    }

    public class Canvas : Java.Lang.Object
    {
        private readonly Bitmap _bitmap;

        public Canvas(Bitmap bitmap)
        {
            _bitmap = bitmap;
        }

        public void DrawColor(Color color)
        {
            using (var fill = new Image<Rgba32>(_bitmap.Width, _bitmap.Height, color.ToRgba32()))
                _bitmap.Image.Mutate(c => c.DrawImage(fill, 1f));
        }

        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
        {
            _bitmap.Image.Mutate(c => c.DrawImage(bitmap.Image, new SixLabors.ImageSharp.Point((int)left, (int)top), 1f));
        }

        /// <summary>The whole bitmap (src is null here) scaled into dst.</summary>
        public void DrawBitmap(Bitmap bitmap, Rect src, RectF dst, Paint paint)
        {
            using (var scaled = bitmap.Image.Clone(c => c.Resize((int)(dst.Right - dst.Left), (int)(dst.Bottom - dst.Top))))
                _bitmap.Image.Mutate(c => c.DrawImage(scaled, new SixLabors.ImageSharp.Point((int)dst.Left, (int)dst.Top), 1f));
        }

        /// <summary>
        /// Each character a block as wide as BreakText measures it (half the text size) and the text size high, standing
        /// on the baseline y; x is the text's left, centre or right as the paint's TextAlign says. Spaces stay blank.
        /// </summary>
        public void DrawText(string text, float x, float y, Paint paint)
        {
            var width = paint.CharWidth;
            var color = paint.Color.ToRgba32();
            var left = x - text.Length * width * (paint.TextAlign == Paint.Align.Center ? 0.5f : paint.TextAlign == Paint.Align.Right ? 1 : 0);
            int top = Math.Max(0, (int)Math.Round(y - paint.TextSize)), bottom = Math.Min(_bitmap.Height, (int)Math.Round(y));
            for (var i = 0; i < text.Length; i++)
            {
                if (text[i] == ' ')
                    continue;
                int from = Math.Max(0, (int)Math.Round(left + i * width)), to = Math.Min(_bitmap.Width, (int)Math.Round(left + (i + 1) * width));
                for (var px = from; px < to; px++)
                    for (var py = top; py < bottom; py++)
                        _bitmap.Image[px, py] = color;
            }
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Android.Content.Res.Resources resources, Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }
    }

    public class GradientDrawable : Drawable
    {
        public int Color { get; private set; }
        public int StrokeWidth { get; private set; }
        public int StrokeColor { get; private set; }
        public float CornerRadius { get; private set; }

        public void SetColor(int argb)
        {
            Color = argb;
        }

        public void SetStroke(int width, int color)
        {
            StrokeWidth = width;
            StrokeColor = color;
        }

        public void SetCornerRadius(float radius)
        {
            CornerRadius = radius;
        }
    }
}
