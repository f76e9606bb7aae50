using System;
using System.Windows;
using System.Windows.Input;

namespace Veldevel
{
    /// <summary>
    /// POS 메인창이 숨겨져 있는 동안 화면 위에 떠 있는 작은 창. 끌어서 옮기고, 두 번 누르면 메인창을 다시 연다.
    /// </summary>
    public partial class FloatingWindow : Window
    {
        private readonly PosMain posMain;

        public FloatingWindow(PosMain owner)
        {
            InitializeComponent();

            posMain = owner;

            // 작업표시줄 위 오른쪽 아래에 띄운다
            Loaded += (s, e) =>
            {
                Left = SystemParameters.WorkArea.Right - ActualWidth - 20;
                Top = SystemParameters.WorkArea.Bottom - ActualHeight - 20;
            };
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                posMain.T_Menu_Open(this, EventArgs.Empty);
                return;
            }

            DragMove();
        }
    }
}
