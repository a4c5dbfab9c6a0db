/*
 * Saves JPEG bytes to the public Pictures folder, shares them, and builds demotivator posters by
 * nesting a picture inside borders and writing a caption below it. Every step works on encoded
 * bytes: each WrapInBorder call decodes, draws onto a larger canvas and re-encodes at quality 100.
 * The border calls therefore hand byte arrays from one to the next and zero each intermediate
 * after use. CreateDemotivator first crops 15 pixels from each edge, measures how many caption
 * characters fit the width, wraps the caption at spaces and adds 80 pixels of bottom border for
 * each extra line.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Java.IO;
using Xamarin.Forms;
using Environment = Android.OS.Environment;
using Uri = Android.Net.Uri;

namespace MemeCreator.Droid.Services
{
    public class SavePictureService : MemeCreator.Models.ISavePicture
    {
        public string SavePictureToDisk(string filename, byte[] imageData)
        {
            var dirPath = Environment.GetExternalStoragePublicDirectory(Environment.DirectoryPictures).AbsolutePath;

            // Appends 17 digits of local time down to the millisecond, so repeated saves under the
            // same prefix get distinct names unless they fall in the same millisecond.
            var newFilename = filename + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".jpg";
            var filePath = System.IO.Path.Combine(dirPath, newFilename);
            try
            {
                System.IO.File.WriteAllBytes(filePath, imageData);
                var mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
                mediaScanIntent.SetData(Uri.FromFile(new File(filePath)));
                // The media-scan broadcast asks Android to index the new file so gallery apps list
                // it.
                Xamarin.Forms.Forms.Context.SendBroadcast(mediaScanIntent);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                // Any failure in writing or broadcasting is printed and turned into null; Share
                // checks for it and returns null without opening the chooser.
                return null;
            }
            return filePath;
        }

        public string Share(string filename, byte[] imageData, string pathFile)
        {
            var mainActiv = Helpers.Holder.Main;

            // When pathFile is null or empty, the bytes are saved first. Otherwise the given file
            // is shared and imageData is ignored.
            var path = string.IsNullOrEmpty(pathFile) ? SavePictureToDisk(filename, imageData) : pathFile;
            if (path == null) return null;
            Uri pathUri = Uri.Parse($"file://{path}");

            var sharingIntent = new Intent();
            sharingIntent.SetAction(Intent.ActionSend);
            sharingIntent.SetType("image/*");
            sharingIntent.PutExtra(Intent.ExtraText, "Memecreator");
            sharingIntent.PutExtra(Intent.ExtraStream, pathUri);
            // Lets the app picked in the chooser read the file URI passed in ExtraStream.
            sharingIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
            mainActiv.StartActivity(Intent.CreateChooser(sharingIntent, "Share via"));
            return path;
        }

        public byte[] CreatePreviewDemotivatorBoder(byte[] imageData)
        {
            // Adds three 5-pixel borders (black, white, black). Each one adds 10 pixels to both
            // width and height, so a 100×100 picture comes back as 130×130.
            byte[] blackPreviewBorder = WrapInBorder(imageData , Android.Graphics.Color.Black, 5,5,5);
            byte[] whitePreviewBorder = WrapInBorder(blackPreviewBorder, Android.Graphics.Color.White, 5, 5, 5);
            // Array.Clear only zeroes the intermediate buffer's contents; the array is freed like
            // any other object once nothing refers to it.
            Array.Clear(blackPreviewBorder, 0, blackPreviewBorder.Length);
            byte[] previewResult = WrapInBorder(whitePreviewBorder, Android.Graphics.Color.Black, 5, 5, 5);
            Array.Clear(whitePreviewBorder, 0, whitePreviewBorder.Length);
            return previewResult;

        }

        public byte[] CreateDemotivator(byte[] imageData, string text)
        {
            // Size trace for a 300×300 input: the crop gives 270×270, the black border 280×280,
            // the white border 290×290, and the wide black frame (50 on the sides and top, 100 at
            // the bottom) 390×440.
            byte[] croppedImageData = CropBorders(imageData);
            byte[] blackSideBorder = WrapInBorder(croppedImageData, Android.Graphics.Color.Black, 5, 5, 5);
            Array.Clear(croppedImageData, 0, croppedImageData.Length);
            byte[] whiteBorder = WrapInBorder(blackSideBorder, Android.Graphics.Color.White, 5,5,5);
            Array.Clear(blackSideBorder, 0, blackSideBorder.Length);
            byte[] blackBorder = WrapInBorder(whiteBorder, Android.Graphics.Color.Black, 50, 50, 100);
            Array.Clear(whiteBorder, 0, whiteBorder.Length);

            var cord = BitmapFactory.DecodeByteArray(blackBorder, 0, blackBorder.Length);

            // The font size is 5% of the framed height, truncated; a 440-pixel frame gives 22.
            int fontSize = (int) (cord.Height*0.05);
            var paint = new Paint(PaintFlags.AntiAlias);
            paint.TextSize = fontSize;
            paint.Color = Android.Graphics.Color.White;
            paint.TextAlign = Paint.Align.Center;
            paint.SetStyle(Paint.Style.Fill);
            
            //Break text into several strings
            text = text ?? "";
            float[] width = new float[1];
            // BreakText counts how many leading characters fit the full bitmap width at this size.
            // StringWrap uses that single count as the line limit for every line.
            var charCount = paint.BreakText(text, true, cord.Width, width);
            
            string[] lines = StringWrap(text, charCount);
            // Each line beyond the first adds 80 pixels of black at the bottom. cord is decoded
            // again from the enlarged bytes so that the canvas below matches the new size.
            if (lines.Length>1)
            {
                blackBorder = WrapInBorder(blackBorder, Android.Graphics.Color.Black,0,0, 80*(lines.Length-1));
                cord.Recycle();
                cord = BitmapFactory.DecodeByteArray(blackBorder, 0, blackBorder.Length);
            }
            Array.Clear(blackBorder, 0, blackBorder.Length);

            var b = Bitmap.CreateBitmap(cord.Width, cord.Height, cord.GetConfig());
            
            var canvas = new Canvas(b);
            canvas.DrawBitmap(cord, 0, 0, null);
            cord.Recycle();

            // The first baseline sits 20 pixels plus one font size per line above the bottom edge.
            // For a height of 440, font size 22 and one line it is at 398; each further line goes
            // one font size lower. With zero lines nothing is drawn.
            int yLine = b.Height - 20 - lines.Length * fontSize;
            for (int i = 0; i < lines.Length; i++)
            {
                // Align.Center makes x the horizontal centre of each line; Width / 2 uses integer
                // division.
                canvas.DrawText(lines[i], b.Width / 2, yLine, new Paint(paint));
                yLine += fontSize;
            }
            
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            b.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
            b.Recycle();

            return stream.ToArray();
        }

        /// <summary>
        /// Cuts text whenever the running character count reaches maxCharLen. If a space was seen
        /// in the current piece, the piece ends before the last space and that space is dropped;
        /// otherwise the word is cut mid-way. Examples: "ab cd ef" with 5 gives "ab" and "cd ef";
        /// "abcdefg" with 3 gives "abc", "def", "g". A limit of zero or less returns no lines.
        /// </summary>
        private string[] StringWrap(string text, int maxCharLen)
        {
            if (maxCharLen <= 0)
            {
                return new string[0];
            }

            var list = new System.Collections.Generic.List<string>();
            int lastWordEnd = 0;
            int currentCycleBegin = 0;
            int currChar = 0;
            char[] delims = { ' ' };

            for (int i = 0; i < text.Length; i++)
            {
                if (currChar == maxCharLen)
                {
                    currChar = -1;
                    if (lastWordEnd > currentCycleBegin)
                    {
                        list.Add(text.Substring(currentCycleBegin, lastWordEnd - currentCycleBegin));
                        lastWordEnd++;
                        currentCycleBegin = lastWordEnd;
                    }
                    else
                    {
                        list.Add(text.Substring(currentCycleBegin, i - currentCycleBegin));
                        currentCycleBegin = i;
                        currChar = 0;
                    }
                }
                if (delims.Contains(text[i]))
                {
                    lastWordEnd = i;
                }
                currChar++;
            }

            // Whatever is left after the last cut becomes the final line; empty text adds nothing.
            if (text.Length > currentCycleBegin)
            {
                list.Add(text.Substring(currentCycleBegin));
            }
            return list.ToArray();
        }


        /// <summary>
        /// The new bitmap is wider by twice sidesThickness and taller by top plus bottom, and is
        /// filled with color. The original is drawn unscaled into a rectangle of its own size,
        /// offset by the side and top thickness.
        /// </summary>
        private byte[] WrapInBorder(byte[] imageData, Android.Graphics.Color color, int sidesThickness, int topThickness, int bottomThickness)
        {
            Bitmap bmp = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);
            int orgBmpWidth = bmp.Width;
            int orgBmpHeight = bmp.Height;
            int newBmpWidth = bmp.Width + sidesThickness * 2;
            int newBmpHeight = bmp.Height + topThickness + bottomThickness;
            var rectf = new RectF(sidesThickness, topThickness, orgBmpWidth + sidesThickness, orgBmpHeight + topThickness);
            var b = Bitmap.CreateBitmap(newBmpWidth, newBmpHeight, bmp.GetConfig());
            
            var canvas = new Canvas(b);
            canvas.DrawColor(color);
            canvas.DrawBitmap(bmp, null, rectf, null);
            bmp.Recycle();

            var stream = new System.IO.MemoryStream();
            b.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
            b.Recycle();
            return stream.ToArray();
            
        }

        /// <summary>
        /// Cuts 15 pixels from every edge and returns a bitmap of Width−30 by Height−30. Android's
        /// CreateBitmap throws unless the source is more than 30 pixels in each direction.
        /// </summary>
        private byte[] CropBorders(byte[] imageData)
        {
            var bmp = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);
            var height = bmp.Width;
            var width = bmp.Height;
            var resultBmp = Bitmap.CreateBitmap(bmp, 15, 15, height-30, width-30);
            var stream = new System.IO.MemoryStream();
            resultBmp.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
            bmp.Recycle();
            resultBmp.Recycle();
            return stream.ToArray();
        }
    }
}
