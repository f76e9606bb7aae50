using System;
using System.Windows.Input;

namespace Veldevel.Common
{
    /// <summary>
    /// 뷰모델 메서드를 ICommand로 잇는 명령. 바인딩된 CommandParameter를 그대로 넘긴다. 항상 실행할 수 있다.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;

        public RelayCommand(Action<object> execute)
        {
            _execute = execute;
        }

        // 항상 실행할 수 있으므로 바뀔 일이 없다
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute?.Invoke(parameter);
    }

    /// <summary>
    /// 인자 없는 뷰모델 메서드를 잇는 명령 (CommandParameter는 쓰지 않는다).
    /// </summary>
    public class RelayCommand2 : ICommand
    {
        private readonly Action _execute;

        public RelayCommand2(Action execute)
        {
            _execute = execute;
        }

        // 항상 실행할 수 있으므로 바뀔 일이 없다
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute?.Invoke();
    }
}
