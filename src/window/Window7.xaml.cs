/*
 * Shows a captured bitmap as the window background, lets the user drag a rectangle over it, and
 * copies that region of the original bitmap to the clipboard when the user double-clicks inside
 * it. Mouse down records the anchor point, mouse move resizes a gray border from that point, and
 * mouse up or leaving the window ends the drag. The double-click converts the border's layout
 * coordinates into bitmap pixels before cropping.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.TextFormatting;

namespace s2t_expert.window
{
    /// <summary>
    /// Window7.xaml 的交互逻辑
    /// </summary>
    public partial class Window7 : Window
    {
        /// <summary>
        /// The BitmapImage is only displayed; GlobalBitmap is the pixel source for the crop and is
        /// disposed after a copy.
        /// </summary>
        BitmapImage GlobalBitmapImage;
        Bitmap GlobalBitmap;
        /// <summary>
        /// True from mouse down until mouse up or the pointer leaves the window.
        /// </summary>
        bool DownFlag;
        System.Windows.Point PreviousPoint;
        Border globalBorder;

        public Window7(BitmapImage bitmapImage, Bitmap bitMap)
        {
            InitializeComponent();
            this.GlobalBitmap = bitMap;
            this.GlobalBitmapImage = bitmapImage;
            ImageBrush brush = new ImageBrush();
            brush.ImageSource = GlobalBitmapImage;
            mainGrid.Background = brush;
            this.globalBorder = new Border();
            globalBorder.BorderBrush = System.Windows.Media.Brushes.Gray;
            globalBorder.BorderThickness = new System.Windows.Thickness(1);
            // The border starts with no size; MouseMove later gives it a top-left alignment, a
            // margin and a size.
            this.mainGrid.Children.Add(globalBorder);
        }

        private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DownFlag = true;
            PreviousPoint = e.GetPosition(this.mainGrid);
        }

        private void Window_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (DownFlag)
            {
                System.Windows.Point current = e.GetPosition(this.mainGrid);
                // Abs and Min let the drag go in any direction: dragging from (100,80) to (40,120)
                // gives a 60×40 box at (40,80).
                double width = Math.Abs(PreviousPoint.X - current.X);
                double height = Math.Abs(PreviousPoint.Y - current.Y);
                double imageX = Math.Min(PreviousPoint.X, current.X);
                double imageY = Math.Min(PreviousPoint.Y, current.Y);
                globalBorder.Margin = new System.Windows.Thickness(imageX, imageY, 0, 0);
                globalBorder.Width = width;
                globalBorder.Height = height;
                globalBorder.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                globalBorder.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            }
        }

        private void Window_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            DownFlag = false;
        }

        private void Window_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DownFlag = false;
        }

        private void Window_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The second press of a double-click sets DownFlag again and resets PreviousPoint, but
            // the border keeps its size unless the mouse moves.
            if (DownFlag && globalBorder != null)
            {
                double RectMinX = globalBorder.Margin.Left;
                double RectMinY = globalBorder.Margin.Top;
                double RectWidth = globalBorder.Width;
                double RectHeight = globalBorder.Height;
                double RectMaxX = RectMinX + RectWidth;
                double RectMaxY = RectMinY + RectHeight;
                System.Windows.Point point = e.GetPosition(this.mainGrid);
                // The ratio converts layout units to source pixels: a 1920-pixel-wide bitmap in a
                // 960-wide grid gives 2.0, so a 60-unit box becomes 120 pixels.
                double scaleX = GlobalBitmap.Width / mainGrid.ActualWidth;//界面单位换算为原图像素
                double scaleY = GlobalBitmap.Height / mainGrid.ActualHeight;
                int pixelWidth = (int)(RectWidth * scaleX);
                int pixelHeight = (int)(RectHeight * scaleY);
                // The click must land inside the box and the box must cover at least one pixel in
                // each direction; otherwise nothing is copied.
                if (point.X >= RectMinX && point.X <= RectMaxX && point.Y >= RectMinY && point.Y <= RectMaxY && pixelWidth >= 1 && pixelHeight >= 1)
                {
                    using (Bitmap bitMap = new Bitmap(pixelWidth, pixelHeight))  //定义新的Bitmap图片   
                    using (Graphics gg = Graphics.FromImage(bitMap))//创建Graphics用于绘图  
                    {
                        Rectangle destRect = new Rectangle(0, 0, pixelWidth, pixelHeight);//Rectangle:定义矩行的大小和位置，指定截图在新图片的左边  
                        // The source origin is the border's margin scaled and truncated: a margin
                        // of 40 at scale 2.0 starts the crop at pixel 80.
                        Rectangle srcRect = new Rectangle((int)(RectMinX * scaleX), (int)(RectMinY * scaleY), pixelWidth, pixelHeight); // 指定截图原图的截图区域 
                        gg.DrawImage(GlobalBitmap, destRect, srcRect, GraphicsUnit.Pixel);//GraphicsUnit:测量单位,指定测量单位为像素   
                        // The crop is turned into a WPF bitmap source for the clipboard before the
                        // using block disposes bitMap.
                        Clipboard.SetImage(utils.BitmapImageUtil.getBitMapSourceFromBitmap(bitMap));
                    }
                    // The window disposes the bitmap passed to its constructor, then closes.
                    GlobalBitmap.Dispose();
                    this.Close();
                }
            }
        }
    }
}
