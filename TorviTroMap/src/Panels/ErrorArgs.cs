/*
 * Event data for one property edit: the list of validation errors, where an empty list means the
 * value was written back. A null list makes HasError throw.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace TorviTroMap.Panels
{
    /// <summary>
    /// 属性修改结果：Errors 为空表示写回成功
    /// </summary>
    public class ErrorArgs : EventArgs
    {
        public ErrorArgs(IList<ValidationError> errors)
        {
            Errors = errors;
        }

        public IList<ValidationError> Errors { get; }

        public bool HasError => Errors.Count > 0;
    }
}
