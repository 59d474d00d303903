/*
 * Picks the startup window from the first command-line argument using exact, case-sensitive
 * matches. No argument, or any other value, falls back to VoiceSearchWindow. For capture, the
 * primary screen is copied into a GDI+ Bitmap, saved as PNG into a memory stream and decoded into
 * a WPF BitmapImage. Both images then go to Window7, which is shown borderless and maximized.
 */
using s2t_expert.window;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

namespace s2t_expert
{
    /// <summary>
    /// App.xaml 的交互逻辑：参数 translate 打开语音翻译，capture 打开截图，其它打开语音搜索
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            string mode = e.Args.Length > 0 ? e.Args[0] : "";
            Window window;
            if ("translate".Equals(mode))
            {
                window = new VoiceTranslateWindow();
            }
            else if ("capture".Equals(mode))
            {
                Rectangle bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.CopyFromScreen(bounds.Location, System.Drawing.Point.Empty, bounds.Size);
                }
                MemoryStream ms = new MemoryStream();
                bitmap.Save(ms, ImageFormat.Png);
                // Saving leaves the stream at its end, so it is rewound to let the decoder read
                // the PNG from the start.
                ms.Position = 0;
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                // OnLoad decodes everything during EndInit, so the image does not rely on the
                // stream afterwards.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = ms;
                bitmapImage.EndInit();
                window = new Window7(bitmapImage, bitmap);
                window.WindowStyle = WindowStyle.None;
                window.WindowState = WindowState.Maximized;
            }
            else
            {
                window = new VoiceSearchWindow();
            }
            window.Show();
        }
    }
}
