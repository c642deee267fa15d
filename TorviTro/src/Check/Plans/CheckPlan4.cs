/*
 * Runs the scan-and-open-box check in three rounds, then a completion step. Each round compares
 * the current weight reading, then the current length, width and height reading, against
 * configured standards. Progress goes to the callback as (step index, status code, message): 0
 * while preparing, 1 on a pass, and -2 on a failed round, which stops the sequence. After the
 * completion step has shown for a second, the code -1 is sent. Each comparison also stores its
 * standard, reading and unit in fields that Watch returns, so a poller sees whichever comparison
 * ran last.
 */
using TorviTro.Login.Common.Config;
using TorviTro.Scan.Common.Config;
using TorviTro.Check.Common.Bean;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace TorviTro.Check.Plans
{
    /// <summary>
    /// 扫码开箱
    /// </summary>
    public class CheckPlan4 : ICheckPlan
    {
        /// <summary>
        /// Four steps, one per round plus completion; their indexes 0 to 3 match the step index
        /// that Check passes to the callback.
        /// </summary>
        public List<CheckStepModel> GetStepList()
        {
            return new List<CheckStepModel>
            {
                new CheckStepModel { Header = "第一次校验" },
                new CheckStepModel { Header = "第二次校验" },
                new CheckStepModel { Header = "第三次校验" },
                new CheckStepModel { Header = "完成" }
            };
        }


        /// <summary>
        /// Written by CheckWeight and CheckVolume and read by Watch; all three are null until the
        /// first comparison runs.
        /// </summary>
        private string _standard;
        private string _value;
        private string _unit;
        public (string, string, string) Watch()
        {
            return (_standard, _value, _unit);
        }

        /// <summary>
        /// 启动校验
        /// </summary>
        public async void Check(Action<int, int, string> func)
        {
            // 第一次
            var resultOne = await CheckStep(0, func);
            // A failed round has already reported -2 to the callback, so returning here just ends
            // the sequence before the completion step.
            if (!resultOne)
                return;
            // 第二次
            var resultTwo = await CheckStep(1, func);
            if (!resultTwo)
            {
                return;
            }
            // 第三次
            var resultThree = await CheckStep(2, func);
            if (!resultThree)
            {
                return;
            }
            // 成功
            func?.Invoke(3, 1, "校验成功");
            // Completion is first shown as passed (1); one second later it is reported again as
            // -1, which the dialog takes as the signal to close.
            await Task.Delay(1000);
            func?.Invoke(3, -1, "校验成功");
        }

        /// <summary>
        /// Runs one round for step index i (0 to 2), and round is i + 1 for the messages, so i = 1
        /// reads as round 2. Weight is checked first and volume only if weight passed. Any failure
        /// reports -2 and returns false at once, skipping the closing one-second pause.
        /// </summary>
        private async Task<bool> CheckStep(int i, Action<int, int, string> func)
        {
            bool result = false;
            var round = (i + 1).ToString();
            func?.Invoke(i, 0, $"正在准备第 {round} 次校验");
            await Task.Delay(1000);

            // 检验重量
            result = CheckWeight();
            if (result)
            {
                func?.Invoke(i, 1, $"重量第 {round} 次校验成功， 即将开始体积第 {round} 次校验");
            }
            else
            {
                func?.Invoke(i, -2, $"重量第 {round} 次校验失败");
                return result;
            }
            // 检验体积
            result = CheckVolume();
            if (result)
            {
                func?.Invoke(i, 1, $"体积第 {round} 次校验成功， 即将开始下一步");
            }
            else
            {
                func?.Invoke(i, -2, $"体积第 {round} 次校验失败");
                return result;
            }
            func?.Invoke(i, 1, $"第 {round} 次校验成功： 合格");
            await Task.Delay(1000);
            return result;
        }

        private bool CheckWeight()
        {
            _standard = CheckConfigParam.ValidWeightValue.ToString();
            _unit = CheckConfigParam.ValidWeightUnit;
            var weight = ServicesTool.WeightService.Watch();
            if (string.IsNullOrEmpty(weight))
            {
                // An empty or null reading is shown as "0" and fails without being parsed.
                _value = "0";
                return false;
            }
            else
            {
                _value = weight;
                // Read as the server sends it ("1000.00"); a reading that is not a number fails.
                var isNumber = double.TryParse(weight, NumberStyles.Float, CultureInfo.InvariantCulture, out var value);
                // Strict bound: with the defaults 1000 and 0.01, a reading of 1000.005 passes and
                // 1000.01 fails.
                return isNumber && Math.Abs(value - CheckConfigParam.ValidWeightValue) < CheckConfigParam.ValidWeightThreshold;
            }

        }


        private bool CheckVolume()
        {
            // With the defaults this gives "10 x 10 x 10"; the reading below uses the same layout.
            _standard = $"{CheckConfigParam.ValidLengthValue} x {CheckConfigParam.ValidWidthValue} x {CheckConfigParam.ValidHeightValue}";
            _unit = CheckConfigParam.ValidVolumnUnit;
            var barcode = ServicesTool.BarcodeService.Watch();
            // No reading at all fails and is shown as "0".
            if (barcode == null)
            {
                _value = "0";
                return false;
            }
            else
            {
                // The value string is built before the empty test, so a missing side still appears
                // in the live display as a gap.
                _value = $"{barcode.Length} x {barcode.Width} x {barcode.Height}";
                if (string.IsNullOrEmpty(barcode.Length) || string.IsNullOrEmpty(barcode.Width) || string.IsNullOrEmpty(barcode.Height))
                {
                    return false;
                }
                // Each side is compared on its own. With the defaults 10 and 0.01, 10.005 x 9.995
                // x 10 passes. & evaluates all three comparisons. A side that is not a number fails.
                var passed = double.TryParse(barcode.Length, NumberStyles.Float, CultureInfo.InvariantCulture, out var length)
                    & double.TryParse(barcode.Width, NumberStyles.Float, CultureInfo.InvariantCulture, out var width)
                    & double.TryParse(barcode.Height, NumberStyles.Float, CultureInfo.InvariantCulture, out var height);
                // A failed parse leaves passed false and its out value 0, so the later side
                // comparisons cannot turn the result true.
                passed = passed & Math.Abs(length - CheckConfigParam.ValidLengthValue) < CheckConfigParam.ValidVolumnThreshold;
                passed = passed & Math.Abs(width - CheckConfigParam.ValidWidthValue) < CheckConfigParam.ValidVolumnThreshold;
                passed = passed & Math.Abs(height - CheckConfigParam.ValidHeightValue) < CheckConfigParam.ValidVolumnThreshold;
                return passed;
            }
        }

    }


}
