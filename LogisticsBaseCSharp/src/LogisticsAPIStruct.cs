/*
 * Mirrors the native result, barcode, corner-point, volume, image and camera-tag structures with
 * sequential layout so they can be marshalled across P/Invoke, with the fixed-size inline arrays
 * sized by SizeConst. IntPtr fields stay raw native pointers, and reading what they point to is
 * left to the caller. GetString turns a fixed, zero-padded byte buffer into text.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace LogisticsBaseCSharp
{
    /// <summary>
    /// 逻辑库结构体，与原生库头文件（stubs/LogisticsBasemd/LogisticsBasemd.h）顺序布局一致
    /// </summary>
    public static class LogisticsAPIStruct
    {
        /// <summary>
        /// 输出结果
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct VslbRunResult
        {
            /// <summary>
            /// Field order and widths must match the native layout exactly. Reordering fields or
            /// changing an int to a long shifts the offset of every field after it.
            /// </summary>
            public int outputResult;
            public IntPtr codes;
            public IntPtr resultAreas;
            public int steadyWeight;
            public IntPtr volumeInfo;
            public IntPtr image;
            /// <summary>
            /// A C# long is always 8 bytes, so the matching native field must be 8 bytes too, or
            /// the fields after it misalign.
            /// </summary>
            public long codeTimeStamp;
            public IntPtr waybillImage;
        }

        /// <summary>
        /// 条码集，每个条码占256字节
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct VslbStringArray
        {
            public int strNum;
            /// <summary>
            /// One flat 4096-byte buffer (16 × 256), with barcode i at offset i × 256; for example,
            /// the third starts at byte 512. Pass a 256-byte slice to GetString to read one
            /// barcode.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16 * 256)]
            public byte[] szStr;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct VslbPoint
        {
            public float x;
            public float y;
        }

        /// <summary>
        /// 条码四角坐标
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct VslbRectArea
        {
            /// <summary>
            /// Always four points inline, 32 bytes in total (4 × two floats).
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public VslbPoint[] szPoint;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct VslbRectAreaArray
        {
            public int areaNum;
            /// <summary>
            /// Sixteen areas inline after the int: 16 × 32 = 512 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public VslbRectArea[] szArea;
        }

        /// <summary>
        /// 体积包围盒
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct VslbVolumeInfo
        {
            public float length;
            public float width;
            public float height;
        }

        /// <summary>
        /// 8位灰度图
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct VslbImage
        {
            public int width;
            public int height;
            public int dataSize;
            public IntPtr ImageData;
        }

        /// <summary>
        /// 相机唯一标识
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct VslbCameraTags
        {
            /// <summary>
            /// A 64-byte zero-padded buffer; read it with GetString.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] key;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] deviceUserID;
            public int isOnline;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct VslbCameraTagsArray
        {
            public int tagsNum;
            public int totalCameraNum;
            /// <summary>
            /// Eight entries inline, each 64 + 64 + 4 = 132 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public VslbCameraTags[] cameraTags;
        }

        /// <summary>
        /// 以0结尾的字节转字符串
        /// </summary>
        public static string GetString(byte[] bytes)
        {
            // The text ends at the first zero byte, or spans the whole buffer if there is none.
            // For example, {0x41, 0x42, 0, …} gives "AB". A null array throws.
            int len = Array.IndexOf(bytes, (byte)0);
            return Encoding.UTF8.GetString(bytes, 0, len < 0 ? bytes.Length : len);
        }
    }
}
