// Stand-in for the Vuforia plug-in (not the plug-in itself): the camera device, whose frames are grayscale pictures set from outside (SetFrame/LoadFrame).
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Vuforia
{
    public class Image
    {
        public enum PIXEL_FORMAT { GRAYSCALE }
        public byte[] Pixels { get; private set; }
        public int BufferWidth { get; private set; }
        public int BufferHeight { get; private set; }
        internal Image(byte[] pixels, int w, int h) { Pixels = pixels; BufferWidth = w; BufferHeight = h; }
    }

    public class CameraDevice
    {
        public static CameraDevice Instance { get; } = new CameraDevice();
        private Image frame;
        private bool grayscale;

        // Frames come once 8-bit grayscale, the only format given, is asked for.
        public bool SetFrameFormat(Image.PIXEL_FORMAT f, bool enabled)
        {
            grayscale = enabled;
            return true;
        }

        public Image GetCameraImage(Image.PIXEL_FORMAT f)
        {
            return grayscale ? frame : null;
        }

        // What the camera sees from now on (8-bit gray, width*height bytes); null = nothing.
        public void SetFrame(byte[] gray, int width, int height)
        {
            frame = gray == null ? null : new Image(gray, width, height);
        }

        public void LoadFrame(string imageFile)
        {
            using (var src = new Bitmap(imageFile))
            using (var bmp = new Bitmap(src.Width, src.Height, PixelFormat.Format32bppArgb))
            {
                using (var g = Graphics.FromImage(bmp)) { g.Clear(Color.White); g.DrawImage(src, 0, 0, src.Width, src.Height); }
                var data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                var argb = new byte[data.Stride * bmp.Height];
                Marshal.Copy(data.Scan0, argb, 0, argb.Length);
                bmp.UnlockBits(data);
                var gray = new byte[bmp.Width * bmp.Height];
                for (int y = 0; y < bmp.Height; y++)
                    for (int x = 0; x < bmp.Width; x++)
                    {
                        int i = y * data.Stride + x * 4; // B, G, R, A
                        gray[y * bmp.Width + x] = (byte)((argb[i] * 29 + argb[i + 1] * 150 + argb[i + 2] * 77) >> 8);
                    }
                SetFrame(gray, bmp.Width, bmp.Height);
            }
        }
    }
}
