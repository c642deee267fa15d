/*
 * Runs a parcel-scanning session with LogisticsWrapper, using a config file path given as the
 * first argument. It subscribes to parcel results and camera disconnects before initialising,
 * starts processing, and waits until no parcel has arrived for one second. It then prints camera
 * status, sets camera 0's exposure and reads it back, stops, and returns 0. A missing argument or
 * a negative initialisation result returns 1.
 */
using System;
using System.Drawing;
using System.Threading;
using LogisticsBaseCSharp;

namespace LogisticsExample
{
    /// <summary>
    /// LogisticsBaseCSharp 示例：初始化、监听相机断开、启动、打印包裹结果与相机状态、设置曝光、停止
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: LogisticsExample <config file>");
                return 1;
            }
            LogisticsWrapper wrapper = new LogisticsWrapper();
            AutoResetEvent parcelArrived = new AutoResetEvent(false);
            // Each parcel result signals parcelArrived, which the wait loop uses to tell when
            // parcels have stopped arriving.
            wrapper.CodeHandle += (sender, e) =>
            {
                Console.WriteLine("parcel {0}: result {1}, codes [{2}], weight {3}", e.CameraID, e.OutputResult, string.Join(", ", e.CodeList), e.Weight);
                LogisticsAPIStruct.VslbVolumeInfo volume = e.VolumeInfo;
                Console.WriteLine("  volume {0} x {1} x {2}", volume.length, volume.width, volume.height);
                // The using blocks dispose each bitmap after its size is printed. A null image is
                // allowed, because using skips disposal when the value is null.
                using (Bitmap image = e.OriginalImage)
                {
                    Console.WriteLine("  image {0}", image == null ? "none" : image.Width + " x " + image.Height);
                }
                using (Bitmap waybill = e.WaybillImage)
                {
                    Console.WriteLine("  waybill image {0}", waybill == null ? "none" : waybill.Width + " x " + waybill.Height);
                }
                parcelArrived.Set();
            };
            wrapper.CameraDisconnectEventHandler += (sender, e) => Console.WriteLine("camera {0} ({1}) disconnected", e.CameraKey, e.CameraUserID);

            int rc = wrapper.Initialization(args[0]);
            if (rc < 0)
            {
                Console.WriteLine("initialization failed: {0}", rc);
                return 1;
            }
            wrapper.AttachCameraDisconnectCB();
            wrapper.Start();
            // 1秒内没有新包裹即认为处理完
            while (parcelArrived.WaitOne(1000))
            {
            }

            CameraTagsArray cameras = new CameraTagsArray();
            // GetCamerasStatus fills cameras through ref, and its return value is printed as it
            // is.
            Console.WriteLine("cameras {0}: {1}", wrapper.GetWorkCameraCount(), wrapper.GetCamerasStatus(ref cameras));
            foreach (CameraTags tags in cameras.cameraTagsList)
            {
                Console.WriteLine("  {0} ({1}) {2}", tags.key, tags.deviceUserID, tags.isOnline ? "online" : "offline");
            }
            wrapper.SetExposureTime(0, 8000);
            Console.WriteLine("exposure of camera 0: {0}", wrapper.GetExposureTime(0));
            // StopApp's result is printed, but the program returns 0 regardless.
            Console.WriteLine("stopped: {0}", wrapper.StopApp());
            return 0;
        }
    }
}
