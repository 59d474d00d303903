/*
 * Converts a GDI+ Bitmap into a WPF BitmapSource through a temporary GDI bitmap handle.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace s2t_expert.utils
{
    public class BitmapImageUtil
    {
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Bitmap 转为 BitmapSource
        /// </summary>
        public static BitmapSource getBitMapSourceFromBitmap(Bitmap bitmap)
        {
            // GetHbitmap creates a new GDI object on each call, and garbage collection does not
            // free it, hence DeleteObject in finally.
            IntPtr hBitmap = bitmap.GetHbitmap();
            try
            {
                // The returned source keeps its own copy of the pixels and does not need the
                // handle afterwards.
                return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }
    }
}
