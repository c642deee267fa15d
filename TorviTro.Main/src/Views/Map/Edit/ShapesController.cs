/*
 * Keeps a list of block shapes and groups in step with the nodes on a MapView, and saves them to
 * and loads them from XML files, either plain or encrypted. Each shape or group bean is linked to
 * its node through ModelElement. A PropertyChanged handler on each bean pushes its changes to the
 * node, and UpdateItemsBounds writes moved or resized node bounds back to the beans. _isUpdating
 * stops those two paths from feeding each other. Deleting clears the view and rebuilds it from
 * Shapes and Groups. Loading fills an empty controller, and block and group name counters are
 * moved past the numeric suffixes found in loaded names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using TorviTro.Main.Views.Map.Controllers;
using TorviTro.Main.Views.Map.Controllers.Beans;
using TorviTro.Main.Views.Map.Controllers.Config;
using TorviTro.Main.Views.Map.Controllers.Groups;
using TorviTro.Main.Views.Map.Controllers.Shapes;
using TorviTroCommon.Common;
using TorviTroCommon.Common.Common;
using TorviTroCommon.Common.Log;
using TorviTroCommon.Common.Utils;
using TorviTroMap.Common;
using TorviTroMap.Common.Items;
using TorviTroMap.Common.Items.Node;
using TorviTroMap.Common.Items.Port;
using TorviTroMap.Common.Tools.impl;
using Border = System.Windows.Controls.Border;

namespace TorviTro.Main.Views.Map.Edit
{
    /// <summary>
    /// Acts as the IMapController for the editor. It is the single owner of the Shapes and Groups
    /// lists and of the node that each of their beans gets on the view.
    /// </summary>
    public class ShapesController : IMapController
    {
        #region Private Fields

        /// <summary>
        /// Set only while UpdateItemsBounds writes node bounds into beans. The PropertyChanged
        /// handlers return early while it is set, so those writes are not pushed back to the nodes
        /// they came from.
        /// </summary>
        private bool _isUpdating;

        /// <summary>
        /// Gives default names for new blocks. Content is read before Update is called, and
        /// LoadDataForConfig resets the counter so new names come after the loaded suffixes.
        /// </summary>
        private readonly MapItemCounter _blockCounter = new MapItemCounter("Block_", 1);
        /// <summary>
        /// The same as _blockCounter, but for the names given to new groups.
        /// </summary>
        private readonly MapItemCounter _groupCounter = new MapItemCounter("Group_", 1);
        /// <summary>
        /// Holds the names of shapes that have nodes. A name is added when its node is first built
        /// and removed when its shape is deleted.
        /// </summary>
        public readonly List<string> NameList;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Takes over the view by clearing its children, so only nodes built by this controller
        /// remain. It also handles the view's KeyUp so that Backspace deletes.
        /// </summary>
        public ShapesController(MapView view)
        {
            View = view;

            View.Children.Clear();
            View.KeyUp += ViewOnKeyUp;

            Shapes = new List<ShapeBase>();
            Groups = new List<GroupBean>();
            NameList = new List<string>();
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// 是否支持删除模型
        /// </summary>
        public bool IsDelete { get; set; }

        /// <summary>
        /// 所有模型列表
        /// </summary>
        public List<ShapeBase> Shapes { get; }

        /// <summary>
        /// 组合列表
        /// </summary>
        private List<GroupBean> Groups { get; }

        /// <summary>
        /// view
        /// </summary>
        private MapView View { get; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// 组合
        /// </summary>
        public void Group()
        {
            // Only top-level nodes are taken, so nodes that already belong to a group are not
            // grouped a second time.
            var nodes = View.Selection.Items.OfType<Node>().Where(item => item.ParentNode == null);
            var node = SelectTool.Group(nodes);
            if (node != null)
            {
                // The group name is read before the counter moves on, so this group keeps it and
                // the next group gets the following name.
                var groupName = _groupCounter.Content;
                _groupCounter.Update();

                node.Name = groupName;

                View.Children.Add(node);
                View.Selection.Add(node);

                // The group's location comes from the canvas position of the new group node, not
                // from any of its children.
                var model = new GroupBean()
                {
                    Name = groupName,
                    Location = new Point(Canvas.GetLeft(node), Canvas.GetTop(node)),
                    Size = new Size(node.Width, node.Height)
                };
                node.ModelElement = model;

                // Each child shape is linked both ways: the shape points to the group, and the
                // group lists the shape. DoDelete and Move skip shapes that have a Group.
                foreach (Node child in node.ChildrenNodes)
                {
                    var shapeBase = child.ModelElement as ShapeBase;
                    if (shapeBase != null)
                    {
                        shapeBase.Group = model;
                        model.AddChild(shapeBase);
                    }
                }
                Groups.Add(model);

                // From here on, edits to the group bean move its node and shift its children (see
                // GroupPropertyChanged).
                model.PropertyChanged += GroupPropertyChanged;
            }
        }

        /// <summary>
        /// 取消组合
        /// </summary>
        public void UnGroup()
        {
            // ToArray takes a copy of the selection first, because the loop below removes items
            // from View.Selection while it runs.
            var groupNodes = View.Selection.Items.OfType<Node>().Where(item => item.IsGroup && item.ParentNode == null).ToArray();
            SelectTool.UnGroup(groupNodes);
            foreach (var groupNode in groupNodes)
            {
                foreach (Node node in groupNode.ChildrenNodes)
                {
                    var shapeBase = node.ModelElement as ShapeBase;
                    if (shapeBase != null)
                    {
                        // Clearing Group makes each former child count as a free shape again, so
                        // it can be deleted or moved on its own.
                        shapeBase.Group = null;
                    }
                }
                View.Selection.Remove(groupNode);
                View.Children.Remove(groupNode);

                // If the node's ModelElement is not a GroupBean, null is passed here and Groups is
                // left as it is.
                Groups.Remove(groupNode.ModelElement as GroupBean);
            }
        }

        /// <summary>保存模型到文件 </summary>
        public void SaveDataToConfig()
        {
            // Nothing is saved, and no prompt is shown, when there are no shapes.
            if (Shapes.Count < 1) return;
            // The user chooses the file format before the file dialog opens. The answer picks the
            // save routine below.
            var isEncryption = MessageBox.Show("是否保存为加密文件", "提示", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes;
            var dialog = new SaveFileDialog
            {
                Title = "保存的地图配置文件",
                Filter = "配置文件 (*.xml)|*.xml|All Files (*.*)|*.*",
                FileName = "Model-1.xml"
            };
            if (dialog.ShowDialog() != true) return;
            if (dialog.FileName == "") return;
            try
            {
                if (isEncryption)
                {
                    ShapeConfigUtil.SaveEncryptionConfig(Shapes, Groups, dialog.FileName);
                }
                else
                {
                    ShapeConfigUtil.SaveXmlConfig(Shapes, Groups, dialog.FileName);
                }
            }
            catch (Exception ex)
            {
                // Save errors are logged and shown to the user.
                Logger.LogError("SaveDataToConfig", "保存配置文件时发生异常：" + ex.Message);
                MessageBox.Show("保存配置文件时发生异常：" + ex.Message, "提示", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>读取配置文件 </summary>
        public void LoadDataForConfig()
        {
            // Loading only runs on an empty controller. This keeps loaded names from clashing with
            // existing ones. Call Clear first to load again.
            if (Shapes.Count > 0) return;
            var isEncryption = MessageBox.Show("是否打开加密文件", "提示", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes;
            var dialog = new OpenFileDialog
            {
                Title = "打开地图配置文件",
                Filter = "配置文件 (*.xml)|*.xml|All Files (*.*)|*.*",
                FileName = "Model-1.xml"
            };
            if (dialog.ShowDialog() != true) return;
            if (dialog.FileName == "") return;

            try
            {
                // A null result ends the load quietly, with no message.
                var mapConfigModel = isEncryption ? ShapeConfigUtil.ReadEncryptionConfig(dialog.FileName) : ShapeConfigUtil.ReadXmlConfig(dialog.FileName);
                if (mapConfigModel == null)
                {
                    return;
                }
                var shapeBeans = mapConfigModel.Shapes;
                var dictionary = new Dictionary<string, ShapeBase>();
                foreach (var shape in shapeBeans.Values)
                {
                    // Moves the block counter past this name's numeric suffix. For example,
                    // loading "Block_7" while the index is 3 sets it to 8.
                    _blockCounter.Reset(UpdateLineIndex(shape.Name, _blockCounter.Index));
                    var block = CreateBlock(shape.Name, shape.Text, shape.Content, shape.Location.X,
                        shape.Location.Y, shape.Size.Width, shape.Size.Height, shape.TextDirection,
                        shape.Block, shape.Color, shape.FontSize);
                    // Shapes are indexed by name so that group children can find them. A repeated
                    // name makes Add throw, which ends the load in the catch below, and blocks
                    // already created stay in place.
                    dictionary.Add(shape.Name, block);
                }

                var groupBeans = mapConfigModel.Groups;
                foreach (var group in groupBeans.Values)
                {
                    _groupCounter.Reset(UpdateLineIndex(group.Name, _groupCounter.Index));
                    var groupBean = new GroupBean
                    {
                        Location = group.Location,
                        Size = group.Size,
                        Text = group.Text,
                        Name = group.Name
                    };
                    var shapeBaseList = new List<ShapeBase>();
                    // Children are matched by name only. A name with no matching entry is dropped
                    // without notice.
                    foreach (var configItem in group.Children)
                    {
                        switch (configItem)
                        {
                            case ShapeConfigBean shapeConfigBean:
                                var shapeName = shapeConfigBean.Name;
                                if (dictionary.ContainsKey(shapeName))
                                {
                                    shapeBaseList.Add(dictionary[shapeName]);
                                }

                                break;

                            // A nested group can only be found if it was loaded earlier in this
                            // loop, because groups enter the dictionary at the end of each pass.
                            case GroupConfigBean groupConfigBean:
                                var groupName = groupConfigBean.Name;
                                if (dictionary.ContainsKey(groupName))
                                {
                                    shapeBaseList.Add(dictionary[groupName]);
                                }
                                break;
                        }
                    }
                    // A group with no children that could be resolved is skipped, and it is not
                    // added to the dictionary either.
                    if (shapeBaseList.Count < 1) continue;
                    var nodeList = new List<Node>();
                    foreach (var shapeBase in shapeBaseList)
                    {
                        var node = (Node)View.FindItem(shapeBase);
                        if (node != null)
                        {
                            nodeList.Add(node);
                        }
                    }
                    var groupNode = SelectTool.Group(nodeList);
                    if (groupNode != null)
                    {
                        // The saved size replaces whatever size grouping gave the node. The node
                        // keeps the position that SelectTool.Group placed it at.
                        groupNode.Width = groupBean.Size.Width;
                        groupNode.Height = groupBean.Size.Height;

                        groupNode.Name = groupBean.Name;
                        groupNode.ModelElement = groupBean;

                        View.Children.Add(groupNode);

                        foreach (Node child in groupNode.ChildrenNodes)
                        {
                            var shapeBase = child.ModelElement as ShapeBase;
                            if (shapeBase != null)
                            {
                                shapeBase.Group = groupBean;
                                groupBean.AddChild(shapeBase);
                            }
                        }
                        Groups.Add(groupBean);

                        groupBean.PropertyChanged += GroupPropertyChanged;
                    }

                    // Groups are stored in the same name index as shapes, so groups read later can
                    // refer to this one as a child.
                    dictionary.Add(groupBean.Name, groupBean);
                }
            }
            catch (Exception ex)
            {
                // Load errors are only logged, unlike save errors, which are also shown to the
                // user.
                Logger.LogError("OpenDataForConfig", "打开配置文件时发生异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 更新自动数量
        /// </summary>
        /// <param name="text"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private int UpdateLineIndex(string text, int index)
        {
            // Returns index unless the text after the last '_' passes Util.IsNumber. It only ever
            // raises the index: "Group_2" with index 5 gives 5, and "Block" gives index.
            var array = text.Split('_');
            if (array.Length < 2)
            {
                return index;
            }
            if (!Util.IsNumber(array[array.Length - 1]))
            {
                return index;
            }
            var suffix = int.Parse(array[array.Length - 1]);
            if (suffix >= index)
            {
                index = suffix + 1;
            }

            return index;
        }

        /// <summary>
        /// 创建新对象
        /// </summary>
        public BlockBean CreateBlock(double x, double y)
        {
            // New blocks get the next counter name as both their name and their text.
            var name = _blockCounter.Content;
            _blockCounter.Update();
            return CreateBlock(name, name, x, y);
        }

        /// <summary>
        /// 创建新对象
        /// </summary>
        public BlockBean CreateBlock(string name, string text, double x, double y)
        {
            // Uses the default block settings: 100 by 40, text below, plain text type, gray, font
            // size 14.
            return CreateBlock(name, text, "", x, y, 100, 40, Dock.Bottom, BlockType.Text, Brushes.Gray, 14);
        }

        /// <summary>
        /// 创建新对象
        /// </summary>
        public BlockBean CreateBlock(string name, string text, string content, double x, double y, double width,
            double height, Dock textDirection, BlockType type, Brush color, int fontSize)
        {
            // The stored location is the given point minus BlockBean.Offset. Callers pass the
            // point where the block should appear, not its corner.
            var shape = new BlockBean
            {
                Location = new Point(x - BlockBean.Offset.X, y - BlockBean.Offset.Y),
                Size = new Size(width, height),
                TextDirection = textDirection,
                Type = type,
                Text = text,
                Name = name,
                Content = content,
                Color = color,
                FontSize = fontSize
            };
            // The shape is added to Shapes before its node is built. The handler is attached last,
            // so setting the properties above does not fire it.
            Shapes.Add(shape);
            UpdateUiElement(shape);

            shape.PropertyChanged += ShapePropertyChanged;
            return shape;
        }

        /// <summary>
        /// 清空
        /// </summary>
        public void Clear()
        {
            // Resets the counters to 1, so names start again from the first suffix.
            View.Selection.Clear();
            View.Children.Clear();
            Shapes.Clear();
            Groups.Clear();
            NameList.Clear();

            _blockCounter.Reset(1);
            _groupCounter.Reset(1);
        }

        /// <summary>
        /// 创建组合
        /// </summary>
        private void CreateGroup(GroupBean group)
        {
            // Used when DoDelete rebuilds the view. It makes a node for an existing group bean,
            // and does nothing when the group has no children.
            var shapeBases = group.Children;
            if (shapeBases == null || shapeBases.Count < 1) return;

            var nodeList = new List<Node>();
            foreach (var shapeBase in shapeBases)
            {
                var node = (Node)View.FindItem(shapeBase);
                if (node != null)
                {
                    nodeList.Add(node);
                }
            }
            var groupNode = SelectTool.Group(nodeList);
            if (groupNode != null)
            {
                groupNode.Name = group.Name;
                groupNode.Width = group.Size.Width;
                groupNode.Height = group.Size.Height;
                View.Children.Add(groupNode);

                // The bean takes its location from where the node ended up. It does not move the
                // node to the saved location.
                group.Location = new Point(Canvas.GetLeft(groupNode), Canvas.GetTop(groupNode));
                groupNode.ModelElement = group;
            }
        }

        private void ShapePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // When this is suppressed during UpdateItemsBounds, the caller refreshes the node
            // itself.
            if (_isUpdating) return;
            var shape = sender as ShapeBase;
            UpdateUiElement(shape);
        }

        /// <summary>
        /// Runs on every group property change. It sets the node's text and position, then shifts
        /// each child by the same amount the node moved. For example, a node at (10,10) moved to
        /// (30,15) gives a vector of (20,5), and a child at (12,20) goes to (32,25).
        /// </summary>
        private void GroupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_isUpdating) return;
            var group = sender as GroupBean;
            if (group == null) return;
            var node = (Node)View.FindItem(group);
            if (node != null)
            {
                node.Text = group.Text;

                var x = Canvas.GetLeft(node);
                var y = Canvas.GetTop(node);

                node.SetValue(Canvas.LeftProperty, group.Location.X);
                node.SetValue(Canvas.TopProperty, group.Location.Y);

                var vector = new Vector(group.Location.X - x, group.Location.Y - y);
                foreach (var shapeBase in group.Children)
                {
                    // Setting each child's Location fires that child's PropertyChanged, which
                    // moves its own node through ShapePropertyChanged.
                    shapeBase.Location = Point.Add(shapeBase.Location, vector);
                }
            }
        }

        private void UpdateUiElement(ShapeBase shape)
        {
            UpdateUiElement(shape, (Node)View.FindItem(shape));
        }

        private MenuItem CreateMenuItem(string name, Action action)
        {
            var menuItem = new MenuItem { Header = name };
            // The menu action runs through Execute.OnUiThread rather than straight in the Click
            // handler.
            menuItem.Click += (sender, args) => Execute.OnUiThread(action, false);
            return menuItem;
        }

        /// <summary>
        /// Builds the node the first time a shape has none; after that it only updates it. Text,
        /// position and size are always copied from the shape to the node.
        /// </summary>
        private void UpdateUiElement(ShapeBase shape, Node item)
        {
            // A node is built only when no node exists yet for this shape. The name is added to
            // NameList only in that case, and only once.
            if (item == null)
            {
                item = new Node
                {
                    Name = shape.Name
                };

                if (!NameList.Contains(shape.Name)) NameList.Add(shape.Name);

                var blockBean = shape as BlockBean;
                if (blockBean != null)
                {
                    // The port is sized to match the shape, and link creation is turned off on all
                    // four of its sides.
                    var port = new RectPort();
                    port.IsCreateLink(false, false, false, false);
                    port.Width = shape.Size.Width;
                    port.Height = shape.Size.Height;
                    item.Ports.Add(port);

                    var content = new Border
                    {
                        CornerRadius = new CornerRadius(0),
                        BorderBrush = new SolidColorBrush(Colors.LightGray),
                        BorderThickness = new Thickness(1),
                        Background = new SolidColorBrush(Colors.Transparent),
                        Child = new TextBlock
                        {
                            TextWrapping = TextWrapping.Wrap,
                            Text = blockBean.Text,
                            FontSize = blockBean.FontSize,
                            Foreground = Brushes.Black,
                            VerticalAlignment = VerticalAlignment.Center,
                            HorizontalAlignment = HorizontalAlignment.Center
                        }
                    };



                    // Each menu entry only sets the block's Type. The node changes only in
                    // reaction to that new value.
                    var menuContext = new ContextMenu();
                    menuContext.Items.Add(CreateMenuItem("文本", () => blockBean.Type = BlockType.Text));
                    menuContext.Items.Add(CreateMenuItem("一维码", () => blockBean.Type = BlockType.Barcode));
                    menuContext.Items.Add(CreateMenuItem("二维码", () => blockBean.Type = BlockType.QrCode));
                    menuContext.Items.Add(CreateMenuItem("横线", () => blockBean.Type = BlockType.Line));
                    menuContext.Items.Add(CreateMenuItem("表格", () => blockBean.Type = BlockType.Table));
                    item.ContextMenu = menuContext;

                    item.TitleVisibility = Visibility.Collapsed;
                    item.Content = content;
                    item.CanResize = true;
                }

                item.ModelElement = shape;
                View.Children.Add(item);
            }

            // This sync part runs on every call, for new and existing nodes alike.
            item.Text = shape.Text;
            item.SetValue(Canvas.LeftProperty, shape.Location.X);
            item.SetValue(Canvas.TopProperty, shape.Location.Y);
            item.Width = shape.Size.Width;
            item.Height = shape.Size.Height;

            // Nodes whose content is not a Border return here, so the text direction below is
            // never set for them.
            if (!(item.Content is Border border)) return;
            if (border.Child is TextBlock textBlock)
            {
                textBlock.Text = shape.Text;
                textBlock.FontSize = shape.FontSize;
            }
            if (shape is BlockBean model)
            {
                item.TextDirection = model.TextDirection;
            }
        }

        /// <summary>
        /// Copies node bounds into the beans, with bounds[i] matching items[i]. Size is copied only
        /// for blocks, so groups keep their size. Because group handlers are suppressed too, moving
        /// a group node here does not shift its children.
        /// </summary>
        public void UpdateItemsBounds(MapItem[] items, Rect[] bounds)
        {
            _isUpdating = true;
            for (var i = 0; i < items.Length; i++)
            {
                if (!(items[i] is Node item)) continue;
                if (!(item.ModelElement is ShapeBase shape)) continue;

                // Setting Location and Size fires PropertyChanged, but the _isUpdating check turns
                // those events into no-ops.
                shape.Location = bounds[i].Location;
                if (shape is BlockBean)
                {
                    shape.Size = new Size(bounds[i].Size.Width, bounds[i].Size.Height);
                }

                UpdateUiElement(shape, item);
            }
            _isUpdating = false;
        }

        public void UpdateLink(LinkInfo initialState, TorviTroMap.Common.Items.Link.ILink link)
        {
        }

        public bool CanExecuteCommand(ICommand command, object parameter)
        {
            // Delete is offered whenever something is selected. DoDelete still does nothing unless
            // IsDelete is set.
            return command == ApplicationCommands.Delete && View.Selection.Count > 0;
        }

        public void ExecuteCommand(ICommand command, object parameter)
        {
            if (command == ApplicationCommands.Delete)
            {
                DoDelete();
            }
        }

        private void ViewOnKeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Backspace deletes in the same way as the Delete command.
                case Key.Back:
                    DoDelete();
                    break;
                case Key.Left:
                case Key.Right:
                case Key.Up:
                case Key.Down:
                    break;
            }
        }
        #endregion Public Methods

        #region Private Methods

        private void DoDelete()
        {
            // IsDelete must be set before anything can be deleted.
            if (!IsDelete) return;

            var isDelete = false;
            foreach (var selectItem in View.Selection.Select(p => p.ModelElement))
            {
                // Only shapes that are not groups and belong to no group can be deleted. Grouped
                // shapes and groups are skipped.
                if (selectItem is GroupBean || !(selectItem is ShapeBase shape && shape.Group == null))
                {
                    continue;
                }

                if (!(selectItem is ShapeBase select)) continue;

                Shapes.Remove(select);
                NameList.Remove(select.Name);
                isDelete = true;
            }

            if (isDelete)
            {
                // After any deletion the whole view is rebuilt: nodes for the remaining shapes
                // first, then group nodes around them, because CreateGroup needs the child nodes
                // to exist.
                View.Children.Clear();
                foreach (var shape in Shapes) UpdateUiElement(shape);
                foreach (var group in Groups) CreateGroup(group);
            }
        }

        /// <summary>
        /// Moves each free, ungrouped selected shape by one unit per arrow key, then refreshes the
        /// node of every shape. It uses the same filter as DoDelete.
        /// </summary>
        private void Move(Key key)
        {
            var isMoved = false;
            foreach (var selectItem in View.Selection.Select(p => p.ModelElement))
            {
                if (selectItem is GroupBean || !(selectItem is ShapeBase select && select.Group == null))
                {
                    continue;
                }

                if (!(selectItem is ShapeBase shape)) continue;
                switch (key)
                {
                    case Key.Up:
                        // Up takes 1 from Y, because canvas Y grows downward.
                        shape.Location -= new Vector(0, 1);
                        break;
                    case Key.Down:
                        shape.Location += new Vector(0, 1);
                        break;
                    case Key.Left:
                        shape.Location -= new Vector(1, 0);
                        break;
                    case Key.Right:
                        shape.Location += new Vector(1, 0);
                        break;
                }
                isMoved = true;
            }

            if (isMoved)
            {
                foreach (var shape in Shapes) UpdateUiElement(shape);
            }
        }

        #endregion Private Methods
    }
}
