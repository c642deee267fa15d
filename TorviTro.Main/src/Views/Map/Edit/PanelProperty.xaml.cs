/*
 * Code-behind for a user control that exposes a PropertyGridModel through the PropertyModel
 * dependency property, so XAML can bind to it; the constructor fills the model with sample values
 * after InitializeComponent.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace TorviTro.Main.Views.Map.Edit
{
    /// <summary>
    /// PanelProperty.xaml 的交互逻辑
    /// </summary>
    public partial class PanelProperty : UserControl
    {
        /// <summary>
        /// The model set here stays in place only until a caller assigns another one, as the
        /// Setting command does.
        /// </summary>
        public PanelProperty()
        {
            InitializeComponent();
            PropertyModel = new PropertyGridModel()
            {
                String = "TestString",
                Enum = Gender.Female,
                Boolean = true,
                Integer = 98,
                VerticalAlignment = VerticalAlignment.Center
            };
        }

        /// <summary>
        /// The registered default is null; the constructor's assignment is what gives a new
        /// instance a model.
        /// </summary>
        public static readonly DependencyProperty PropertyModelProperty =
            DependencyProperty.Register("PropertyModel", typeof(PropertyGridModel), typeof(PanelProperty), new PropertyMetadata(null));
        public PropertyGridModel PropertyModel
        {
            set { SetValue(PropertyModelProperty, value); }
            get { return (PropertyGridModel)GetValue(PropertyModelProperty); }
        }
    }
}
