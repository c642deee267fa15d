/*
 * Contract for a check plan: its step rows, a start method that reports progress by callback, and
 * the latest standard, reading and unit.
 */
using System;
using System.Collections.Generic;

namespace TorviTro.Check.Plans
{
    public interface ICheckPlan
    {
        List<Common.Bean.CheckStepModel> GetStepList();

        /// <summary>
        /// 启动校验
        /// </summary>
        void Check(Action<int, int, string> func);

        /// <summary>
        /// 监听
        /// </summary>
        (String, String, String) Watch();
    }
}
