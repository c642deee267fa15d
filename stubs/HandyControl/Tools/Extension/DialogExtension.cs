// Stand-in for HandyControl's dialog result helpers (HandyControl.Tools.Extension), written from this program's calls.
using System;
using System.Threading.Tasks;
using System.Windows;
using HandyControl.Controls;

namespace HandyControl.Tools.Extension
{
    /// <summary>A dialog view model: Result is read when the dialog closes; calling CloseAction closes it.</summary>
    public interface IDialogResultable<T>
    {
        T Result { get; set; }

        Action CloseAction { get; set; }
    }

    public static class DialogExtension
    {
        /// <summary>Completes with the content's view model Result (default when it is no IDialogResultable) once the dialog closes.</summary>
        public static Task<TResult> GetResultAsync<TResult>(this Dialog dialog)
        {
            var source = new TaskCompletionSource<TResult>();
            var resultable = (dialog.Content as FrameworkElement)?.DataContext as IDialogResultable<TResult>;
            if (resultable != null) resultable.CloseAction = dialog.Close;
            dialog.Closed += (s, e) => source.TrySetResult(resultable != null ? resultable.Result : default);
            return source.Task;
        }
    }
}
