/*
 * Map template designer. The constructor binds a ShapesController to MvContainer, listens for
 * selection changes and mouse-down actions, registers broadcast handlers for toolbar buttons and
 * mode radio buttons, and reports validation errors from the property editor. The mode broadcast
 * writes _currentOperator, which the mouse-down handler reads: in Block mode a click on an item
 * selects it and a click on empty space creates a block there. Selection changes push the selected
 * node's model into MapProperties with the block filter, or clear it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using HandyControl.Controls;
using TorviTro.Main.Views.Map.Controllers.Beans;
using TorviTro.Main.Views.Map.Edit;
using TorviTroMap.Common;
using TorviTroMap.Common.Beans;
using TorviTroMap.Common.Items;
using TorviTroMap.Common.Items.Node;
using TorviTroMap.Common.Utils;
using TorviTroMap.Panels;
using VisualHelper = TorviTroMap.Common.Utils.VisualHelper;

namespace TorviTro.Main.Views
{
    public partial class PanelTemplate : UserControl
    {
        /// <summary>
        /// Created in InitMapController and shared with the toolbar button handler and the mode
        /// switch.
        /// </summary>
        private ShapesController _mapController;
        /// <summary>
        /// Starts in Selected, matching IsDelete = true set in InitMapController.
        /// </summary>
        private MapOperaType _currentOperator = MapOperaType.Selected;
        /// <summary>
        /// Item found under the last Block-mode click; reset to null when switching to Drag mode.
        /// </summary>
        private MapItem _mouseDownItem;
        /// <summary>
        /// Position of the last Block-mode click relative to MvContainer, used as the new block's
        /// location.
        /// </summary>
        private Point _mouseDownPoint;

        public PanelTemplate()
        {
            // InitMapController must run first, because the button handler registered next is
            // given _mapController, which is null until then.
            InitializeComponent();
            InitMapController();
            RegisterMapButtonClickHandle();
            RegisterMapRadioButtonCheckedHandle();
            RegisterMapPropertiesChanged();
        }

        private void InitMapController()
        {
            // 1. 图控器数据初始化
            _mapController = new ShapesController(MvContainer);
            // The designer starts in Selected mode, which allows deleting.
            _mapController.IsDelete = true;
            // Links the container back to the controller that was just built for it.
            MvContainer.Controller = _mapController;

            // 2. 节点点击、右键事件
            MvContainer.Selection.PropertyChanged += Selection_PropertyChanged;

            // 3. 左键点击事件
            MvContainer.MouseDownActionEvent += MouseDownActionEvent;
        }

        /// <summary>
        /// 图元属性编辑监听
        /// </summary>
        private void RegisterMapPropertiesChanged()
        {
            // Only errors are acted on; each ValidationError becomes its own Growl error message.
            MapProperties.PropertiesChangedHandler += delegate(object sender, ErrorArgs args)
            {
                if (!args.HasError) return;
                foreach (ValidationError error in args.Errors)
                {
                    Growl.Error("校验失败："+error.ErrorContent);
                }
            };
        }

        /// <summary>
        /// 工具栏按钮事件监听处理
        /// </summary>
        private void RegisterMapButtonClickHandle()
        {
            TorviTroCommon.Common.Utils.Broadcast.UninstallBroadcast("MapButtonClick");
            // The handler is bound to this instance's MvContainer and controller, so it needs
            // InitMapController to have run.
            var mapButtonClick = new HandleMapButtonClick(MvContainer, _mapController);
            TorviTroCommon.Common.Utils.Broadcast.RegisterBroadcast<object>("MapButtonClick", mapButtonClick.MapButtonClick);
        }


        /// <summary>
        /// 工具栏开关按钮事件监听处理
        /// </summary>
        private void RegisterMapRadioButtonCheckedHandle()
        {
            TorviTroCommon.Common.Utils.Broadcast.UninstallBroadcast("MapRadioButtonChecked");
            TorviTroCommon.Common.Utils.Broadcast.RegisterBroadcast<object>(
                "MapRadioButtonChecked", obj =>
                {
                    // The payload's text must be a MapOperaType member name or number, e.g. "Drag"
                    // gives MapOperaType.Drag; Enum.Parse is case-sensitive and throws on any
                    // other text, and a null payload throws at ToString.
                    _currentOperator = (MapOperaType) System.Enum.Parse(typeof(MapOperaType), obj.ToString());
                    // Each mode sets cursor, delete permission and drag tool flags; link type None
                    // and no curve editing are set in every branch.
                    switch (_currentOperator)
                    {
                        // 图形选择模式
                        case MapOperaType.Selected:
                            Cursor = Cursors.Arrow;
                            _mapController.IsDelete = true;
                            MvContainer.DragTool.IsMoveAble(true);
                            MvContainer.DragTool.IsResizeAble(false);
                            MvContainer.LinkTool.SetLinkType(LinkType.None);
                            MvContainer.CurveTool.IsChangeAble(false);
                            break;
                        // 拖动地图
                        case MapOperaType.Drag:
                            // Panning mode disables deleting and item moving, clears the selection
                            // and forgets the clicked item so nothing stays selected while
                            // dragging the map.
                            Cursor = Cursors.Hand;
                            _mapController.IsDelete = false;
                            MvContainer.DragTool.IsMoveAble(false);
                            MvContainer.DragTool.IsResizeAble(false);
                            MvContainer.LinkTool.SetLinkType(LinkType.None);
                            MvContainer.CurveTool.IsChangeAble(false);
                            MvContainer.Selection.Clear();
                            _mouseDownItem = null;
                            break;
                        // 绘制块状
                        case MapOperaType.Block:
                            // Block is the only mode that enables resizing.
                            Cursor = Cursors.Cross;
                            _mapController.IsDelete = true;
                            MvContainer.DragTool.IsMoveAble(true);
                            MvContainer.DragTool.IsResizeAble(true);
                            MvContainer.LinkTool.SetLinkType(LinkType.None);
                            MvContainer.CurveTool.IsChangeAble(false);
                            break;
                        default:
                            // Any other mode is set up like Selected but with a cross cursor.
                            Cursor = Cursors.Cross;
                            _mapController.IsDelete = true;
                            MvContainer.DragTool.IsMoveAble(true);
                            MvContainer.DragTool.IsResizeAble(false);
                            MvContainer.LinkTool.SetLinkType(LinkType.None);
                            MvContainer.CurveTool.IsChangeAble(false);
                            break;
                    }
                });
        }

        private void MouseDownActionEvent(object sender, MouseButtonEventArgs e)
        {
            // Only clicks raised by a MapView in Block mode are handled; in other modes this
            // method does nothing.
            if (!(sender is MapView)) return;
            if (_currentOperator != MapOperaType.Block) return;
            var source = e.OriginalSource as DependencyObject;
            // Walks up from the clicked visual to the enclosing MapItem; null means empty canvas
            // was clicked.
            _mouseDownItem = VisualHelper.FindParent<MapItem>(source);
            _mouseDownPoint = e.GetPosition(MvContainer);
            if (_mouseDownItem != null)
            {
                //选择图元
                MvContainer.Selection.Clear();
                // Clearing first leaves the clicked item as the only selection.
                MvContainer.Selection.Set(_mouseDownItem);
            }
            else
            {
                // The guard above means _currentOperator is Block here, so an empty-space click
                // creates a block.
                switch (_currentOperator)
                {
                    case MapOperaType.Block:
                        // A click at (120, 80) in the container creates a block at X = 120, Y =
                        // 80.
                        _mapController.CreateBlock(_mouseDownPoint.X, _mouseDownPoint.Y);
                        break;
                }
            }
        }


        /// <summary>
        /// 节点选择处理器
        /// </summary>
        private void Selection_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // MapItem是选择的图元，ModelElement是绑定的数据模型
            var item = MvContainer.Selection.Primary;
            // No primary selection empties the property panel.
            if (item == null)
            {
                MapProperties.Update(null, null);
                return;
            }

            switch (item)
            {
                case Node node:
                    MapProperties.SetGroupName("节点属性");
                    // Nodes are edited through their ModelElement, shown under the node group with
                    // the block filter.
                    MapProperties.Update(MapFilterManager.GetBlockFilter(), node.ModelElement);
                    break;
                default:
                    // Any other MapItem type also empties the panel.
                    MapProperties.Update(null, null);
                    break;
            }
        }
    }
}
