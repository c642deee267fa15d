/*
 * Bindable display row for one check step, holding a header, a status text and a brush, each
 * raising change notification through SetProperty so a bound view refreshes.
 */
using Prism.Mvvm;
using System.Windows.Media;

namespace TorviTro.Check.Common.Bean
{
    /// <summary>
    /// 校验步骤-显示
    /// </summary>
    public class CheckStepModel : BindableBase
    {
        private string _header;

        public string Header
        {
            get => _header;
            set => SetProperty(ref _header, value);
        }

        private string _content;

        public string Content
        {
            get => _content;
            set => SetProperty(ref _content, value);
        }


        /// <summary>
        /// Starts gray, the same colour the dialog gives to steps that have not started.
        /// </summary>
        private Brush _color = Brushes.Gray;

        public Brush Color
        {
            get => _color;
            set => SetProperty(ref _color, value);
        }
    }
}
