/*
 * Turns a map toolbar command into an action on the map: the command object's text is parsed into
 * a MapButtonOperaType and one switch branch runs. File-level commands (new, open, save, clear,
 * group, ungroup) go to the ShapesController. Print sends the MapView itself to a print dialog,
 * and preview and setting open popup windows. The align and distribute branches work directly on
 * the current selection. They take only top-level Node items whose model element is a ShapeBase
 * and move them by assigning ShapeBase.Location. Both the MapView and the controller are given
 * once at construction, and every command needs both.
 */
using TorviTro.Main.Views.Map.Controllers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TorviTro.Main.Views.Map.Controllers.Beans;
using TorviTroMap.Common.Items.Node;
using TorviTroMap.Common.Items.Link;
using System.Windows.Controls;
using TorviTro.Main.Views.Map.Show;

namespace TorviTro.Main.Views.Map.Edit
{
    public class HandleMapButtonClick
    {
        #region 构造及变量
        /// <summary>
        /// Map surface whose Children count decides whether there is a map to discard or print,
        /// whose Selection feeds the align and distribute commands, and which is itself the visual
        /// sent to the printer.
        /// </summary>
        private readonly TorviTroMap.Common.MapView _container;

        /// <summary>
        /// Owns the shape data: loading, saving, clearing, grouping, and the Shapes list handed to
        /// the preview panel.
        /// </summary>
        private readonly ShapesController _controller;

        /// <summary>
        /// Either argument may be null; MapButtonClick then ignores every command instead of
        /// failing.
        /// </summary>
        public HandleMapButtonClick(TorviTroMap.Common.MapView container, ShapesController controller)
        {
            _container = container;
            _controller = controller;
        }
        #endregion

        /// <summary>
        /// obj is the command parameter; its ToString must give a MapButtonOperaType member name,
        /// which Enum.Parse matches case-sensitively and rejects with an exception when unknown,
        /// and a null obj throws before parsing.
        /// </summary>
        public void MapButtonClick(object obj)
        {
            // A handler built without a view or controller does nothing for any command.
            if (_container == null || _controller == null)
            {
                return;
            }
            MapButtonOperaType operaType = (MapButtonOperaType)Enum.Parse(typeof(MapButtonOperaType), obj.ToString());
            switch (operaType)
            {
                case MapButtonOperaType.New:
                    // An empty map is left as it is; with content, the user must confirm
                    // discarding it, and choosing No keeps the current map.
                    if (_container.Children.Count > 0)    
                    {
                       MessageBoxResult result = MessageBox.Show("是否放弃当前地图", "提示", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                        if (result == MessageBoxResult.Yes)
                        {
                            // Only the controller is cleared here; no new data is loaded.
                            _controller.Clear();
                        }
                    }
                    break;
                case MapButtonOperaType.Open:
                    // Unlike New, Open loads even when the map is empty; with content, the
                    // existing shapes are cleared before loading, and nothing is loaded if the
                    // user declines.
                    if (_container.Children.Count > 0)
                    {
                        MessageBoxResult result = MessageBox.Show("是否放弃当前地图", "提示", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                        if (result == MessageBoxResult.Yes)
                        {
                            _controller.Clear();
                            _controller.LoadDataForConfig();
                        }
                    }
                    else
                    {
                        _controller.LoadDataForConfig();
                    }
                    break;
                case MapButtonOperaType.Save:
                    // Saving runs without confirmation, even when the map is empty.
                    _controller.SaveDataToConfig();
                    break;
                case MapButtonOperaType.Preview:
                    // The preview is built from the controller's Shapes list rather than from the
                    // MapView's children.
                    var panelPreview = new PanelPreview();
                    panelPreview.InitView(_controller.Shapes);
                    HandyControl.Controls.PopupWindow previewWindow = new HandyControl.Controls.PopupWindow() { PopupElement = panelPreview, WindowStartupLocation = WindowStartupLocation.CenterScreen, 
                        AllowsTransparency=true,WindowStyle= WindowStyle.None,
                        //没有得到binding，使用静态大小
                        MinWidth=595,MinHeight=842,Title="预览"
                    };
                  
                    // Show is modeless, so editing can go on while the preview window is open.
                    previewWindow.Show();
                    break;
                case MapButtonOperaType.Clear:
                    _controller.Clear();
                    break;
                case MapButtonOperaType.Print:
                    // Printing an empty map is skipped without any message.
                    if (_container.Children.Count < 1)
                    { return; }
                    // Failures from the dialog or from printing are shown in a message box instead
                    // of reaching the caller.
                    try
                    {
                        PrintDialog pd = new PrintDialog();
                        // ShowDialog returns a nullable bool; only true prints, while cancel or
                        // closing the dialog does nothing.
                        if (pd.ShowDialog() == true)
                        {
                            pd.PrintVisual(_container, "地图");
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Print Screen", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    break;
                // The reference is the first qualifying node in selection order, not the topmost
                // one: its Y is taken, and each later node gets that Y while keeping its X. The
                // test Math.Abs(alignTop) < 1 means no reference yet, so a node with Y between -1
                // and 1 also becomes the reference and the next node replaces it. Example: Y
                // values 40, 75, 10 end as 40, 40, 40.
                case MapButtonOperaType.AlignTop:
                    double alignTop = 0.0;
                    foreach (TorviTroMap.Common.Items.MapItem graph in _container.Selection.Items)
                    {
                        // Links and any other non-Node items in the selection are skipped.
                        Node graphNode =graph as Node;
                        if (graphNode == null)
                        {
                            continue;
                        }
                        // Only top-level nodes, those with no ParentNode, are moved; nodes inside
                        // a group stay where they are.
                        if (graphNode.ParentNode != null)
                        {
                            continue;
                        }
                        ShapeBase node = graphNode.ModelElement as ShapeBase;
                        if (node != null)
                        {
                            var oX = node.Location.X;
                            var oY = node.Location.Y;
                            if (Math.Abs(alignTop) < 1)
                            {
                                alignTop = oY;
                            }
                            else
                            {
                                // X is kept, so the shape moves only vertically.
                                node.Location = new Point(oX, alignTop);
                            }
                        }
                    }
                    break;
                // Same scheme as AlignTop on the X axis: the first qualifying node's X is the
                // reference, and the other nodes keep their Y. Example: X values 20, 90 both end
                // at 20.
                case MapButtonOperaType.AlignLeft:
                    double alignLeft = 0.0;
                    foreach (TorviTroMap.Common.Items.MapItem graph in _container.Selection.Items)
                    {
                        Node graphNode = graph as Node;
                        if (graphNode == null)
                        {
                            continue;
                        }
                        if (graphNode.ParentNode != null)
                        {
                            continue;
                        }
                        ShapeBase node = graphNode.ModelElement as ShapeBase;
                        if (node != null)
                        {
                            var oX = node.Location.X;
                            var oY = node.Location.Y;
                            if (Math.Abs(alignLeft) < 1)
                            {
                                alignLeft = oX;
                            }
                            else
                            {
                                node.Location = new Point(alignLeft, oY);
                            }
                        }
                    }
                    break;
                // Lines up bottom edges: the reference's Y and Height are kept, and each later
                // node gets Y = refY + refHeight - ownHeight. Example: a reference at Y 100 with
                // height 50 has its bottom at 150, so a node of height 30 moves to Y 120 and its
                // bottom is also at 150.
                case MapButtonOperaType.AlignBottom:
                    double alignBottom = 0.0;
                    double sizeBottom = 0.0;
                    foreach (TorviTroMap.Common.Items.MapItem graph in _container.Selection.Items)
                    {
                        Node graphNode = graph as Node;
                        if (graphNode == null)
                        {
                            continue;
                        }
                        if (graphNode.ParentNode != null)
                        {
                            continue;
                        }
                        ShapeBase node = graphNode.ModelElement as ShapeBase;
                        if (node != null)
                        {
                            var oX = node.Location.X;
                            var oY = node.Location.Y;
                            var oHeight = node.Size.Height;
                            if (Math.Abs(alignBottom) < 1)
                            {
                                alignBottom = oY;
                                sizeBottom = oHeight;
                            }
                            else
                            {
                                // Taller nodes end above the reference's Y and shorter ones below
                                // it, so that all bottom edges meet.
                                node.Location = new Point(oX, alignBottom + sizeBottom - oHeight);
                            }
                        }
                    }
                    break;
                // Lines up right edges the same way using X and Width. Example: a reference at X
                // 10 with width 80 has its right edge at 90, so a node of width 20 moves to X 70.
                case MapButtonOperaType.AlignRight:
                    double alignRight = 0.0;
                    double sizeRight = 0.0;
                    foreach (TorviTroMap.Common.Items.MapItem graph in _container.Selection.Items)
                    {
                        Node graphNode = graph as Node;
                        if (graphNode == null)
                        {
                            continue;
                        }
                        if (graphNode.ParentNode != null)
                        {
                            continue;
                        }
                        ShapeBase node = graphNode.ModelElement as ShapeBase;
                        if (node != null)
                        {
                            var oX = node.Location.X;
                            var oY = node.Location.Y;
                            var oWidth = node.Size.Width;
                            if (Math.Abs(alignRight) < 1)
                            {
                                alignRight = oX;
                                sizeRight = oWidth;
                            }
                            else
                            {
                                node.Location = new Point(alignRight + sizeRight - oWidth, oY);
                            }
                        }
                    }
                    break;
                // Works on Y and Height, putting the vertical centers of all nodes on the
                // reference's center line. Example: a reference at Y 100 with height 60 has its
                // center at 130, so a node of height 20 gets Y 100 + (60 - 20) / 2 = 120, which
                // puts its center at 130.
                case MapButtonOperaType.AlignHorizontalCenter:
                    double alignHCenter = 0.0;
                    double sizeHCenter = 0.0;
                    foreach (TorviTroMap.Common.Items.MapItem graph in _container.Selection.Items)
                    {
                        Node graphNode = graph as Node;
                        if (graphNode == null)
                        {
                            continue;
                        }
                        if (graphNode.ParentNode != null)
                        {
                            continue;
                        }
                        ShapeBase node = graphNode.ModelElement as ShapeBase;
                        if (node != null)
                        {
                            var oX = node.Location.X;
                            var oY = node.Location.Y;
                            var oHeight = node.Size.Height;
                            if (Math.Abs(alignHCenter) < 1)
                            {
                                alignHCenter = oY;
                                sizeHCenter = oHeight;
                            }
                            else
                            {
                                node.Location = new Point(oX, alignHCenter + (sizeHCenter - oHeight) / 2);
                            }
                        }
                    }
                    break;
                // Works on X and Width, putting the horizontal centers on the reference's center.
                // Example: a reference at X 50 with width 100 has its center at 100, so a node of
                // width 40 gets X 50 + 30 = 80, which puts its center at 100.
                case MapButtonOperaType.AlignVerticalCenter:
                    double alignVCenter = 0.0;
                    double sizeVCenter = 0.0;
                    foreach (TorviTroMap.Common.Items.MapItem graph in _container.Selection.Items)
                    {
                        Node graphNode = graph as Node;
                        if (graphNode == null)
                        {
                            continue;
                        }
                        if (graphNode.ParentNode != null)
                        {
                            continue;
                        }
                        ShapeBase node = graphNode.ModelElement as ShapeBase;
                        if (node != null)
                        {
                            var oX = node.Location.X;
                            var oY = node.Location.Y;
                            var oWidth = node.Size.Width;
                            if (Math.Abs(alignVCenter) < 1)
                            {
                                alignVCenter = oX;
                                sizeVCenter = oWidth;
                            }
                            else
                            {
                                node.Location = new Point(alignVCenter + (sizeVCenter - oWidth) / 2, oY);
                            }
                        }
                    }
                    break;
                case MapButtonOperaType.DistanceHorizontal:
                    // The minimum starts high so the first X lowers it, and the maximum starts at
                    // 0.
                    double oCoordinateMinX = 1000000000.0;
                    double oCoordinateMaxX = 0.0;
                    List<ShapeBase> nodes = new List<ShapeBase>();
                    foreach (TorviTroMap.Common.Items.MapItem graph in _container.Selection.Items)
                    {
                        Node graphNode = graph as Node;
                        if (graphNode == null)
                        {
                            continue;
                        }
                        if (graphNode.ParentNode != null)
                        {
                            continue;
                        }
                        ShapeBase node = graphNode.ModelElement as ShapeBase;
                        if (node != null)
                        {
                            var oX = node.Location.X;
                            if (oX < oCoordinateMinX)
                                oCoordinateMinX = oX;
                            if (oX > oCoordinateMaxX)
                                oCoordinateMaxX = oX;
                            nodes.Add(node);
                        }
                    }
                    // Fewer than three shapes leave no inner position to change, and a zero span
                    // leaves nothing to spread, so in both cases the layout is left alone.
                    if (nodes.Count < 3)
                        break;
                    if (oCoordinateMinX >= oCoordinateMaxX)
                        break;
                    // Sorting by X keeps the left-to-right order, so each shape moves to the slot
                    // matching its rank. Example: X values 10, 50, 40 sort to 10, 40, 50, and a
                    // step of (50 - 10) / 2 = 20 places them at 10, 30, 50.
                    nodes.Sort((a, b) => a.Location.X.CompareTo(b.Location.X));
                    // The step divides the span into count - 1 gaps, so the first shape stays at
                    // the minimum and the last lands on the maximum.
                    double oDistanceX = (oCoordinateMaxX - oCoordinateMinX) / (nodes.Count - 1);

                    int index = 0;
                    foreach (var node in nodes)
                    {
                        var oY = node.Location.Y;
                        node.Location = new Point(oCoordinateMinX + oDistanceX * index, oY);
                        index++;
                    }
                    break;
                case MapButtonOperaType.DistanceVertical:
                    // Same as the horizontal case on Y; nodes and index come from the previous
                    // case because switch sections share one scope, and nodes is given a fresh
                    // list here.
                    double oCoordinateMinY = 1000000000.0;
                    double oCoordinateMaxY = 0.0;
                    nodes = new List<ShapeBase>();
                    foreach (TorviTroMap.Common.Items.MapItem graph in _container.Selection.Items)
                    {
                        Node graphNode = graph as Node;
                        if (graphNode == null)
                        {
                            continue;
                        }
                        if (graphNode.ParentNode != null)
                        {
                            continue;
                        }
                        ShapeBase node = graphNode.ModelElement as ShapeBase;
                        if (node != null)
                        {
                            var oY = node.Location.Y;
                            if (oY < oCoordinateMinY)
                                oCoordinateMinY = oY;
                            if (oY > oCoordinateMaxY)
                                oCoordinateMaxY = oY;
                            nodes.Add(node);
                        }
                    }
                    if (nodes.Count < 3)
                        break;
                    if (oCoordinateMinY >= oCoordinateMaxY)
                        break;
                    nodes.Sort((a, b) => a.Location.Y.CompareTo(b.Location.Y));
                    double oDistanceY = (oCoordinateMaxY - oCoordinateMinY) / (nodes.Count - 1);

                    index = 0;
                    foreach (var node in nodes)
                    {
                        var oX = node.Location.X;
                        node.Location = new Point(oX, oCoordinateMinY + oDistanceY * index);
                        index++;
                    }
                    break;
                case MapButtonOperaType.Group:
                    // Grouping and ungrouping are left entirely to the controller; no selection is
                    // passed from here.
                    _controller.Group();
                    break;
                case MapButtonOperaType.UnGroup:
                    _controller.UnGroup();
                    break;
                case MapButtonOperaType.Setting:
                        // Opens a property panel at 500 by 600 in a modeless popup with an empty
                        // title.
                        PanelProperty panelProperty = new PanelProperty() { Width = 500, Height = 600 };

                        // This model replaces the one the PanelProperty constructor sets, so only
                        // String is filled and the other properties keep their type defaults.
                        panelProperty.PropertyModel = new PropertyGridModel()
                        {
                            String = "aaa",
                          
                        };
                        HandyControl.Controls.PopupWindow propertyWindow = new HandyControl.Controls.PopupWindow() { PopupElement = panelProperty, WindowStartupLocation = WindowStartupLocation.CenterScreen,
                            AllowsTransparency = true, WindowStyle = WindowStyle.None,
                            MinWidth = 0, MinHeight = 0,Title=""
                        };
                        propertyWindow.Show();
                    break;
            }
        }
    }
}
