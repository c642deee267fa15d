/*
 * Shows the shared Logger's messages in a rich text box, each message as a bold paragraph coloured
 * by its level. Three filter fields are kept current by the combo boxes and the condition text
 * box. Every incoming message is checked against those fields on the UI thread before it is
 * printed. Printing keeps a paragraph count, and the box is cleared once that count reaches
 * MAX_LINES; the clear button also empties the box and resets the count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using TorviTroCommon.Common.Common;
using TorviTroCommon.Common.Log;
using TorviTroCommon.Common.Log.Eargs;
using TorviTro.Ui.ComboBox;
using Color = System.Windows.Media.Color;
using FontWeights = System.Windows.FontWeights;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;
using UserControl = System.Windows.Controls.UserControl;

namespace TorviTro.Ui.Log
{
    /// <summary>
    /// PanelMainLogger.xaml 的交互逻辑
    /// </summary>
    public partial class PanelMainLogger : UserControl
    {
        public const string PANEL_NAME = "MainLog";

        /// <summary>
        /// These stay null until the user changes a control; DisplayLogs then treats them as "All"
        /// and "Show".
        /// </summary>
        private string _currentFilter;
        private string _currentType;
        /// <summary>
        /// Raw keyword text; CustomFilter parses it on every message.
        /// </summary>
        private string _currentCondition;

        private const int LOG_FONT_SIZE = 12;
        private const int MAX_LINES = 100;

        /// <summary>
        /// Paragraphs printed since the last clear, checked against MAX_LINES in PrintLogInfo.
        /// </summary>
        private int _richCount = 0;

        public PanelMainLogger()
        {
            InitializeComponent();
            InitFilter();

            this.ClearLogText.Click += (sender, args) => { ClsDefaultRtBox(); };

            // The event may be raised on any thread; DisplayLogs moves the work onto the UI
            // thread.
            Logger.Instance.OnLogMessageEvent += LogMessageEventHandler;
        }

        /// <summary>
        /// 过滤器初始化
        /// </summary>
        private void InitFilter()
        {
            Dictionary<string, ComboBoxItemBean> dataFilter = new Dictionary<string, ComboBoxItemBean>();
            Dictionary<string, ComboBoxItemBean> dataFilterType = new Dictionary<string, ComboBoxItemBean>();
            dataFilter.Add("All", new ComboBoxItemBean("All", "All"));
            dataFilter.Add("Debug", new ComboBoxItemBean("Debug", "Debug"));
            dataFilter.Add("Info", new ComboBoxItemBean("Info", "Info"));
            dataFilter.Add("Error", new ComboBoxItemBean("Error", "Error"));
            dataFilter.Add("Warn", new ComboBoxItemBean("Warn", "Warn"));
            dataFilter.Add("Fatal", new ComboBoxItemBean("Fatal", "Fatal"));

            dataFilterType.Add("Show", new ComboBoxItemBean("Show", "Show"));
            dataFilterType.Add("Hidden", new ComboBoxItemBean("Hidden", "Hidden"));

            LogFilter.InitComBoBox(dataFilter, 0);
            LogFilterType.InitComBoBox(dataFilterType, 0);

            // Selections are copied into fields so DisplayLogs reads plain strings instead of
            // querying controls.
            LogFilter.SelectionChanged += (sender, args) => _currentFilter = LogFilter.GetValue();
            LogFilterType.SelectionChanged += (sender, args) => _currentType = LogFilterType.GetValue();
            TbFilterCondition.TextChanged += (sender, args) => _currentCondition = TbFilterCondition.Text;
        }

        /// <summary>
        /// 日志消息输出事件处理
        /// </summary>
        private void LogMessageEventHandler(object sender, EargsLogMessage args)
        {
            DisplayLogs(args.Key, args.Message);
        }

        /// <summary>
        /// 日志信息输出
        /// </summary>
        private void DisplayLogs(string key, string msg)
        {
            try
            {
                Execute.OnUiThread(() =>
                {
                    try
                    {
                        if (msg == null || msg.Equals(""))
                        {
                            return;
                        }

                        // Only "\r\n" pairs are removed, so a lone "\n" stays in the text.
                        var tip = msg.Replace("\r\n", "");
                        if (_currentFilter == null) _currentFilter = "All";
                        if (_currentType == null) _currentType = "Show";

                        var con = _currentCondition;
                        // Show mode prints when the level matches, or the filter is "All", and the
                        // keyword test passes. An empty condition passes because CustomFilter
                        // returns model (true).
                        if (_currentType.Equals("Show"))
                        {
                            if ((_currentFilter.Equals("All") || key.Equals(_currentFilter)) &&
                                CustomFilter(con, tip, true))
                            {
                                PrintLogInfo(tip, GetLogInfoColor(key));
                            }
                        }
                        else
                        {
                            // Hidden mode prints only when the level filter is not "All", the
                            // message's level differs from it, and the keyword test fails. With
                            // "All" selected, nothing prints. With "Error" and condition "disk", a
                            // Warn line without "disk" prints, but any Error line or any line
                            // containing "disk" does not. An empty condition returns false, so
                            // that part always passes.
                            if (!_currentFilter.Equals("All") && !key.Equals(_currentFilter) &&
                                !CustomFilter(con, tip, false))
                            {
                                PrintLogInfo(tip, GetLogInfoColor(key));
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.LogError(
                            $"{nameof(DisplayLogs)}",
                            $"【{PANEL_NAME}】： Catch an exception : " + e.Message);
                    }
                });
            }
            catch (Exception e)
            {
                Logger.LogError($"{nameof(DisplayLogs)}", e.Message);
            }
        }

        /// <summary>
        /// 自定义过滤规则
        /// </summary>
        private bool CustomFilter(string condition, string text, bool model)
        {
            // A leading "OR" means any keyword may appear; otherwise, with or without a leading
            // "AND", every keyword must appear. Keywords are split on commas and spaces, empty
            // ones dropped, and matched case-sensitively, e.g. "ORtimeout,disk" matches a line
            // with either word.
            if (string.IsNullOrEmpty(condition)) return model;
            // "OR" with no keywords after it matches nothing, because Any over an empty list is
            // false. A bare "AND" matches everything, because All over an empty list is true.
            if (condition.StartsWith("OR"))
            {
                condition = condition.Substring("OR".Length);
                return condition.Split(new[] {',', ' '}, StringSplitOptions.RemoveEmptyEntries).Any(text.Contains);
            }
            else
            {
                condition = condition.StartsWith("AND") ? condition.Substring("AND".Length) : condition;
                return condition.Split(new[] {',', ' '}, StringSplitOptions.RemoveEmptyEntries).All(text.Contains);
            }
        }

        /// <summary>
        /// 获取Log颜色
        /// </summary>
        private SolidColorBrush GetLogInfoColor(string key)
        {
            // Any key not listed, including unknown levels, falls back to Navy, the same as Info.
            var brush = System.Windows.Media.Brushes.Navy;
            switch (key)
            {
                case "Info":
                    brush = System.Windows.Media.Brushes.Navy;
                    break;
                case "Debug":
                    brush = System.Windows.Media.Brushes.OrangeRed;
                    break;
                case "Warn":
                    brush = System.Windows.Media.Brushes.YellowGreen;
                    break;
                case "Error":
                    brush = System.Windows.Media.Brushes.Firebrick;
                    break;
                case "Fatal":
                    brush = System.Windows.Media.Brushes.DarkRed;
                    break;
            }

            return brush;
        }

        /// <summary>
        /// 输出日志
        /// </summary>
        private void PrintLogInfo(string text, SolidColorBrush brush)
        {
            // When called from DisplayLogs this already runs on the UI thread, but the call also
            // works from any other thread.
            Execute.OnUiThread(() =>
            {
                Run run = new Run(text)
                {
                    Foreground = brush,
                    FontSize = LOG_FONT_SIZE,
                    FontWeight = FontWeights.Bold
                };
                Paragraph paragraph = new Paragraph();
                paragraph.Inlines.Add(run);
                RichTxtLogMessage.Document.Blocks.Add(paragraph);
                RichTxtLogMessage.ScrollToEnd();
                // The count reaches 100 after the 100th print. The 101st print adds its paragraph,
                // then clears the whole box, including that new paragraph, and counting restarts
                // at 1.
                if (_richCount >= MAX_LINES)
                {
                    RichTxtLogMessage.Document.Blocks.Clear();
                    _richCount = 0;
                }
                _richCount++;
            });
        }

        /// <summary>
        /// 清空日志面板
        /// </summary>
        private void ClsDefaultRtBox()
        {
            // Resetting the count makes the MAX_LINES limit start again from an empty box.
            RichTxtLogMessage.Document.Blocks.Clear();
            _richCount = 0;
        }
    }
}
