/*
 * Waits for the main process to exit, moves each listed file from a TorviTroUpdate folder under
 * the temp path into the client directory, overwriting old copies, and then starts TorviTro.exe
 * there.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace TorviTro.Updater
{
    class Program
    {
        /// <param name="args">程序启动参数 0主程序进程ID 1主程序目录(如果更新文件数量较多，请传入绝对目录) 2更新文件列表</param>
        static void Main(string[] args)
        {
            // With fewer than three arguments nothing is moved and TorviTro.exe is not restarted.
            if (args.Length < 3) return;

            int procID = int.Parse(args[0]);
            string clientDir = args[1];
            // Entries are relative paths split on semicolons, so "a.dll;lib/b.dll" yields two
            // files.
            string[] files = args[2].Split(';');

            //等待退出主程序
            try
            {
                Console.WriteLine($"等待主程序退出\n");
                // If the process has already exited, GetProcessById throws and the empty catch
                // lets the update go on.
                Process.GetProcessById(procID).WaitForExit();
            }
            catch (Exception e)
            {

            }

            //覆盖主程序目录
            foreach (string file in files)
            {
                string tempFile = Path.Combine(Path.GetTempPath(), "TorviTroUpdate", file);
                string clientFile = Path.Combine(clientDir, file);
                if (!File.Exists(tempFile))
                {
                    Console.WriteLine($"{tempFile}文件不存在\n");
                    continue;
                }

                //新文件替换旧文件，失败时保留旧文件并继续
                try
                {
                    // Creates any subfolder new in this update, which File.Move needs to exist.
                    Directory.CreateDirectory(Path.GetDirectoryName(clientFile));
                    File.Move(tempFile, clientFile, true);
                    Console.WriteLine($"{clientFile}更新完成\n");
                }
                catch (Exception e)
                {
                    Console.WriteLine($"{clientFile}更新失败: {e.Message}\n");
                }
            }

            //启动主程序
            Process.Start(Path.Combine(clientDir, "TorviTro.exe"));
        }
    }
}
