/*
 * Receives JSON messages from a channel client, picks a handler by the message's ServiceName field
 * and writes the results into the shared NodeInfo object that views read. JsonClientHandler
 * decodes the UTF-8 payload, dispatches it, and logs any exception thrown while parsing or
 * handling. SystemInfo messages update load figures, counts, uptime, drives and disks. PrintStatus
 * messages rebuild the printer list on the UI thread, and Notify messages show a popup.
 * GetDataColor and GetDataIcon map a percentage to three bands split at 60 and 80.
 */
using HandyControl.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TorviTro.Main.Views.Status.Server;
using TorviTroCommon.Common.Common;
using TorviTroCommon.Common.Log;
using WelleDex.Services.NetServer.Eargs;
using WelleDex.Services.NetClient.Tools;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Media;

namespace TorviTro.Main.Views.Status.Tasks
{
    public class MonitorViewControl
    {

        private static MonitorViewControl _instance;

        public static MonitorViewControl Instance => _instance ?? (_instance = new MonitorViewControl());

        /// <summary>
        /// Handlers always write into whatever instance this property holds at the time, so a
        /// replacement set from outside receives later updates.
        /// </summary>
        public VmNodeInfo NodeInfo { get; set; } = new VmNodeInfo();

        /* --------------------------EVENTS BEGIN-------------------------------*/
        /// <summary>
        /// 定义JsonClient回调事件
        /// </summary >
        public void JsonClientHandler(object sender, EargsChannelRecv e)
        {
            try
            {
                // 解析Json数据
                string jsonData = Encoding.UTF8.GetString(e.Content);
                // The cast throws InvalidCastException when the top-level JSON is not an object,
                // for example an array; the catch below logs it.
                JObject jsonObj = (JObject)JsonConvert.DeserializeObject(jsonData);
                string serviceName = JsonContentTools.Instance.GetElement("ServiceName", jsonObj);
                // Messages without a ServiceName are dropped silently.
                if (string.IsNullOrEmpty(serviceName))
                {
                    return;
                }

                switch (serviceName)
                {
                    // 系统信息
                    case "SystemInfo":
                        HandleSystemInfoResponse(jsonObj);
                        break;
                    // 打印端口状态
                    case "PrintStatus":
                        HandlePrintStatusResponse(jsonObj);
                        break;
                       
                    // 通知消息
                    case "Notify":
                        HandleNotifyResponse(jsonObj);
                        break;

                    // Unknown service names are ignored.
                    default:
                        break;
                }

            }
            catch (Exception ex)
            {
                // Only the message text is logged. An exception midway through SystemInfo leaves
                // NodeInfo partly updated with the fields set before the failure.
                Logger.LogError("JsonClientHandler", "解析Json数据出错：" + ex.Message);
            }
        }

        // 处理Notify消息
        private void HandleNotifyResponse(JObject jsonObj)
        {
            string message = JsonContentTools.Instance.GetElement("Message", jsonObj);
            // Shows the Message text as a HandyControl info notification.
            Growl.Info(message);
        }

        // 处理PrintStatus消息
        private void HandlePrintStatusResponse(JObject jsonObj)
        {
            JArray jArray = JsonContentTools.Instance.GetArrayElement("Printers", jsonObj);
            // A message with no Printers array leaves the current printer list untouched.
            if (jArray == null)
            {
                return;
            }
            // The clear and the refill both run inside Execute.OnUiThread, so the list is rebuilt
            // on the UI thread in one pass.
            Execute.OnUiThread(() =>
            {
                // 循环读取json元素
                NodeInfo.PrinterDataList.Clear();
                foreach (var json in jArray)
                {
                    // 解析出打印机信息
                    JObject jObject = (JObject)json;
                    string name = JsonContentTools.Instance.GetElement("Name", jObject);
                    string type = JsonContentTools.Instance.GetElement("Type", jObject);
                    string connector = JsonContentTools.Instance.GetElement("Connector", jObject);
                    string template = JsonContentTools.Instance.GetElement("Template", jObject);
                    string queue = JsonContentTools.Instance.GetElement("Queue", jObject);
                    string task = JsonContentTools.Instance.GetElement("Task", jObject);
                    string retry = JsonContentTools.Instance.GetElement("Retry", jObject);
                    string taskPrinter = JsonContentTools.Instance.GetElement("TaskPrinter", jObject);

                    // Task is passed before queue, the reverse of the order they were read in; the
                    // BeanPrinter parameter order decides which field each value lands in.
                    NodeInfo.PrinterDataList.Add(new BeanPrinter(name, type, connector, template, task, queue, retry, taskPrinter));
                }
            });
        }


        // 处理 SystemInfo消息
        private void HandleSystemInfoResponse(JObject jObject)
        {
            string upTime = JsonContentTools.Instance.GetElement("Uptime", jObject);
            string cpuLoad = JsonContentTools.Instance.GetElement("CpuLoad", jObject);
            JArray disks = JsonContentTools.Instance.GetArrayElement("Disks", jObject);
            JArray drives = JsonContentTools.Instance.GetArrayElement("Drives", jObject);
            string memoryLoad = JsonContentTools.Instance.GetElement("MemoryLoad", jObject);
            string processCount = JsonContentTools.Instance.GetElement("ProcessCount", jObject);
            string swapLoad = JsonContentTools.Instance.GetElement("SwapLoad", jObject);
            string threadCount = JsonContentTools.Instance.GetElement("ThreadCount", jObject);

            // 替换所有的%符号
            cpuLoad = cpuLoad.Replace("%","");
            // Percent signs are stripped, so "42.5%" becomes "42.5"; that same text is stored for
            // display and parsed below.
            memoryLoad = memoryLoad.Replace("%", "");
            swapLoad = swapLoad.Replace("%", "");

            // 设置CPU，内存，交换空间的数据
            NodeInfo.CpuLoad = cpuLoad;
            NodeInfo.MemoryLoad = memoryLoad;
            NodeInfo.SwapLoad = swapLoad;

            // 解析出对应的数字
            double cpuLoadNumber = double.Parse(cpuLoad);
            // double.Parse uses the current culture. Text that is not a number, such as an empty
            // string, throws and skips every later update in this method.
            double memoryLoadNumber = double.Parse(memoryLoad);
            double swapLoadNumber = double.Parse(swapLoad);

            // Example: a load of 42.5 gives Green, 75 gives Orange and 80 gives Red.
            NodeInfo.CpuLoadBrush = GetDataColor(cpuLoadNumber);
            NodeInfo.MemoryLoadBrush = GetDataColor(memoryLoadNumber);
            NodeInfo.SwapLoadBrush = GetDataColor(swapLoadNumber);

            // 线程，进程数
            NodeInfo.ProcessCount = Int32.Parse(processCount);
            // Int32.Parse throws on decimal or empty text, which aborts the uptime, drive and disk
            // updates that follow.
            NodeInfo.ThreadCount = Int32.Parse(threadCount);

            // 运行时间
            NodeInfo.UpTime = upTime.Replace("days","天");

            // 保存最后更新时间
            NodeInfo.UpdateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // 为图表赋值
            NodeInfo.CpuChartData = cpuLoad.Replace("%","");
            // No % remains after the stripping above, so the chart receives the same text as
            // CpuLoad and MemoryLoad.
            NodeInfo.MemChartData = memoryLoad.Replace("%", "");

            // 保存驱动器信息
            List<BeanDriver> drivers = new List<BeanDriver>();
            // If GetArrayElement returns null here, as the PrintStatus handler guards against, the
            // foreach throws and JsonClientHandler logs it.
            foreach (var json in drives)
            {
                JObject drive = (JObject)json;
                // 获取使用率
                string name = JsonContentTools.Instance.GetElement("Name", drive);
                string type = JsonContentTools.Instance.GetElement("Type", drive);
                string use = JsonContentTools.Instance.GetElement("Use", drive);
                string ratio = JsonContentTools.Instance.GetElement("Ratio", drive);

                // Ratio "63%" becomes 63.0; the leading 0 is passed as the first constructor
                // argument.
                drivers.Add(new BeanDriver(0,name, type, use,double.Parse(ratio.Replace("%",""))));
            }

            // A new list is built and assigned whole rather than editing the existing one, so a
            // reader of Drives sees either the old list or the new one.
            NodeInfo.Drives = drivers;

            // 保存磁盘信息
            List<BeanDisk> diskList = new List<BeanDisk>();
            foreach (var json in disks)
            {
                JObject disk = (JObject)json;
                // 获取使用率
                string name = JsonContentTools.Instance.GetElement("Name", disk);
                string reads = JsonContentTools.Instance.GetElement("Reads", disk);
                string writes = JsonContentTools.Instance.GetElement("Writes", disk);
                string size = JsonContentTools.Instance.GetElement("Size", disk);

                // Backslashes are removed from the disk name, so "C:\" becomes "C:".
                diskList.Add(new BeanDisk(0,name.Replace("\\",""), reads,writes,size));
            }

            NodeInfo.Disks = diskList;
        }

        /// <summary>
        /// Uses the same bands as GetDataColor. The 60–80 band and the 80-and-above band parse
        /// identical path data, so only the colour tells them apart. If parsing throws, a different
        /// shape is returned.
        /// </summary>
        public Geometry GetDataIcon(double data)
        {
            try
            {
                if (data < 60)
                {
                    return Geometry.Parse("M512 0C230.4 0 0 230.4 0 512s230.4 512 512 512 512-230.4 512-512S793.6 0 512 0z m291.84 389.12l-363.52 363.52s-5.12 5.12-10.24 5.12-5.12 5.12-10.24 5.12h-40.96c-5.12 0-5.12-5.12-10.24-5.12s-5.12-5.12-10.24-5.12l-143.36-143.36c-20.48-20.48-20.48-51.2 0-71.68 20.48-20.48 51.2-20.48 71.68 0l107.52 107.52 327.68-327.68c20.48-20.48 51.2-20.48 71.68 0 30.72 20.48 25.6 51.2 10.24 71.68z");
                }
                else if (data < 80)
                {
                    return Geometry.Parse("M512 1024C229.229714 1024 0 794.770286 0 512S229.229714 0 512 0s512 229.229714 512 512-229.229714 512-512 512z m0-804.571429a73.142857 73.142857 0 0 0-73.142857 73.142858v219.428571a73.142857 73.142857 0 1 0 146.285714 0V292.571429a73.142857 73.142857 0 0 0-73.142857-73.142858z m0 438.857143a73.142857 73.142857 0 1 0 0 146.285715 73.142857 73.142857 0 0 0 0-146.285715z");
                }
                else
                {
                    return Geometry.Parse("M512 1024C229.229714 1024 0 794.770286 0 512S229.229714 0 512 0s512 229.229714 512 512-229.229714 512-512 512z m0-804.571429a73.142857 73.142857 0 0 0-73.142857 73.142858v219.428571a73.142857 73.142857 0 1 0 146.285714 0V292.571429a73.142857 73.142857 0 0 0-73.142857-73.142858z m0 438.857143a73.142857 73.142857 0 1 0 0 146.285715 73.142857 73.142857 0 0 0 0-146.285715z");
                }
            }
            catch (Exception)
            {
                return Geometry.Parse("M512 24.343273c269.870545 0 488.727273 218.856727 488.727273 488.727272 0 269.917091-218.856727 488.727273-488.727273 488.727273S23.272727 782.987636 23.272727 513.070545C23.272727 243.2 242.129455 24.343273 512 24.343273zM584.564364 512l145.128727-145.128727a51.293091 51.293091 0 1 0-72.564364-72.610909L512 439.482182 366.871273 294.306909a51.293091 51.293091 0 1 0-72.610909 72.564364L439.482182 512l-145.128727 145.128727a51.293091 51.293091 0 1 0 72.564363 72.610909L512 584.517818l145.128727 145.128727a51.293091 51.293091 0 1 0 72.610909-72.564363L584.517818 512z");
            }
        }

        /// <summary>
        /// Values below 60 give green, values from 60 up to but not including 80 give orange, and
        /// the rest give red. NaN fails both comparisons, so it also gives red.
        /// </summary>
        public Brush GetDataColor(double data)
        {
            try
            {
                if (data < 60)
                {
                    return Brushes.Green;
                }
                else if (data < 80)
                {
                    return Brushes.Orange;
                }
                else
                {
                    return Brushes.Red;
                }
            }
            catch (Exception)
            {
                return Brushes.Red;
            }
        }
    }
}
