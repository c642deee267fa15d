/*
 * Hosts a read-only map preview. InitView hands the given shapes to a new PreviewController, which
 * copies them and draws them onto the MvPreview map view.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Shapes;
using TorviTro.Main.Views.Map.Controllers;
using TorviTro.Main.Views.Map.Controllers.Beans;
using TorviTro.Main.Views.Map.Controllers.Shapes;
using TorviTroMap.Common.Items.Node;
using TorviTroMap.Common.Items.Port;
using Path = System.Windows.Shapes.Path;

namespace TorviTro.Main.Views.Map.Show
{
    /// <summary>
    /// PanelPreview.xaml 的交互逻辑
    /// </summary>
    public partial class PanelPreview : UserControl
    {
        public PanelPreview()
        {
            InitializeComponent();
        }

        public void InitView(List<ShapeBase> data)
        {
            // The controller must be built before it is assigned, because its constructor reads
            // the previous View.Controller to unhook that controller's wheel-zoom handler.
            PreviewController controller = new PreviewController(MvPreview);
            MvPreview.Controller = controller;
            controller.LoadDataToView(data);
        }
    }
}
