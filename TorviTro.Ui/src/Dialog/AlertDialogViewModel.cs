/*
 * Backs the alert dialog shown through Prism's dialog service. OnDialogOpened reads the message
 * text and a button-layout number from the dialog parameters, and sets the Yes and No button
 * visibilities from that number. When a button runs CloseDialogCommand with "true" or "false", the
 * string becomes a Yes or No result. That result is raised through the RequestClose event for
 * whoever subscribes to close the dialog.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System;
using System.Windows;

namespace TorviTro.Ui.Dialog
{
    public class AlertDialogViewModel : BindableBase, IDialogAware
    {
        private string _title = "Title";

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        private string _message;

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        private Visibility _yesVisibility = Visibility.Visible;

        public Visibility YesVisibility
        {
            get => _yesVisibility;
            set => SetProperty(ref _yesVisibility, value);
        }
        
        private Visibility _noVisibility = Visibility.Visible;
        public Visibility NoVisibility
        {
            get => _noVisibility;
            set => SetProperty(ref _noVisibility, value);
        }

        public event Action<IDialogResult> RequestClose;

        private DelegateCommand<string> _closeDialogCommand;

        /// <summary>
        /// The command is created on first access and the same instance is returned afterwards.
        /// </summary>
        public DelegateCommand<string> CloseDialogCommand =>
            _closeDialogCommand ??= new DelegateCommand<string>(ExecuteCloseDialogCommand);

        /*
         * 定义了一个关闭弹窗的方法，使用了字符串参数 parameter，可能是用来标识“是”或“否”按钮，点击按钮后关闭弹窗
         */
        private void ExecuteCloseDialogCommand(string parameter)
        {
            ButtonResult result = ButtonResult.None;
            // The parameter is lower-cased before comparing, so "TRUE" gives Yes and "False" gives
            // No. A null parameter or any other string, such as "ok", leaves ButtonResult.None.
            if (parameter?.ToLower() == "true") result = ButtonResult.Yes;
            else if (parameter?.ToLower() == "false") result = ButtonResult.No;
            RaiseRequestClose(new DialogResult(result));
        }

        /// <summary>
        /// Virtual so a subclass can change how the result is raised. With no subscriber, the
        /// null-conditional call does nothing.
        /// </summary>
        public virtual void RaiseRequestClose(IDialogResult dialogResult)
        {
            RequestClose?.Invoke(dialogResult);
        }

        /*
         * 定义是否可以关闭弹窗的条件
         */
        public bool CanCloseDialog()
        {
            // Returning true means a close request is never refused.
            return true;
        }

        /*
         * 定义弹窗关闭时执行的操作
         */
        public void OnDialogClosed()
        {
        }

        /*
         * 定义弹窗打开时接收参数并进行处理
         */
        public void OnDialogOpened(IDialogParameters parameters)
        {
            Message = parameters.GetValue<string>("msg");
            // "btn" picks the buttons: 0 shows both, 1 shows only Yes, 2 shows only No, and any
            // other value hides both.
            int index = parameters.GetValue<int>("btn");
            switch (index)
            {
                case 0:
                    YesVisibility = Visibility.Visible;
                    NoVisibility = Visibility.Visible;
                    break;
                case 1:
                    YesVisibility = Visibility.Visible;
                    NoVisibility = Visibility.Collapsed;
                    break;
                case 2:
                    YesVisibility = Visibility.Collapsed;
                    NoVisibility = Visibility.Visible;
                    break;
                default:
                    YesVisibility = Visibility.Collapsed;
                    NoVisibility = Visibility.Collapsed;
                    break;
            }
        }
    }
}
