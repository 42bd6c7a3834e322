// Stand-in for the old com.google.zxing C# port (not that library): the calls the scanner makes, handing on to ZXing.Net.
using System;
using System.Collections;
using System.Collections.Generic;

namespace com.google.zxing
{
    public enum DecodeHintType { TRY_HARDER }

    public enum BarcodeFormat { QR_CODE, OTHER }

    public abstract class LuminanceSource
    {
        internal global::ZXing.LuminanceSource source;
    }

    public abstract class Binarizer
    {
        internal global::ZXing.Binarizer binarizer;
    }

    public class BinaryBitmap
    {
        internal readonly global::ZXing.BinaryBitmap bitmap;
        public BinaryBitmap(Binarizer binarizer) { bitmap = new global::ZXing.BinaryBitmap(binarizer.binarizer); }
    }

    public class Result
    {
        public string Text { get; private set; }
        public BarcodeFormat BarcodeFormat { get; private set; }
        internal Result(global::ZXing.Result r)
        {
            Text = r.Text;
            // Every format other than QR code becomes OTHER, as the enum here has only these two,
            // while the old port names each format it reads.
            BarcodeFormat = r.BarcodeFormat == global::ZXing.BarcodeFormat.QR_CODE ? BarcodeFormat.QR_CODE : BarcodeFormat.OTHER;
        }
    }

    public class MultiFormatReader
    {
        private readonly global::ZXing.MultiFormatReader reader = new global::ZXing.MultiFormatReader();

        // Null when no code is found in the picture.
        public Result decode(BinaryBitmap image, Hashtable hints)
        {
            var h = new Dictionary<global::ZXing.DecodeHintType, object>();
            foreach (DictionaryEntry e in hints)
                h[(global::ZXing.DecodeHintType)Enum.Parse(typeof(global::ZXing.DecodeHintType), e.Key.ToString())] = e.Value;
            var r = reader.decode(image.bitmap, h);
            // When no code is found this returns null, while the old port's decode throws a
            // ReaderException.
            return r == null ? null : new Result(r);
        }
    }
}

namespace com.google.zxing.common
{
    public class HybridBinarizer : Binarizer
    {
        public HybridBinarizer(LuminanceSource source) { binarizer = new global::ZXing.Common.HybridBinarizer(source.source); }
    }

    public class RGBLuminanceSource : LuminanceSource
    {
        // The scanner passes 8-bit luminance, one byte a pixel (gray = true).
        public RGBLuminanceSource(byte[] pixels, int width, int height, bool gray)
        {
            source = new global::ZXing.RGBLuminanceSource(pixels, width, height, global::ZXing.RGBLuminanceSource.BitmapFormat.Gray8);
        }
    }
}
