/*
 * Writes and reads whole text files as single strings. Both methods log failures through Logger.
 * Writing rethrows the error, while reading swallows it.
 */
using System;
using System.IO;
using TorviTroCommon.Common.Log;

namespace TorviTro.Main.Views.Map.Utils
{
    public class FileUtil
    {
        /// <summary>
        /// 写入文件
        /// </summary>
        public static void WriteFile(string info, string fileName)
        {
            try
            {
                using StreamWriter sw = new StreamWriter(fileName, false);
                sw.Write(info);
                sw.Close();
            }
            catch (Exception e)
            {
                Logger.LogError("WriteFile", "Write " + fileName + " error: " + e.Message);
                // The error is logged and rethrown, so callers still see the failure.
                throw;
            }
        }

        /// <summary>
        /// 读取文件，返回字符串
        /// </summary>
        public static string ReadFile(string fileName)
        {
            // On any read error the method returns this empty string, so callers cannot tell a
            // failed read from an empty file.
            string strRet = string.Empty;
            try
            {
                using StreamReader sr = new StreamReader(fileName);
                strRet = sr.ReadToEnd();
                sr.Close();
            }
            catch (Exception e)
            {
                Logger.LogError("ReadFile", "Read " + fileName + " error: " + e.Message);
            }

            return strRet;
        }
    }
}
