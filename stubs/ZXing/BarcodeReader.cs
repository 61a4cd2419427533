// Stands in for the Unity build of ZXing.Net, whose BarcodeReader decodes a camera frame given as
// UnityEngine.Color32[]. The ZXing.Net package's .NET builds have only BarcodeReaderGeneric, so this
// reader turns the pixels into a luminance image and hands on to it. Unity's GetPixels32 gives rows
// bottom-up; they are turned top-down here, so the image is read the way the camera saw it.
using UnityEngine;

namespace ZXing
{
    public class BarcodeReader : BarcodeReaderGeneric
    {
        public Result Decode(Color32[] rawColor32, int width, int height)
        {
            byte[] luminances = new byte[width * height];
            for (int y = 0; y < height; y++)
            {
                int from = (height - 1 - y) * width;
                int to = y * width;
                for (int x = 0; x < width; x++)
                {
                    Color32 c = rawColor32[from + x];
                    luminances[to + x] = (byte)((c.r * 306 + c.g * 601 + c.b * 117) >> 10);
                }
            }
            return Decode(new RGBLuminanceSource(luminances, width, height, RGBLuminanceSource.BitmapFormat.Gray8));
        }
    }
}
