using System.ComponentModel;
using System.Windows;

namespace Veldevel.Views.Popups
{
    /// <summary>
    /// 팝업 창의 공통 바탕: 화면 바인딩을 위한 속성 변경 알림.
    /// </summary>
    public class PopupBase : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
