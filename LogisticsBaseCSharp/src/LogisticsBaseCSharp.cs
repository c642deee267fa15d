/*
 * Wraps a native logistics library behind .NET events. LogisticsWrapper owns one native instance
 * handle: Initialization creates and initializes it, Start and AttachCameraDisconnectCB hand the
 * library delegates held in fields, and StopApp stops, finalizes and destroys it, so every other
 * call needs a successful Initialization first. Each native result callback becomes a CodeHandle
 * event carrying LogisticsCodeEventArgs. That class keeps a copy of the result struct and follows
 * its pointers only when a property is read, building code strings, closed corner polygons, volume
 * data and 8-bit grayscale bitmaps. Camera tags are turned into managed strings by
 * CameraStatusArgs and CStructConvert.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Text;
using System.Collections.Generic;


namespace LogisticsBaseCSharp
{
    /// <summary>
    /// Holds the key and a value copy of the native result struct. Properties that follow a pointer
    /// in that struct read native memory at the moment they are accessed, not when the object is
    /// built.
    /// </summary>
    public class LogisticsCodeEventArgs : EventArgs
    {

        /// <summary>
        /// 输出结果
        /// </summary>
        private LogisticsAPIStruct.VslbRunResult result; 

        /// <summary>
        /// 条码集
        /// </summary>
        private List<string> codeList;

        /// <summary>
        /// 条码所在四角坐标
        /// </summary>
        private List<Point[]> areaList;

        /// <summary>
        /// 相机ID
        /// </summary>
        private string cameraID = string.Empty;

        /// <summary>
        /// The key stored as cameraID is the picKey string that BarcodeInfoCallBack receives from
        /// the native result callback.
        /// </summary>
        public LogisticsCodeEventArgs(string key, LogisticsAPIStruct.VslbRunResult runResult)
        {
                result = runResult;
                cameraID = key;
        }

        public string CameraID
        {
            get
            {
                return cameraID;
            }
        }

        /// <summary>
        /// 条码结果,返回1、2、3分别表示成功、失败、OCR成功，5表示无码图模式进OCR
        /// </summary>
        public int OutputResult
        {
            get
            {
                return result.outputResult;
            }
        }

        /// <summary>
        /// 返回条码信息
        /// </summary>
        public List<string> CodeList
        {
            get
            {
                // Each read builds a fresh list and overwrites the codeList field, so two reads
                // return two separate lists with the same content.
                codeList = new List<string>();
                LogisticsAPIStruct.VslbStringArray codeArray = (LogisticsAPIStruct.VslbStringArray)Marshal.PtrToStructure(result.codes, typeof(LogisticsAPIStruct.VslbStringArray));
                for (int i = 0; i < codeArray.strNum; i++)
                {
                    // Codes sit in fixed 256-byte slots inside szStr, and slot i starts at byte i
                    // * 256. For example, the third code (i = 2) is copied from bytes 512 to 767
                    // and then passed to GetString.
                    byte[] codeBytes = new byte[256];
                    Array.Copy(codeArray.szStr, i * 256, codeBytes, 0, 256);
                    codeList.Add(LogisticsAPIStruct.GetString(codeBytes));
                }
                return codeList;
            }
        }


        /// <summary>
        /// 条码位置 0:left-top, 1:right-top, 2:right-bottom, 3:left-bottom
        /// </summary>
        public List<Point[]> AreaList
        {
            get
            {
                // A new list is built on every read, with one Point array per entry up to areaNum.
                areaList = new List<Point[]>();
                LogisticsAPIStruct.VslbRectAreaArray areaArray = (LogisticsAPIStruct.VslbRectAreaArray)Marshal.PtrToStructure(result.resultAreas, typeof(LogisticsAPIStruct.VslbRectAreaArray));
                for (int i = 0; i < areaArray.areaNum; i++)
                {
                    LogisticsAPIStruct.VslbRectArea rectArea = areaArray.szArea[i];
                    // The casts to int truncate each corner coordinate toward zero.
                    Point point1 = new Point((int)rectArea.szPoint[0].x, (int)rectArea.szPoint[0].y);
                    Point point2 = new Point((int)rectArea.szPoint[1].x, (int)rectArea.szPoint[1].y);
                    Point point3 = new Point((int)rectArea.szPoint[2].x, (int)rectArea.szPoint[2].y);
                    Point point4 = new Point((int)rectArea.szPoint[3].x, (int)rectArea.szPoint[3].y);
                    // The first corner is repeated as a fifth point, which closes the outline.
                    // Each array is left-top, right-top, right-bottom, left-bottom, left-top
                    // again.
                    Point point5 = new Point((int)rectArea.szPoint[0].x, (int)rectArea.szPoint[0].y);

                    Point[] area = new Point[] { point1, point2, point3, point4, point5 };
                    areaList.Add(area);
                }
                return areaList;
            }
        }

        /// <summary>
        /// 条码质量分数，分数在70-100之间
        /// </summary>
        public int Weight
        {
            get
            {
                return result.steadyWeight;
            }
        }

        /// <summary>
        /// 体积包围盒检测信息
        /// </summary>
        public LogisticsAPIStruct.VslbVolumeInfo VolumeInfo
        {
            get
            {
                // With no volume pointer, a default-valued struct is returned rather than null, so
                // callers always get a value, and an absent volume reads as all default fields.
                if (result.volumeInfo == IntPtr.Zero)
                {
                    return new LogisticsAPIStruct.VslbVolumeInfo();
                }
                return (LogisticsAPIStruct.VslbVolumeInfo)Marshal.PtrToStructure(result.volumeInfo, typeof(LogisticsAPIStruct.VslbVolumeInfo));
            }
        }

        /// <summary>
        /// 原图
        /// </summary>
        public Bitmap OriginalImage
        {
            get
            {
                // Each read with an image pointer builds a new Bitmap, which belongs to the
                // caller.
                if (result.image == IntPtr.Zero)
                {
                    return null;
                }
                LogisticsAPIStruct.VslbImage image = (LogisticsAPIStruct.VslbImage)Marshal.PtrToStructure(result.image, typeof(LogisticsAPIStruct.VslbImage));

                Bitmap bmp = new Bitmap(image.width, image.height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                System.Drawing.Imaging.ColorPalette cp = bmp.Palette;

                // An 8bpp indexed bitmap does not start with a grayscale palette, so entry i is
                // set to RGB(i, i, i). A pixel byte of 200 then shows as gray 200,200,200.
                for (int i = 0; i < 256; i++)
                {
                    cp.Entries[i] = Color.FromArgb(i, i, i);
                }
                // Bitmap.Palette returns a copy, so the edited palette only takes effect once it
                // is assigned back.
                bmp.Palette = cp;
                System.Drawing.Imaging.BitmapData bmpData = bmp.LockBits(new Rectangle(0, 0, image.width, image.height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);

                // The native rows are packed, the bitmap's rows are padded to its stride, so each row
                // of width bytes is copied to its own line. For example, a 100x50 image copies 50 rows.
                for (int y = 0; y < image.height; y++)
                {
                    // The bitmap's Stride is the width rounded up to a multiple of four. For width
                    // 101 the stride is 104, so row y is written at y * 104 in the bitmap but read
                    // from y * 101 in the packed native buffer, and only 101 bytes are copied per
                    // row.
                    LogisticsAPI.CopyMemory(bmpData.Scan0 + y * bmpData.Stride, image.ImageData + y * image.width, image.width);
                }

                // UnlockBits commits the copied rows to the bitmap, so it must run before the
                // bitmap is returned or used.
                bmp.UnlockBits(bmpData);
                return bmp;
            }
        }

        /// <summary>
        /// 每个包图的时间戳，进OCR时为算法开始获取到包图的时间
        /// </summary>
        public long CodeTimeStamp
        {
            get
            {
                return result.codeTimeStamp;
            }
        }

        /// <summary>
        /// 运单二次成像,outputResult为5时有输出，宽为0表示无图
        /// </summary>
        public Bitmap WaybillImage
        {
            get
            {
                // No pointer means no waybill image, and null is returned.
                if (result.waybillImage == IntPtr.Zero)
                {
                    return null;
                }
                
                LogisticsAPIStruct.VslbImage image = (LogisticsAPIStruct.VslbImage)Marshal.PtrToStructure(result.waybillImage, typeof(LogisticsAPIStruct.VslbImage));
                // A zero width means no image, as does a zero dataSize.
                if (image.width == 0 || image.dataSize == 0)
                {
                    return null;
                }
             
                Bitmap bmp = new Bitmap(image.width, image.height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                System.Drawing.Imaging.ColorPalette cp = bmp.Palette;

                // Same grayscale palette as OriginalImage: index i maps to gray level i.
                for (int i = 0; i < 256; i++)
                {
                    cp.Entries[i] = Color.FromArgb(i, i, i);
                }
                // The palette copy has to be written back, or the bitmap keeps its default
                // palette.
                bmp.Palette = cp;

                

                Rectangle rect = new Rectangle(0, 0, image.width, image.height);
                // UserInputBuffer together with WriteOnly makes LockBits use sourceData's buffer as
                // the source. UnlockBits then copies that native buffer into the bitmap.
                
                

                System.Drawing.Imaging.BitmapData bmpData;
                // sourceData describes the native buffer for GDI+: 8bpp pixels, the native width
                // and height, and ImageData as the first byte.
                System.Drawing.Imaging.BitmapData sourceData = new System.Drawing.Imaging.BitmapData();
                sourceData.PixelFormat = System.Drawing.Imaging.PixelFormat.Format8bppIndexed;
                sourceData.Height = image.height;
                sourceData.Width = image.width;
                // A stride equal to the width marks the source rows as packed. For width 101, row
                // y begins at y * 101 in ImageData, while the bitmap keeps its own padded rows.
                sourceData.Stride = image.width;
                sourceData.Scan0 = image.ImageData;
               
                bmpData = bmp.LockBits(rect, System.Drawing.Imaging.ImageLockMode.WriteOnly | System.Drawing.Imaging.ImageLockMode.UserInputBuffer, System.Drawing.Imaging.PixelFormat.Format8bppIndexed, sourceData);

         
                bmp.UnlockBits(bmpData);
                return bmp;
            }
        }
        
    }

    /// <summary>
    /// The native tag fields are turned into managed strings once, in the constructor, so the
    /// values stay readable after the callback that built this object has returned.
    /// </summary>
    public class CameraStatusArgs : EventArgs
    {
        private string cameraKey;
        private string cameraUserId;
        private bool isOnline;

        public CameraStatusArgs(LogisticsAPIStruct.VslbCameraTags tags)
        {
            this.cameraKey = LogisticsAPIStruct.GetString(tags.key);
            this.cameraUserId = LogisticsAPIStruct.GetString(tags.deviceUserID);
            // Only a native isOnline of exactly 1 counts as online. Any other value gives false.
            this.isOnline = tags.isOnline == 1;
        }

        public string CameraKey
        {
            get
            {
                return cameraKey;
            }
        }

        public string CameraUserID
        {
            get
            {
                return cameraUserId;
            }
        }

        public bool IsOnline
        {
            get
            {
                return isOnline;
            }
        }
    }


    /// <summary>
    /// 结构转换
    /// </summary>
    public class CStructConvert
    {
        /// <summary>
        /// Appends one CameraTags per native entry, from 0 up to tagsNum, to
        /// dstArray.cameraTagsList without clearing it first. totalCameraNum is then overwritten.
        /// Reusing one CameraTagsArray for two calls that each report 3 tags leaves 6 list entries,
        /// and totalCameraNum comes from the second call.
        /// </summary>
        public static void CamerasStatusArray(LogisticsAPIStruct.VslbCameraTagsArray srcArray, ref CameraTagsArray dstArray)
        {
            for (int i = 0; i < srcArray.tagsNum; ++i)
            {
                CameraTags tags = new CameraTags();
                tags.deviceUserID = LogisticsAPIStruct.GetString(srcArray.cameraTags[i].deviceUserID);
                     tags.key = LogisticsAPIStruct.GetString(srcArray.cameraTags[i].key);
                     // As in CameraStatusArgs, only the value 1 becomes true.
                     tags.isOnline = srcArray.cameraTags[i].isOnline == 1;
                dstArray.cameraTagsList.Add(tags);
            }
            dstArray.totalCameraNum = srcArray.totalCameraNum;
        }
    }
    /// <summary>
    /// Managed holder filled by CStructConvert.CamerasStatusArray. The list and totalCameraNum come
    /// from separate native fields, so the list count and totalCameraNum are not forced to agree.
    /// </summary>
    public class CameraTagsArray
    {
        public List<CameraTags> cameraTagsList;
        public int totalCameraNum;

        /// <summary>
        /// The list starts empty, so the converter can append to it at once.
        /// </summary>
        public CameraTagsArray()
        {
            cameraTagsList = new List<CameraTags>();
            totalCameraNum = 0;
        }
    }

    /// <summary>
    /// 相机唯一标识结构体
    /// </summary>
    public class CameraTags
    {
        //相机键值，相机工作队列唯一标识
        public string key;

        //相机在线或离线
        public bool isOnline;

        //相机的自定义ID，相机配置文件的camera_user_id字段值；未配置时，字段值为类型名+相机地址，如：“GigE:169.254.4.203”
        public string deviceUserID;

        /// <summary>
        /// A new tag starts offline with empty strings until the converter fills it.
        /// </summary>
        public CameraTags()
        {
            key = string.Empty;
            deviceUserID = string.Empty;
            isOnline = false;
        }
    }

    /// <summary>
    /// 封装逻辑库API
    /// </summary>
    public class LogisticsWrapper
    {

        /// <summary>
        /// 包裹条码处理完成后钩子函数
        /// </summary>
        public event EventHandler<LogisticsCodeEventArgs> CodeHandle;

        /// <summary>
        /// 相机断线事件
        /// </summary>
        public event EventHandler<CameraStatusArgs> CameraDisconnectEventHandler;

        /// <summary>
        /// 结果回调
        /// </summary>
        private LogisticsAPI.VslbRunResultCB runResultCB;

        /// <summary>
        /// 相机断线回调
        /// </summary>
        private LogisticsAPI.VslbCameraDisconnectCB cameraDisconnectCB; //继续为C++指针保留一个引用

        /// <summary>
        /// 实例化逻辑库接口类
        /// </summary>
        private IntPtr m_handle = new IntPtr();


        /// <summary>
        /// 初始化逻辑库
        /// </summary>
        /// <param name="cfgPath">配置文件绝对路径</param>
        /// <returns>小于0异常</returns>
        public int Initialization(string cfgPath)
        {
            // The instance handle comes from the native create call. Every other method passes
            // m_handle and expects Initialization to have run first. A second call first stops and
            // releases the instance of the first.
            if (m_handle != IntPtr.Zero)
            {
                StopApp();
            }
            m_handle = LogisticsAPI.vslbCreateBaseApp();
            if (m_handle == IntPtr.Zero)
            {
                // A zero handle from the create call is reported as -1, and m_handle stays zero.
                return -1;
            }
            // handInMode is always passed as false here. A failed initialization releases the instance.
            int rc = LogisticsAPI.vslbInitBaseApp(m_handle, cfgPath, false);
            if (rc < 0)
            {
                LogisticsAPI.vslbDestroyBaseApp(m_handle);
                m_handle = IntPtr.Zero;
            }
            // The native init code is passed through unchanged, so callers see the library's own
            // negative codes.
            return rc;
        }


        /// <summary>
        /// 启动
        /// </summary>
        /// <returns>小于0异常</returns>
        public int Start()
        {
            // The native side keeps only a function pointer to this delegate. Storing it in a
            // field keeps it reachable by the garbage collector for as long as the library may
            // call it. Without that, the delegate could be collected while the pointer is still in
            // use.
            runResultCB = new LogisticsAPI.VslbRunResultCB(BarcodeInfoCallBack); //继续为C++指针保留一个引用

            // From here on the library delivers each result through BarcodeInfoCallBack, which
            // raises CodeHandle.
            return LogisticsAPI.vslbRun(m_handle, runResultCB);
        }

        /// <summary>
        /// 相机断开监听
        /// </summary>
        /// <returns>返回是否成功</returns>
        public bool AttachCameraDisconnectCB()
        {
            // The delegate is kept in cameraDisconnectCB so it stays alive, and so
            // DetachCameraDisconnectCB can pass the same instance back later.
            cameraDisconnectCB = new LogisticsAPI.VslbCameraDisconnectCB(CameraDisconnectCallBack);
            // Only a native return of exactly -1 maps to false here. Any other value, including
            // other negative codes, maps to true.
            if (LogisticsAPI.vslbAttachCameraDisconnectCB(m_handle, cameraDisconnectCB) == -1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 取消相机断开监听
        /// </summary>
        /// <returns>返回是否成功</returns>
        public bool DetachCameraDisconnectCB()
        {
            // Passes the delegate stored by AttachCameraDisconnectCB. As in attach, only -1 is
            // treated as failure.
            if (LogisticsAPI.vslbDetachCameraDisconnectCB(m_handle, cameraDisconnectCB) == -1)
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// 设置结束信号
        /// </summary>
        /// <param name="barcode">外部输入的条码，指定某个ID的图片，不区分大小写;如果为""表示结束整个进程</param>
        /// <param name="mode">用来结束的图片进程后的处理模式 0:不对已存在的结果做任何处理，直接输出 1:重量以FULL 图的重量为准 2:重量以进程最新图为准</param>
        /// <returns></returns>
        public bool SetStopSignal(string barcode, int mode)
        {
            // Here any negative native code maps to false, and zero or above maps to true.
            if (LogisticsAPI.vslbSetStopSignal(m_handle, barcode, mode) < 0)
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// 停止应用程序
        /// </summary>
        /// <returns>是否成功</returns>
        public bool StopApp()
        {
            // The steps run in order: stop processing, finalize, then destroy. A -1 from stop or
            // finalize returns false at once, before the destroy call, so m_handle keeps its
            // value.
            if (-1 == LogisticsAPI.vslbStop(m_handle))
            {
                return false;
            }
            if (-1 == LogisticsAPI.vslbFiniBaseApp(m_handle))
            {
                return false;
            }
            // The handle is reset once it is destroyed.
            LogisticsAPI.vslbDestroyBaseApp(m_handle);
            m_handle = IntPtr.Zero;

            return true;
        }

        /// <summary>
        /// 获取相机状态
        /// </summary>
        /// <returns>相机工作队列对应的JSON数组</returns>
        public string GetCamerasStatus(ref CameraTagsArray cameraTagsArray)
        {
            // A default struct is passed by ref so the native call can fill the tag entries and
            // counts that are converted below.
            LogisticsAPIStruct.VslbCameraTagsArray nativeTags=new LogisticsAPIStruct.VslbCameraTagsArray();
            // The camera index is always 0. The native call fills nativeTags and returns the JSON text,
            // which the library keeps, so it is copied here and not freed.
            string jsonString= Marshal.PtrToStringAnsi(LogisticsAPI.vslbGetWorkCameraKey(m_handle, 0, ref nativeTags));

            // Appends to the caller's list rather than replacing it, as described in
            // CamerasStatusArray.
            CStructConvert.CamerasStatusArray(nativeTags, ref cameraTagsArray);
            return jsonString;
        }

        /// <summary>
        /// 设置曝光值，当值小于等于0时设置为相机支持的最小值,
        /// 相机上全部设置成功才返回true，否则返回false
        /// </summary>
        /// <param name="indexCam">索引值，控制第几个相机，小于0时作用于所有相机</param>
        /// <param name="exposureTimeN">曝光值</param>
        /// <returns></returns>
        public bool SetExposureTime(int indexCam, int exposureTimeN)
        {
            // A native return of zero or above gives true, so zero also counts as success.
            if (LogisticsAPI.vslbSetExposureTime(m_handle, indexCam, exposureTimeN) >= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取曝光值
        /// 如果没有初始化相机，则返回-2
        /// </summary>
        /// <param name="indexCam">索引值，控制第几个相机，exposureTimeN=0时返回第0个相机的值</param>
        /// <returns>返回相机的曝光值</returns>
        public int GetExposureTime(int indexCam)
        {
            // Passed through unchanged, so negative native codes such as -2 reach the caller as
            // they are.
            return LogisticsAPI.vslbGetExposureTime(m_handle, indexCam);
        }

        /// <summary>
        /// 设置增益值，当值小于等于0时设置为相机支持的最小值,如果相机不支持增益设置则返回小于0
        /// 相机上全部设置成功才返回true，否则返回false
        /// </summary>
        /// <param name="indexCam">索引值，控制第几个相机，小于0时作用于所有相机</param>
        /// <param name="gainN">增益值</param>
        /// <returns></returns>
        public bool SetGain(int indexCam, int gainN)
        {
            // Same mapping as SetExposureTime: any code of zero or above is success.
            if (LogisticsAPI.vslbSetGain(m_handle, indexCam, gainN) >= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取相机的增益值，如果相机不支持增益设置则返回-2
        /// </summary>
        /// <param name="indexCam"> 索引值，控制第几个相机，gainN=0时返回第0个相机的值</param>
        /// <returns>返回相机的增益值</returns>
        public int GetGain(int indexCam)
        {
            // The native value or error code is returned without checking.
            return LogisticsAPI.vslbGetGain(m_handle, indexCam);
        }

        /// <summary>
        /// 设置对比度值，当值小于等于0时设置为相机支持的最小值,如果相机不支持对比度设置则返回小于0
        /// 相机上全部设置成功才返回true，否则返回false
        /// </summary>
        /// <param name="indexCam">索引值，控制第几个相机，小于0时作用于所有相机</param>
        /// <param name="contrastN">对比度值</param>
        /// <returns></returns>
        public bool SetContrast(int indexCam, int contrastN)
        {
            // Zero and positive native codes give true, and negative codes give false.
            if (LogisticsAPI.vslbSetContrast(m_handle, indexCam, contrastN) >= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取的对比度值，如果相机不支持对比度设置则返回-2
        /// </summary>
        /// <param name="indexCam"> 索引值，控制第几个相机，contrastN=0时返回第0个相机的值</param>
        /// <returns>返回相机的对比度值</returns>
        public int GetContrast(int indexCam)
        {
            // A straight pass-through of the native contrast value or error code.
            return  LogisticsAPI.vslbGetContrast(m_handle, indexCam);
        }


        /// <summary>
        /// 设置 帧率值，当值小于等于0时设置为相机支持的最小值
        /// 相机上全部设置成功才返回true，否则返回false
        /// </summary>
        /// <param name="indexCam">索引值，控制第几个相机，小于0时作用于所有相机</param>
        /// <param name="frameRateN">帧率值</param>
        /// <returns></returns>
        public bool SetFrameRate(int indexCam, int frameRateN)
        {
            // Same success rule as the other setters: a code of zero or above gives true.
            if (LogisticsAPI.vslbSetFrameRate(m_handle, indexCam, frameRateN) >= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取的相机帧率值
        /// </summary>
        /// <param name="indexCam">索引值，控制第几个相机，framerateN=0时返回第0个相机的值</param>
        /// <returns>返回相机的帧率值</returns>
        public int GetFrameRate(int indexCam)
        {
            // Returns the native result directly, error codes included.
            return LogisticsAPI.vslbGetFrameRate(m_handle,indexCam);
        }

        /// <summary>
        /// 获取总的相机工作数量
        /// </summary>
        /// <returns></returns>
        public int GetWorkCameraCount()
        {
            // Pass-through of the native count for the current handle.
            return LogisticsAPI.vslbGetWorkCameraCount(m_handle);
        }
        /// <summary>
        /// 结果回调
        /// </summary>
        /// <param name="picKey">图片ID</param>
        /// <param name="resultPtr">原图信息</param>
        private void BarcodeInfoCallBack(string picKey, ref LogisticsAPIStruct.VslbRunResult resultPtr)
        {
            // Subscribers run synchronously, before control returns to the native library. The
            // result struct is copied into the args, but its pointer fields still refer to memory
            // supplied by the library. With no subscriber, no args object is created.
            CodeHandle?.Invoke(this, new LogisticsCodeEventArgs(picKey, resultPtr));

        }

        /// <summary>
        /// 相机断线回调
        /// </summary>
        /// <param name="cameraTag">相机ID</param>
        private void CameraDisconnectCallBack(LogisticsAPIStruct.VslbCameraTags cameraTag)
        {
            // The tag strings are copied into CameraStatusArgs before the handlers run, so
            // handlers get managed values only.
            CameraDisconnectEventHandler?.Invoke(this, new CameraStatusArgs(cameraTag));
        }

        /// <summary>
        /// 设置串口命令
        /// </summary>
        /// <param name="command">命令</param>
        /// <returns></returns>
        public int SetSerialportCommand(int command)
        {
            // Returns the native result code unchanged, with no mapping to bool.
            return LogisticsAPI.vslbSetSerialPortCommand(m_handle, command);
        }

        /// <summary>
        /// 分拣指令发送
        /// </summary>
        /// <param name="filePath">运单名</param>
        /// <param name="barcodeInfo">录入条码</param>
        /// <param name="sendMode">发送方式</param>
        /// <returns></returns>
        public int WndSendMsg(string filePath,string barcodeInfo,int sendMode)
        {
            // Both strings and sendMode go to the native call unchanged, and its code is returned
            // as is.
            return LogisticsAPI.vslbWndSendMsg(m_handle, filePath,barcodeInfo,sendMode);
        }
    }
}
