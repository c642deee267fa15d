/*
 * Renders a non-editable map preview and handles wheel zoom on a MapView. LoadDataToView copies
 * the block shapes into the controller's own list. UpdateView then turns each copy into a Node
 * positioned on the view's canvas. The IMapController members for moving, linking and commands do
 * nothing, and no command can run. The controller owns the view's children: its constructor and
 * Clear both empty them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using TorviTro.Main.Views.Map.Controllers;
using TorviTro.Main.Views.Map.Controllers.Beans;
using TorviTro.Main.Views.Map.Controllers.Shapes;
using TorviTroMap.Common;
using TorviTroMap.Common.Items;
using TorviTroMap.Common.Items.Node;
using TorviTroMap.Common.Items.Port;

namespace TorviTro.Main.Views.Map.Show
{
    public class PreviewController : IMapController
    {
        /// <summary>
        /// Holds only the copies made in LoadDataToView, never the caller's objects, so later edits
        /// to the input list do not reach the preview.
        /// </summary>
        private List<ShapeBase> Shapes { get; }

        private MapView View { get; }

        /// <summary>
        /// The controller takes over the view: any existing children are removed, and mouse-wheel
        /// zoom is attached to it in place of the zoom of a preview controller the view holds.
        /// </summary>
        public PreviewController(MapView view)
        {
            View = view;
            // Without this unhook, each new preview controller on the same view would add another
            // handler, and one wheel step would change the zoom several times.
            if (View.Controller is PreviewController old) View.MouseWheel -= old.ViewOnMouseWheel;
            View.Children.Clear();
            Shapes = new List<ShapeBase>();
            View.MouseWheel += ViewOnMouseWheel;
        }

        //View.Children和shapes  BlockBean  Name,Text Color B_FontSize T_FontSize Type Count Content

        public void LoadDataToView(List<ShapeBase> data)
        {
            // Each load replaces the whole preview rather than merging with what was shown.
            Clear();

            foreach (ShapeBase item in data)
            {
                // Only BlockBean items are copied; any other ShapeBase in the input is dropped and
                // never drawn.
                if (item is BlockBean bean)
                {
                    BlockBean clone = new BlockBean
                    {
                        Location = new Point(item.Location.X, item.Location.Y),
                        Size = item.Size,
                        Text = item.Text,
                        Name = item.Name,
                        TextDirection = bean.TextDirection,
                        Type = bean.Type,
                        Color = item.Color,
                        Content = bean.Content,
                        FontSize = item.FontSize
                    };
                    Shapes.Add(clone);
                }
            }

            UpdateView();
        }

        public void Clear()
        {
            View.Children.Clear();
            Shapes.Clear();
        }

        private void UpdateView()
        {
            View.Children.Clear();

            // The cast to Node fails with an InvalidCastException if FindItem returns a non-null
            // item of another type; a null result makes UpdateUiElement build a new node.
            foreach (ShapeBase shape in Shapes) UpdateUiElement(shape, (Node)View.FindItem(shape));
        }

        /// <summary>
        /// Builds a node for the shape only when none was passed in, then always sets the canvas
        /// position, so an existing node is just moved.
        /// </summary>
        private void UpdateUiElement(ShapeBase shape, Node item)
        {
            if (item == null)
            {
                item = new Node
                {
                    Name = shape.Name
                };

                // Shapes that are not BlockBean get a bare node with no port and no content.
                if (shape is BlockBean bean)
                {
                    // Each block node gets a single rectangular port the size of the shape;
                    // IsCreateLink is called with every flag false.
                    RectPort port = new RectPort();
                    port.IsCreateLink(false, false, false, false);
                    port.Width = shape.Size.Width;
                    port.Height = shape.Size.Height;
                    item.Ports.Add(port);
                    Geometry geometry = null;
                    switch (bean.Type)
                    {
                        case BlockType.Text:
                            // Text blocks show a wrapping, centred black TextBlock sized to the
                            // shape, inside a transparent Border with zero thickness.
                            Decorator content = new Border
                            {
                                CornerRadius = new CornerRadius(0),
                                BorderBrush = new SolidColorBrush(Colors.LightGray),
                                BorderThickness = new Thickness(0),
                                Background = new SolidColorBrush(Colors.Transparent),
                                Child = new TextBlock
                                {
                                    TextWrapping = TextWrapping.Wrap,
                                    Text = bean.Text,
                                    FontSize = bean.FontSize,
                                    Foreground = Brushes.Black,
                                    VerticalAlignment = VerticalAlignment.Center,
                                    HorizontalAlignment = HorizontalAlignment.Center,
                                    Width = shape.Size.Width,
                                    Height = shape.Size.Height
                                }
                            };
                            item.Content = content;
                            item.Text = shape.Text;
                            item.Brush = shape.Color;
                            item.TextDirection = bean.TextDirection;
                            break;
                        case BlockType.Barcode:
                            geometry =
                                Geometry.Parse(
                                    "M341.333333 853.333333l106.666667 0L448 170.666667l-106.666667 0L341.333333 853.333333zM256 853.333333l42.666667 0L298.666667 170.666667l-42.666667 0L256 853.333333zM490.666667 853.333333l42.666667 0L533.333333 170.666667l-42.666667 0L490.666667 853.333333zM128 853.333333l85.333333 0L213.333333 170.666667 128 170.666667 128 853.333333zM42.666667 213.333333l0 597.333333c0 23.466667 19.2 42.666667 42.666667 42.666667L85.333333 170.666667C61.866667 170.666667 42.666667 189.866667 42.666667 213.333333zM938.666667 170.666667l-42.666667 0 0 682.666667 42.666667 0c23.466667 0 42.666667-19.2 42.666667-42.666667L981.333333 213.333333C981.333333 189.866667 962.133333 170.666667 938.666667 170.666667zM576 853.333333l42.666667 0L618.666667 170.666667l-42.666667 0L576 853.333333zM810.666667 853.333333l42.666667 0L853.333333 170.666667l-42.666667 0L810.666667 853.333333zM661.333333 853.333333l106.666667 0L768 170.666667l-106.666667 0L661.333333 853.333333z");
                            // Stretch.Fill scales the fixed path geometry to the shape's width and
                            // height, ignoring its aspect ratio, and fills it with the shape's
                            // colour.
                            Path path = new Path
                            {
                                Data = geometry,
                                Fill = shape.Color,
                                Width = shape.Size.Width,
                                Height = shape.Size.Height,
                                Stretch = Stretch.Fill
                            };

                            item.Content = path;
                            item.Text = shape.Text;
                            item.Brush = shape.Color;
                            item.TextDirection = bean.TextDirection;
                            break;
                        case BlockType.QrCode:
                            geometry = Geometry.Parse(
                                "M540.9 866h59v59h-59v-59zM422.8 423.1V98.4H98.1v324.8h59v59h59v-59h206.7z m-265.7-59V157.4h206.7v206.7H157.1z " +
                                "m0 0M216.2 216.4h88.6V305h-88.6v-88.6zM600 98.4v324.8h324.8V98.4H600z m265.7 265.7H659V157.4h206.7v206.7z " +
                                "m0 0M718.1 216.4h88.6V305h-88.6v-88.6zM216.2 718.3h88.6v88.6h-88.6v-88.6zM98.1 482.2h59v59h-59v-59z m118.1 0h59.1v59h-59.1v-59z " +
                                "m0 0M275.2 600.2H98.1V925h324.8V600.2h-88.6v-59h-59v59z m88.6 59.1V866H157.1V659.3h206.7z m118.1-531.4h59v88.6h-59v-88.6z m0 147.6h59v59h-59v-59zM659 482.2H540.9v-88.6h-59v88.6H334.3v59H600v59h59v-118z m0 118h59.1v59H659v-59z m-177.1 0h59v88.6h-59v-88.6z m0 147.7h59V866h-59V747.9zM600 688.8h59V866h-59V688.8z m177.1-88.6h147.6v59H777.1v-59z m88.6-118h59v59h-59v-59z m-147.6 0h118.1v59H718.1v-59z m0 206.6h59v59h-59v-59z m147.6 59.1h-29.5v59h59v-59h29.5v-59h-59v59z m-147.6 59h59V866h-59v-59.1z m59 59.1h147.6v59H777.1v-59z m0 0");
                            path = new Path
                            {
                                Data = geometry,
                                Fill = shape.Color,
                                Width = shape.Size.Width,
                                Height = shape.Size.Height,
                                Stretch = Stretch.Fill
                            };

                            item.Content = path;
                            item.Text = shape.Text;
                            item.Brush = shape.Color;
                            item.TextDirection = bean.TextDirection;
                            break;
                        // Line and Table blocks set no content, so they show only the port and the
                        // common node settings below.
                        case BlockType.Line:
                            break;
                        case BlockType.Table:
                            break;
                    }
                }

                item.Width = shape.Size.Width;
                item.Height = shape.Size.Height;
                // The hidden title, CanSelect false and the back-reference in ModelElement apply
                // to every new node, whatever its block type.
                item.TitleVisibility = Visibility.Collapsed;
                item.ModelElement = shape;
                item.CanSelect = false;
                item.Cursor = Cursors.Hand;
                View.Children.Add(item);
            }

            // Position is written through the Canvas attached properties on every call, so
            // Location drives layout even when the node already existed.
            item.SetValue(Canvas.LeftProperty, shape.Location.X);
            item.SetValue(Canvas.TopProperty, shape.Location.Y);
        }

        public void UpdateItemsBounds(MapItem[] items, Rect[] bounds)
        {
        }

        public void UpdateLink(LinkInfo initialState, TorviTroMap.Common.Items.Link.ILink link)
        {
        }

        public void ExecuteCommand(ICommand command, object parameter)
        {
        }

        /// <summary>
        /// Reports every command as not executable, which keeps the preview read-only.
        /// </summary>
        public bool CanExecuteCommand(ICommand command, object parameter)
        {
            return false;
        }

        private void ViewOnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A forward wheel step (positive Delta) zooms out by 0.1, but only while Zoom is at
            // least 0.5. From 0.55 it drops to 0.45, and the next forward step does nothing.
            if (e.Delta > 0)
            {
                if (View.Zoom < 0.5) return;
                View.Zoom -= 0.1;
            }
            else
            {
                // A backward step, or a Delta of zero, zooms in by 0.1 with no upper limit.
                View.Zoom += 0.1;
            }
        }
    }
}
