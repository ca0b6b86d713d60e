/*
 * Re-encodes an image file as JPEG and returns it as Base64, lowering quality and then width until
 * the bytes fit a kilobyte target. CompressImageToBase64 runs the search loop and calls
 * CompressImage for each attempt, always starting from the original image, so losses do not build
 * up between attempts. Exceptions from reading or encoding are not caught and reach the caller.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace RenvaZa.IMG
{
    public class ImageCompressor
    {
        public static string CompressImageToBase64(string imagePath, int targetSizeInKB = 500,
            long initialQuality = 80L, long minQuality = 10L, int widthReductionStep = 100)
        {

            var originalData = File.ReadAllBytes(imagePath);

            using (var originalImage = Image.FromFile(imagePath))
            {
                long quality = initialQuality;
                int width = originalImage.Width;
                int height = originalImage.Height;

                var compressedData = CompressImage(originalImage, quality, width, height);

                // The target counts 1024-byte kilobytes, so the default 500 means 512000 bytes;
                // once quality reaches minQuality the loop ends and the result may still exceed
                // the target.
                while (compressedData.Length > targetSizeInKB * 1024 && quality > minQuality)
                {
                    // With the defaults quality steps 80, 70 … 10; a minQuality not hit exactly
                    // ends one step below it, e.g. 15 gives 20 then 10.
                    quality -= 10;
                    compressedData = CompressImage(originalImage, quality, width, height);
                    // Width shrinks only when lowering quality alone did not fit, and never to zero.
                    if (compressedData.Length > targetSizeInKB * 1024 && width > widthReductionStep)
                    {
                        width -= widthReductionStep;
                        // Height keeps the original aspect ratio and truncates: 1200x800 at width
                        // 1100 gives 800 × 1100 / 1200 = 733.3, so 733.
                        height = (int)(originalImage.Height * ((double)width / originalImage.Width));
                        compressedData = CompressImage(originalImage, quality, width, height);
                    }
                }
                return Convert.ToBase64String(compressedData);
            }
        }

        private static byte[] CompressImage(Image image, long quality, int width, int height)
        {
            // The Bitmap constructor scales to the given size, and the result is saved as JPEG
            // whatever the input format was.
            using (var resizedImage = new Bitmap(image, new Size(width, height)))
            using (var ms = new MemoryStream())
            {
                EncoderParameters encoderParameters = new EncoderParameters(1);
                encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, quality);

                var codecInfo =
                    ImageCodecInfo.GetImageDecoders().First( c => c.FormatID == ImageFormat.Jpeg.Guid);
                resizedImage.Save(ms, codecInfo, encoderParameters);


                return ms.ToArray();
            }
        }
    }

}
