/*
 * Drives the check dialog. On construction it picks a check plan from the configured scan mode,
 * shows the plan's steps and starts it, then starts a thread-pool loop that copies the plan's
 * latest standard, reading and unit into bound properties. The plan's callback moves the step
 * highlight and sets the message and its colour. Status -1 closes the dialog through CloseAction
 * and stops the loop, -2 shows the recheck button, and any other code hides it. Recheck runs Check
 * again, which builds a fresh plan and step list in open-box mode; the loop follows the new plan.
 */
using HandyControl.Tools.Extension;
using Prism.Commands;
using Prism.Mvvm;
using TorviTro.Check.Common.Bean;
using TorviTro.Check.Plans;
using TorviTro.Scan.Common.Bean;
using TorviTro.Scan.Common.Config;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Media;

namespace TorviTro.ViewModels
{
    public class CheckDialogViewModel : BindableBase, IDialogResultable<Boolean>
    {

        #region 属性
        private List<CheckStepModel> _dataList;
        /// <summary>
        /// 校验步骤
        /// </summary>
        public List<CheckStepModel> DataList
        {
            get => _dataList;
            set => SetProperty(ref _dataList, value);
        }
        private int _stepIndex;
        /// <summary>
        /// 正在进行的步骤
        /// </summary>
        public int StepIndex
        {
            get => _stepIndex;
            set => SetProperty(ref _stepIndex, value);
        }

        public String _message;
        /// <summary>
        /// 提示信息
        /// </summary>
        public String Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }
        public Brush _msgColor = Brushes.Blue;

        public Brush MsgColor
        {
            get => _msgColor;
            set => SetProperty(ref _msgColor, value);
        }

        public String _standardValue = "0.00";

        public String StandardValue
        {
            get => _standardValue;
            set => SetProperty(ref _standardValue, value);
        }
        public String _realtimeValue = "0.00";
        public String RealtimeValue
        {
            get => _realtimeValue;
            set => SetProperty(ref _realtimeValue, value);
        }

        public String _valueUnit = "";
        public String ValueUnit
        {
            get => _valueUnit;
            set => SetProperty(ref _valueUnit, value);
        }


        public Boolean Result { get; set; }

        /// <summary>
        /// Set from outside; it is invoked on the -1 code and null-checked, so an unset action
        /// simply skips closing.
        /// </summary>
        public Action CloseAction { get; set; }

        public Visibility _recheckShow = Visibility.Hidden;
        public Visibility RecheckShow
        {
            get => _recheckShow;
            set => SetProperty(ref _recheckShow, value);
        }


        private DelegateCommand _recheckCommand;
        /// <summary>
        /// Built on first access; it reruns Check, which restarts the sequence from the first
        /// round.
        /// </summary>
        public DelegateCommand RecheckCommand =>
            _recheckCommand ?? (_recheckCommand = new DelegateCommand(Check));

        #endregion 

        #region 逻辑功能

        /// <summary>
        /// Stays null when the scan mode matches no case in Check; then no steps are shown and no
        /// live loop starts.
        /// </summary>
        private ICheckPlan _plan = null;

        /// <summary>
        /// Loop flag for Watch; once the -1 code or StopWatch clears it, nothing here sets it back
        /// to true.
        /// </summary>
        private Boolean _watch = true;

        public CheckDialogViewModel()
        {
            // Check must run first: it assigns _plan, and Watch returns at once while _plan is
            // null.
            Check();

            Watch();
        }

        /// <summary>
        /// 监听实时数据
        /// </summary>
        private void Watch()
        {
            if (_plan == null)
            {
                return;
            }
            ThreadPool.QueueUserWorkItem((p) =>
            {
                // Reads the _plan field on every pass, so a plan replaced by a recheck is picked
                // up. _watch turns false after final success or when the dialog is closed.
                while (_watch)
                {
                    var (standard, realtime, unit) = _plan.Watch();
                    // 实时显示
                    StandardValue = standard;
                    RealtimeValue = realtime;
                    ValueUnit = unit;
                }
            });
        }

        /// <summary>
        /// Ends the live reading; the dialog calls it when it is closed, passed or not.
        /// </summary>
        public void StopWatch()
        {
            _watch = false;
        }

        /// <summary>
        /// 校验核心方式
        /// </summary>
        private void Check()
        {
            // Only the scan-and-open-box mode has a case; any other mode leaves _plan unchanged,
            // which is null on the first call.
            switch (ScanConfigParam.ScanModel)
            {
                case ScanModelEnum.ScanOpenBox:
                    _plan = new CheckPlan4();
                    break;
            }
            if (_plan == null)
            {
                return;
            }
            DataList = _plan.GetStepList();
            // Each report first moves the highlight to its step index, then updates the message.
            // For example, (1, -2, msg) marks step 0 done and step 1 in progress, shows msg in red
            // and shows the recheck button.
            _plan.Check((index, result, msg) =>
            {
                StepNext(index);
                UpdateMsg(result, msg);
                // In this plan -1 arrives only after the completion step has been shown for a
                // second.
                if (result == -1)
                {
                    CloseAction?.Invoke();
                    _watch = false;
                }
                else if (result == -2)
                {
                    RecheckShow = Visibility.Visible;
                }
                else
                {
                    RecheckShow = Visibility.Hidden;
                }
            });
        }

        /// <summary>
        /// 更新信息
        /// </summary>
        /// <param name="result"></param>
        /// <param name="msg"></param>
        private void UpdateMsg(int result, string msg)
        {
            // 0 gives blue, 1 and -1 green, 2 and -2 red; any other code keeps the previous colour
            // while the message still changes.
            switch (result)
            {
                case 0:
                    MsgColor = Brushes.Blue;
                    break;
                case -1:
                case 1:
                    MsgColor = Brushes.Green;
                    break;
                case -2:
                case 2:
                    MsgColor = Brushes.Red;
                    break;
            }
            Message = msg;
        }


        /// <summary>
        /// 调式下一个
        /// </summary>
        private void StepNext(int index)
        {
            // Rows after the index are gray and not started, the row at it is blue and in
            // progress, and rows before it are green and done. With four rows, index 3 marks rows
            // 0 to 2 done and the completion row in progress.
            StepIndex = index;
            // DataList is assigned in Check before the plan starts, so it is already set when any
            // callback arrives.
            for (int i = 0; i < DataList.Count; i++)
            {
                var item = DataList[i];
                if (StepIndex < i)
                {
                    item.Content = "未开始";
                    item.Color = Brushes.Gray;
                }
                else if (StepIndex == i)
                {
                    item.Content = "进行中";
                    item.Color = Brushes.Blue;
                }
                else
                {
                    item.Content = "已完成";
                    item.Color = Brushes.Green;
                }
            }
        }
        #endregion

    }
}
