using System;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;

namespace LogisticsBaseCSharp
{
    /// <summary>
    /// 逻辑库接口类
    /// </summary>
    public static class LogisticsAPI
    {
        #region 定义回调

        /// <summary>
        /// 输出结果回调函数
        /// </summary>
        /// <param name="picKey">图片ID</param>
        /// <param name="resultPtr">输出结果结构体指针，包括返回状态码、条码结果、条码区间、ID等</param>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public delegate void VslbRunResultCB(string picKey, ref LogisticsAPIStruct.VslbRunResult resultPtr);

        /// <summary>
        /// 相机断开返回函数
        /// </summary>
        /// <param name="cameraTag">相机断开的唯一标识</param>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public delegate void VslbCameraDisconnectCB(LogisticsAPIStruct.VslbCameraTags cameraTag);

        #endregion

        /// <summary>
        /// Kernel32 RtlMoveMemory copies len bytes from pSrc to pDst, and the two ranges may
        /// overlap. len is a byte count, not a pixel count, and nothing checks it against either
        /// buffer's size.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory", CharSet = CharSet.Ansi)]
        public static extern void CopyMemory(IntPtr pDst, IntPtr pSrc, int len);

        #region 定义API
        /// <summary>
        /// 创建结果接收实例
        /// </summary>
        /// <returns></returns>
        [DllImport("LogisticsBasemd.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr vslbCreateBaseApp();

        /// <summary>
        /// 初始化句柄
        /// </summary>
        /// <param name="handle">实例句柄</param>
        /// <param name="cfgPath">配置文件路径</param>
        /// <returns>大于0成功，小于0异常</returns>
        [DllImport("LogisticsBasemd.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbInitBaseApp(IntPtr handle, string cfgPath, bool handInMode = false);

        /// <summary>
        /// 开始获取图片，处理结果
        /// </summary>
        /// <param name="handle">实例句柄</param>
        /// <param name="procRunCB">输出结果回调函数</param>
        /// <returns>大于0成功，小于0异常</returns>
        [DllImport("LogisticsBasemd.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbRun(IntPtr handle, VslbRunResultCB procRunCB);

        /// <summary>
        /// （默认未初始化，需要初始化） 相机断开监听
        /// </summary>
        /// <param name="handle">实例句柄</param>
        /// <param name="procCameraDisconnectCB">相机断开监听回调函数</param>
        /// <returns>大于0成功，小于0异常</returns>
        [DllImport("LogisticsBasemd.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbAttachCameraDisconnectCB(IntPtr handle, VslbCameraDisconnectCB procCameraDisconnectCB);

        /// <summary>
        /// 解除相机断开监听
        /// </summary>
        /// <param name="handle">实例句柄</param>
        /// <param name="procCameraDisconnectCB">相机断开监听回调函数</param>
        /// <returns>大于0成功，小于0异常</returns>
        [DllImport("LogisticsBasemd.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbDetachCameraDisconnectCB(IntPtr handle, VslbCameraDisconnectCB procCameraDisconnectCB);

        /// <summary>
        /// 设置结束信号
        /// </summary>
        /// <param name="handle">实例句柄</param>
        /// <param name="barcode">外部输入的条码，指定某个ID的图片;如果为""表示结束整个进程</param>
        /// <param name="mode">用来结束的图片进程后的处理模式 0:不对已存在的结果做任何处理，直接输出 1:重量以FULL 图的重量为准 2:重量以进程最新图为准</param>
        /// <returns>大于0成功，小于0异常</returns>
        [DllImport("LogisticsBasemd.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbSetStopSignal(IntPtr handle, string barcode, int mode);

        /// <summary>
        /// 销毁AP实例
        /// </summary>
        /// <param name="handle">实例句柄</param>
        [DllImport("LogisticsBasemd.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern void vslbDestroyBaseApp(IntPtr handle);

        /// <summary>
        /// 结束图像获取，处理
        /// </summary>
        /// <param name="handle">实例句柄</param>
        /// <returns>大于0成功，小于0异常</returns>
        [DllImport("LogisticsBasemd.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbStop(IntPtr handle);

        /// <summary>
        /// 退出前进行系统资源清理
        /// </summary>
        /// <param name="handle">实例句柄</param>
        /// <returns>大于0成功，小于0异常</returns>
        [DllImport("LogisticsBasemd.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbFiniBaseApp(IntPtr handle);

        /// <summary>
        /// 获取相机状态
        /// </summary>
        /// <param name="handle">实例句柄</param>
        /// <param name="indexCam">相机索引</param>
        /// <returns>相机工作队列对应的JSON数组</returns>
        [DllImport("LogisticsBasemd.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr vslbGetWorkCameraKey(IntPtr handle,int indexCam, ref LogisticsAPIStruct.VslbCameraTagsArray vslbCameraTagsArray);
        /// <summary>
        /// 设置曝光值 当值在设置值支持的最大最小范围内调整，否则为最小值
        /// </summary>
        /// <param name="handle">实例句柄</param>
        /// <param name="indexCam">相机索引，小于0时全局相机设置，大于等于相机个数时设置编号为0的相机</param>
        /// <param name="exposureTimeN">曝光值</param>
        /// <returns>大于0设置成功，小于0异常</returns>
        [DllImport("LogisticsBasemd.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbSetExposureTime(IntPtr handle, int indexCam, int exposureTimeN);

        /// <summary>
        /// 获取曝光值 大于0为设置后相机曝光值，如果没有初始化相机，则返回-2
        /// </summary>
        /// <param name="handle">实例句柄</param>
        /// <param name="indexCam">相机索引，小于相机个数时返回对应相机，大于等于0时返回编号为0的相机</param>
        /// <returns></returns>
        [DllImport("LogisticsBasemd.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbGetExposureTime(IntPtr handle, int indexCam);

        /// <param name="handle">实例句柄</param>
        /// <param name="indexCam">相机索引，小于0时依次设置所有相机，大于等于相机个数时设置编号为0的相机</param>
        /// <param name="gainN">优先级1级，增益值。当值在设置值支持的最大最小范围内调整，否则为最小值</param>
        /// <returns>大于0设置成功，小于0异常</returns>
        [DllImport("LogisticsBasemd.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbSetGain(IntPtr handle, int indexCam, int gainN);

        /// <param name="handle">实例句柄</param>
        /// <param name="indexCam">相机索引，小于相机个数时返回对应相机，大于等于0时返回编号为0的相机</param>
        /// <returns>大于0增益设置后获取到的相机增益值，小于0未赋值</returns>
        [DllImport("LogisticsBasemd.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbGetGain(IntPtr handle, int indexCam);

        /// <param name="handle">实例句柄</param>
        /// <param name="indexCam">相机索引，小于0时依次设置所有相机，大于等于相机个数时设置编号为0的相机</param>
        /// <param name="contrastN">对比度，当值在设置值支持的最大最小范围内调整，否则为最小值</param>
        /// <returns>大于0设置成功，小于0异常</returns>
        [DllImport("LogisticsBasemd.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbSetContrast(IntPtr handle, int indexCam, int contrastN);

        /// <param name="handle">实例句柄</param>
        /// <param name="indexCam">相机索引，小于相机个数时返回对应相机，大于等于0时返回编号为0的相机</param>
        /// <returns>大于0赋值成功，小于0未赋值</returns>
        [DllImport("LogisticsBasemd.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbGetContrast(IntPtr handle, int indexCam);

        /// <param name="handle">实例句柄</param>
        /// <param name="indexCam">相机索引，小于0时依次设置所有相机，大于等于相机个数时设置编号为0的相机</param>
        /// <param name="frameRateN">帧率值，当值在设置值支持的最大最小范围内调整，否则为最小值</param>
        /// <returns>大于0设置成功，小于0异常</returns>
        [DllImport("LogisticsBasemd.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbSetFrameRate(IntPtr handle, int indexCam, int frameRateN);

        /// <param name="handle">实例句柄</param>
        /// <param name="indexCam">相机索引，小于相机个数时返回对应相机，否则返回编号为0相机</param>
        /// <returns>大于0设置成功，小于0异常</returns>
        [DllImport("LogisticsBasemd.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbGetFrameRate(IntPtr handle, int indexCam);

        /// <summary>
        /// 获取工作相机数
        /// </summary>
        /// <param name="handle">实例句柄</param>
        /// <returns></returns>
        [DllImport("LogisticsBasemd.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbGetWorkCameraCount(IntPtr handle);

        /// <summary>
        /// 设置串口命令
        /// </summary>
        /// <param name="handle">实例句柄</param>
        /// <param name="command">命令</param>
        /// <returns>大于0表示成功，小于0表示失败</returns>
        [DllImport("LogisticsBasemd.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbSetSerialPortCommand(IntPtr handle, int command);

        /// <summary>
        /// 分拣指令发送
        /// </summary>
        /// <param name="handle">实例句柄</param>
        /// <param name="filePath">运单名</param>
        /// <param name="barcodeInfo">录入条码</param>
        /// <param name="sendMode">发送方式</param>
        /// <returns>大于0成功，小于0异常</returns>
        [DllImport("LogisticsBasemd.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int vslbWndSendMsg(IntPtr handle,string filePath,string barcodeInfo,int sendMode);
        #endregion

    }
}
