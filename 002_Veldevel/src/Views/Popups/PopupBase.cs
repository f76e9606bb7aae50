using System.ComponentModel;
using System.Windows;

namespace Veldevel.Views.Popups
{
    /// <summary>
    /// 팝업 창의 공통 바탕: 화면 바인딩을 위한 속성 변경 알림과 확인/취소 버튼으로 닫기.
    /// </summary>
    public class PopupBase : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the name given by the caller; nothing happens when no
        /// listener is attached.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Both buttons only close the window; neither sets DialogResult.
        /// </summary>
        protected void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        protected void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
