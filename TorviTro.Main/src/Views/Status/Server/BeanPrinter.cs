/*
 * One printer status row for display. Every column, from name and connector to task, queue and
 * retry figures, is kept as a string, so numeric values arrive already formatted. The constructor
 * takes them in property order and copies them unchanged.
 */
namespace TorviTro.Main.Views.Status.Server
{
    /// <summary>
    /// 打印机状态，PrinterDataList 的一行
    /// </summary>
    public class BeanPrinter
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string Connector { get; set; }
        public string Template { get; set; }
        public string Task { get; set; }
        public string Queue { get; set; }
        public string Retry { get; set; }
        public string TaskPrinter { get; set; }

        public BeanPrinter(string name, string type, string connector, string template, string task, string queue,
            string retry, string taskPrinter)
        {
            Name = name;
            Type = type;
            Connector = connector;
            Template = template;
            Task = task;
            Queue = queue;
            Retry = retry;
            TaskPrinter = taskPrinter;
        }
    }
}
