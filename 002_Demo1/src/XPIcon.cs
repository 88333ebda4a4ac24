using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;

namespace Demo1 {
    /// <summary>
    /// Converts a system Icon to Bitmap for XP icons with alpha transparency
    /// </summary>
    public class XPIcon {
        [StructLayout(LayoutKind.Sequential)]
        internal class ICONINFO {
            /// <summary>
            /// All ICONINFO fields are mapped in order, so the bitmap handles land at the
            /// correct offsets for the process bitness.
            /// </summary>
            public int fIcon = 0;
            public int xHotspot = 0;
            public int yHotspot = 0;
            public IntPtr hbmMask = new IntPtr(0);
            public IntPtr hbmColor = new IntPtr(0);
        }
        [DllImport("user32.dll", EntryPoint="GetIconInfo")]
        internal static extern bool GetIconInfo(IntPtr hIcon,
            [In, Out, MarshalAs(UnmanagedType.LPStruct)] ICONINFO pIconInfo);
        [DllImport("gdi32.dll", EntryPoint="GetBitmapBits")]
        internal static extern bool GetBitmapBits(IntPtr hBitmap, int cbBuffer, IntPtr lpvBits);
        [DllImport("gdi32.dll", EntryPoint="DeleteObject")]
        internal static extern bool DeleteObject(IntPtr hBitmap);

        private XPIcon() {}

        /// <summary>
        /// Converts an icon into a bitmap
        /// </summary>
        /// <param name="icon">Icon to be converted</param>
        /// <returns>Converted icon as new bitmap object</returns>
        public static Bitmap ToBitmap(Icon icon) {
            // A 32-bit ARGB bitmap keeps the icon's per-pixel alpha, which Icon.ToBitmap can drop.
            Bitmap result = new Bitmap(icon.Width, icon.Height, PixelFormat.Format32bppArgb);
            BitmapData data = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            ICONINFO iconInfo = new ICONINFO();
            GetIconInfo(icon.Handle, iconInfo);
            // Buffer size is the locked bitmap's rows times stride. This assumes the colour bitmap
            // is 32bpp at the icon's size.
            int bytes = result.Height * data.Stride;
            GetBitmapBits(iconInfo.hbmColor, bytes, data.Scan0);
            // GetIconInfo creates copies of both bitmaps, and the caller must delete them.
            DeleteObject(iconInfo.hbmMask);
            DeleteObject(iconInfo.hbmColor);
            result.UnlockBits(data);
            return result;
        }
    }
}
