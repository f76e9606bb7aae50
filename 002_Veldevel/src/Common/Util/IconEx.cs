using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Veldevel.Common
{
    /// <summary>
    /// Windows Forms 아이콘(SystemIcons 등)을 WPF Image에 쓸 수 있는 그림으로 바꾼다. 팝업의 안내 아이콘에 쓴다.
    /// </summary>
    public static class IconEx
    {
        public static ImageSource ToImageSource(this Icon icon)
        {
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
