/*
 * Base class that raises PropertyChanged for derived view models. With CallerMemberName, a setter
 * can call OnPropertyChanged() with no argument and the compiler fills in that property's name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TorviTroCommon.Common.Common
{
    /// <summary>
    /// 视图模型基类，属性变更通知
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 通知属性变更，不传参数时取调用它的属性名
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
