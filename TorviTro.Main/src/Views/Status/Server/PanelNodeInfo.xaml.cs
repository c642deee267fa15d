/*
 * Shows one node's status: binds the panel to the shared VmNodeInfo, builds a drive table and a
 * disk table on two PanelGrid controls, and reacts to the view model's property changes. A change
 * of Drives or Disks either rebuilds the whole table or, when the row count and names still match,
 * patches only the cells whose values differ; CPU and memory chart data go to two chart controls
 * with the current time. Each table keeps a dictionary from row name to a record of its row index
 * and last shown values, which decides what to redraw. VmNodeInfo holds the status values and
 * calls OnPropertyChanged from every setter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using HandyControl.Controls;
using TorviTro.Main.Views.Status.Items.Grid;
using TorviTro.Main.Views.Status.Tasks;
using TorviTroCommon.Common.Common;
using TorviTroCommon.Common.Utils;

namespace TorviTro.Main.Views.Status.Server
{
    /// <summary>
    /// PanelNodeInfo.xaml 的交互逻辑
    /// </summary>
    public partial class PanelNodeInfo : UserControl
    {
        #region 初始化

        /// <summary>
        /// Shared instance from MonitorViewControl, so its values are set elsewhere and the panel
        /// only follows its notifications.
        /// </summary>
        private readonly VmNodeInfo _vm;

        /// <summary>
        /// Drive rows keyed by name, each remembering its row index and last shown type, space and
        /// ratio. The flag below forces a full rebuild on the next update and starts true so the
        /// first update builds the table.
        /// </summary>
        private readonly Dictionary<string, BeanDriver> _drivers = new Dictionary<string, BeanDriver>();
        private bool _flagDriver = true;

        /// <summary>
        /// Same pair for the disk table, keyed by disk name with read, write and volume text.
        /// </summary>
        private readonly Dictionary<string, BeanDisk> _disks = new Dictionary<string, BeanDisk>();
        private bool _flagDisk = true;

        public PanelNodeInfo()
        {
            InitializeComponent();
            _vm = MonitorViewControl.Instance.NodeInfo;
            if (_vm != null)
            {
                DataContext = _vm;
            }

            // Titles must exist before any row is added, since they declare the columns of both
            // grids and set each PanelGrid's row counter to -1.
            InitDriver();
            InitDisks();

            // Property names are matched as strings and must equal the view model's property names
            // exactly; any other name is ignored here.
            System.ComponentModel.PropertyChangedEventHandler onVmChanged = (sender, args) =>
            {
                switch (args.PropertyName)
                {
                    // 更新磁盘
                    case "Drives":
                        UpdateDrivers();
                        break;
                    case "CpuChartData":
                        // The chart gets a time label such as 14:05:09 together with the raw data
                        // string from the view model.
                        ChartCpu.Update(DateTime.Now.ToString("HH:mm:ss"), _vm?.CpuChartData);
                        break;
                    case "MemChartData":
                        ChartMem.Update(DateTime.Now.ToString("HH:mm:ss"), _vm?.MemChartData);
                        break;
                    // 更新驱动
                    case "Disks":
                        UpdateDisks();
                        break;
                }
            };
            _vm.PropertyChanged += onVmChanged;
            // The shared view model outlives the panel: the handler leaves it while the panel is
            // unloaded and joins it again, once, when the panel is loaded.
            Loaded += (sender, args) => { _vm.PropertyChanged -= onVmChanged; _vm.PropertyChanged += onVmChanged; };
            Unloaded += (sender, args) => _vm.PropertyChanged -= onVmChanged;
        }
        #endregion

        #region 更新磁盘

        /// <summary>
        /// Rebuilds the drive table on the first run, when the number of drives changes, or after
        /// an earlier pass met an unknown name; otherwise it walks the list and changes only cells
        /// that differ from the stored record. Any exception, for example from a null Drives list,
        /// is caught and shown as an error notification.
        /// </summary>
        public void UpdateDrivers()
        {
            try
            {
                var data = _vm.Drives;
                // Going from three drives to four fails the count test and redraws all four rows
                // with indexes 0 to 3.
                if (_flagDriver || data.Count != _drivers.Count)
                {
                    // 初始化或列数量变更
                    _drivers.Clear();
                    GridDriver.Clear();
                    for (var i = 0; i < data.Count; i++)
                    {
                        var driver = data[i];
                        var name = driver.Name;
                        var type = driver.Type;
                        var use = driver.Use;
                        var ratio = driver.Ratio;
                        CreateDriver(name, type, use, ratio, i);
                    }

                    // Cleared only after the loop finishes; if the loop throws, a flag that was
                    // true stays true for the next update.
                    _flagDriver = false;
                }
                else
                {
                    // 更新列信息
                    foreach (var item in data)
                    {
                        var name = item.Name;
                        var type = item.Type;
                        var use = item.Use;
                        var ratio = item.Ratio;
                        if (_drivers.ContainsKey(name))
                        {
                            var bean = _drivers[name];
                            var row = bean.Row;
                            // Column 1 holds the type label. The record changes at once on this
                            // thread while the label change is queued through Execute.OnUiThread,
                            // so the next comparison already sees the new type.
                            if (!bean.Type.Equals(type))
                            {
                                var ele = GridDriver.GetElement(row.ToString(), "1");
                                if (ele is Label label)
                                {
                                    Execute.OnUiThread(() => { label.Content = type; });
                                    bean.Type = type;
                                }
                            }

                            // Column 2 is the space text; its colour follows the bar's thresholds,
                            // so a ratio of 92 turns it red.
                            if (!bean.Use.Equals(use))
                            {
                                var ele = GridDriver.GetElement(row.ToString(), "2");
                                if (ele is Label label)
                                {
                                    Execute.OnUiThread(() =>
                                    {
                                        label.Content = use;
                                        label.Foreground = GridDriver.GetProgressColor(ratio);
                                    });
                                    bean.Use = use;
                                }
                            }

                            // Ratios are compared by their text form; on a difference the bar in
                            // column 3 takes the new value, colour and tooltip. The record stores
                            // NaN as 0, the value CreateProgress shows for NaN.
                            if (ratio.ToString() != bean.Ratio.ToString())
                            {
                                var ele = GridDriver.GetElement(row.ToString(), "3");
                                if (ele is ProgressBar progress)
                                {
                                    Execute.OnUiThread(() =>
                                    {
                                        progress.Value = ratio;
                                        progress.Foreground = GridDriver.GetProgressColor(ratio);
                                        progress.ToolTip = ratio + "%";
                                    });
                                    bean.Ratio = double.IsNaN(ratio) ? 0 : ratio;
                                }
                            }
                        }
                        else
                        {
                            // A name missing from the table means the drives changed while the
                            // count stayed the same; the flag makes the next notification rebuild
                            // every row, while this pass still updates the known names.
                            _flagDriver = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Growl.Error("更新驱动器失败：" + ex.Message, "");
            }
        }

        private void InitDriver()
        {
            // Star widths 2, 1, 2, 1 give name and space a third of the width each and type and
            // ratio a sixth each.
            GridDriver.CreateTitle("磁盘名", 0, 2);
            GridDriver.CreateTitle("磁盘类型", 1, 1);
            GridDriver.CreateTitle("可用空间", 2, 2);
            GridDriver.CreateTitle("使用率(%)", 3, 1);
        }

        /// <summary>
        /// Lays out one drive as four cells in the given row and records it by name. If the list
        /// holds two entries with one name, only the later row is kept, so the dictionary count
        /// falls below the list count and each later update takes the rebuild path.
        /// </summary>
        private void CreateDriver(string name, string type, string content, double ratio, int row)
        {
            GridDriver.CreateLabel(row, 0, name);
            GridDriver.CreateLabel(row, 1, type);
            GridDriver.CreateLabel(row, 2, content);
            GridDriver.CreateProgress(row, 3, ratio);
            if (!_drivers.ContainsKey(name))
            {
                _drivers.Add(name, new BeanDriver(row, name, type, content, ratio));
            }
            else
            {
                _drivers[name] = new BeanDriver(row, name, type, content, ratio);
            }
        }
        #endregion

        #region 更新驱动

        /// <summary>
        /// Mirrors UpdateDrivers for the disk table: the same rebuild conditions and error
        /// reporting, with read, write and volume compared as strings.
        /// </summary>
        public void UpdateDisks()
        {
            try
            {
                var data = _vm.Disks;
                if (_flagDisk || data.Count != _disks.Count)
                {
                    // 初始化或列数量变更
                    _disks.Clear();
                    GridDisks.Clear();
                    for (var i = 0; i < data.Count; i++)
                    {
                        var disk = data[i];
                        var name = disk.Name;
                        var read = disk.Read;
                        var write = disk.Write;
                        var volume = disk.Volume;
                        CreateDisk(name, read, write, volume, i);
                    }

                    _flagDisk = false;
                }
                else
                {
                    // 更新列信息
                    foreach (var item in data)
                    {
                        var name = item.Name;
                        var read = item.Read;
                        var write = item.Write;
                        var volume = item.Volume;
                        if (_disks.ContainsKey(name))
                        {
                            var bean = _disks[name];
                            var row = bean.Row;
                            // Columns 1 to 3 hold the read, write and volume labels; each is
                            // rewritten only when its stored text differs.
                            if (!bean.Read.Equals(read))
                            {
                                var ele = GridDisks.GetElement(row.ToString(), "1");
                                if (ele is Label label)
                                {
                                    Execute.OnUiThread(() => { label.Content = read; });
                                    bean.Read = read;
                                }
                            }

                            if (!bean.Write.Equals(write))
                            {
                                var ele = GridDisks.GetElement(row.ToString(), "2");
                                if (ele is Label label)
                                {
                                    Execute.OnUiThread(() => { label.Content = write; });
                                    bean.Write = write;
                                }
                            }

                            // Column 4 is the status icon, redrawn whenever the volume text
                            // changes, even if the volume label was not found: an empty or "?"
                            // volume gives the first path in red, any other volume the second in
                            // green, the same choice CreateDisk makes.
                            if (!bean.Volume.Equals(volume))
                            {
                                var ele = GridDisks.GetElement(row.ToString(), "3");
                                if (ele is Label label)
                                {
                                    Execute.OnUiThread(() => { label.Content = volume; });
                                    bean.Volume = volume;
                                }

                                ele = GridDisks.GetElement(row.ToString(), "4");
                                if (ele is System.Windows.Shapes.Path path)
                                {
                                    Execute.OnUiThread(() =>
                                    {
                                        if (string.IsNullOrEmpty(volume) || "?".Equals(volume))
                                        {
                                            path.Data = Geometry.Parse(
                                                "M512 24.343273c269.870545 0 488.727273 218.856727 488.727273 488.727272 0 269.917091-218.856727 488.727273-488.727273 488.727273S23.272727 782.987636 23.272727 513.070545C23.272727 243.2 242.129455 24.343273 512 24.343273zM584.564364 512l145.128727-145.128727a51.293091 51.293091 0 1 0-72.564364-72.610909L512 439.482182 366.871273 294.306909a51.293091 51.293091 0 1 0-72.610909 72.564364L439.482182 512l-145.128727 145.128727a51.293091 51.293091 0 1 0 72.564363 72.610909L512 584.517818l145.128727 145.128727a51.293091 51.293091 0 1 0 72.610909-72.564363L584.517818 512z");
                                            path.Fill = Brushes.Red;
                                        }
                                        else
                                        {
                                            path.Data = Geometry.Parse(
                                                "M512 0C230.4 0 0 230.4 0 512s230.4 512 512 512 512-230.4 512-512S793.6 0 512 0z m291.84 389.12l-363.52 363.52s-5.12 5.12-10.24 5.12-5.12 5.12-10.24 5.12h-40.96c-5.12 0-5.12-5.12-10.24-5.12s-5.12-5.12-10.24-5.12l-143.36-143.36c-20.48-20.48-20.48-51.2 0-71.68 20.48-20.48 51.2-20.48 71.68 0l107.52 107.52 327.68-327.68c20.48-20.48 51.2-20.48 71.68 0 30.72 20.48 25.6 51.2 10.24 71.68z");
                                            path.Fill = Brushes.Green;
                                        }
                                    });
                                }
                            }
                        }
                        else
                        {
                            // Unknown disk name: the next notification rebuilds the whole disk
                            // table.
                            _flagDisk = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Growl.Error("更新磁盘信息失败：" + ex.Message, "");
            }
        }

        /// <summary>
        /// Star widths 2, 2, 2, 1, 1 give name, read and write a quarter of the width each and
        /// volume and status an eighth each.
        /// </summary>
        private void InitDisks()
        {
            GridDisks.CreateTitle("硬盘名", 0, 2);
            GridDisks.CreateTitle("读", 1, 2);
            GridDisks.CreateTitle("写", 2, 2);
            GridDisks.CreateTitle("容量", 3, 1);
            GridDisks.CreateTitle("状态", 4, 1);
        }

        /// <summary>
        /// Creates the row's five cells; the status icon is picked from the volume text at
        /// creation, and the record by name follows the same overwrite rule as CreateDriver.
        /// </summary>
        private void CreateDisk(string name, string read, string write, string volume, int row)
        {
            GridDisks.CreateLabel(row, 0, name);
            GridDisks.CreateLabel(row, 1, read);
            GridDisks.CreateLabel(row, 2, write);
            GridDisks.CreateLabel(row, 3, volume);
            if (string.IsNullOrEmpty(volume) || "?".Equals(volume))
            {
                GridDisks.CreateIcon(row, 4,
                    "M512 24.343273c269.870545 0 488.727273 218.856727 488.727273 488.727272 0 269.917091-218.856727 488.727273-488.727273 488.727273S23.272727 782.987636 23.272727 513.070545C23.272727 243.2 242.129455 24.343273 512 24.343273zM584.564364 512l145.128727-145.128727a51.293091 51.293091 0 1 0-72.564364-72.610909L512 439.482182 366.871273 294.306909a51.293091 51.293091 0 1 0-72.610909 72.564364L439.482182 512l-145.128727 145.128727a51.293091 51.293091 0 1 0 72.564363 72.610909L512 584.517818l145.128727 145.128727a51.293091 51.293091 0 1 0 72.610909-72.564363L584.517818 512z",
                    Brushes.Red);
            }
            else
            {
                GridDisks.CreateIcon(row, 4,
                    "M512 0C230.4 0 0 230.4 0 512s230.4 512 512 512 512-230.4 512-512S793.6 0 512 0z m291.84 389.12l-363.52 363.52s-5.12 5.12-10.24 5.12-5.12 5.12-10.24 5.12h-40.96c-5.12 0-5.12-5.12-10.24-5.12s-5.12-5.12-10.24-5.12l-143.36-143.36c-20.48-20.48-20.48-51.2 0-71.68 20.48-20.48 51.2-20.48 71.68 0l107.52 107.52 327.68-327.68c20.48-20.48 51.2-20.48 71.68 0 30.72 20.48 25.6 51.2 10.24 71.68z",
                    Brushes.Green);
            }

            if (!_disks.ContainsKey(name))
            {
                _disks.Add(name, new BeanDisk(row, name, read, write, volume));
            }
            else
            {
                _disks[name] = new BeanDisk(row, name, read, write, volume);
            }
        }
        #endregion
    }

    /// <summary>
    /// Status values for one node; each setter stores the value and calls OnPropertyChanged without
    /// comparing it to the old one, so assigning an equal value still notifies and, for Drives or
    /// Disks, makes the panel walk its table again.
    /// </summary>
    public class VmNodeInfo : ViewModelBase
    {
        #region 信息展示

        /// <summary>
        /// 本次开机以来的时间:
        /// 0 days, 05:02:   9 hours, 2 minutes
        /// </summary>
        private string _upTime = "0 days, 00:00:00";

        public string UpTime
        {
            get => _upTime;
            set
            {
                _upTime = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Cpu使用率
        /// </summary>
        private string _cpuLoad = "0";

        public string CpuLoad
        {
            get => _cpuLoad;
            set
            {
                _cpuLoad = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Colour paired with CpuLoad; it is assigned alongside the load, not derived from it here.
        /// </summary>
        private Brush _cpuLoadBrush = Brushes.Green;

        public Brush CpuLoadBrush
        {
            get => _cpuLoadBrush;
            set
            {
                _cpuLoadBrush = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Swap区使用率
        /// </summary>
        private string _swapLoad = "0";

        public string SwapLoad
        {
            get => _swapLoad;
            set
            {
                _swapLoad = value;
                OnPropertyChanged();
            }
        }

        private Brush _swapLoadBrush = Brushes.Green;

        public Brush SwapLoadBrush
        {
            get => _swapLoadBrush;
            set
            {
                _swapLoadBrush = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 内存使用率
        /// </summary>
        private string _memoryLoad = "0";

        public string MemoryLoad
        {
            get => _memoryLoad;
            set
            {
                _memoryLoad = value;
                OnPropertyChanged();
            }
        }

        private Brush _memoryLoadBrush = Brushes.Green;

        public Brush MemoryLoadBrush
        {
            get => _memoryLoadBrush;
            set
            {
                _memoryLoadBrush = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 进程
        /// </summary>
        private int _processCount;

        public int ProcessCount
        {
            get => _processCount;
            set
            {
                _processCount = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 线程
        /// </summary>
        private int _threadCount;

        public int ThreadCount
        {
            get => _threadCount;
            set
            {
                _threadCount = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 最后更新时间
        /// </summary>
        private string _updateTime = "0000-00-00 00:00:00";

        public string UpdateTime
        {
            get => _updateTime;
            set
            {
                _updateTime = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 磁盘
        /// </summary>
        private List<BeanDisk> _disks;

        /// <summary>
        /// Only assigning a new list raises a notification; adding to or changing items of the
        /// current list does not, so the panel sees such changes only at the next assignment.
        /// </summary>
        public List<BeanDisk> Disks
        {
            get => _disks;
            set
            {
                _disks = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 驱动
        /// </summary>
        private List<BeanDriver> _drives;

        public List<BeanDriver> Drives
        {
            get => _drives;
            set
            {
                _drives = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region 趋势统计

        /// <summary>
        /// Cpu历史记录
        /// </summary>
        private string _cpuChartData;

        /// <summary>
        /// Handed as an unparsed string to the CPU chart on each change; its format is left to the
        /// chart's Update method.
        /// </summary>
        public string CpuChartData
        {
            get => _cpuChartData;
            set
            {
                _cpuChartData = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 内存历史记录
        /// </summary>
        private string _memChartData;

        public string MemChartData
        {
            get => _memChartData;
            set
            {
                _memChartData = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region 打印机信息

        /// <summary>
        /// Starts as an empty collection rather than null; items added to it notify through the
        /// collection itself, while the setter notifies only when the whole collection is replaced.
        /// </summary>
        private ObservableCollection<BeanPrinter> _printerDataList = new ObservableCollection<BeanPrinter>();

        public ObservableCollection<BeanPrinter> PrinterDataList
        {
            get => _printerDataList;
            set
            {
                _printerDataList = value;
                OnPropertyChanged();
            }
        }

        #endregion
    }
}
