// Part of the TorviTroServer stand-in: the print node's SystemInfo answer, read off the machine it runs on
// (/proc and /sys on Linux, kernel32 on Windows; drives through DriveInfo).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace TorviTroServer
{
    public static class MachineInfo
    {
        private static readonly bool Windows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
        // idle and total CPU time at the previous reading
        private static long[] _lastCpu;

        public static JObject Read()
        {
            var up = TimeSpan.FromMilliseconds(Environment.TickCount64);
            var memory = MemoryLoad();
            var processes = Process.GetProcesses();
            var threads = 0;
            foreach (var p in processes)
            {
                try
                {
                    threads += p.Threads.Count;
                }
                catch (Exception)
                {
                    // the process ended or may not be read
                }
                p.Dispose();
            }
            return new JObject
            {
                ["ServiceName"] = "SystemInfo",
                ["Uptime"] = up.Days + " days, " + up.ToString(@"hh\:mm\:ss"),
                ["CpuLoad"] = Percent(CpuLoad()),
                ["MemoryLoad"] = Percent(memory[0]),
                ["SwapLoad"] = Percent(memory[1]),
                ["ProcessCount"] = processes.Length.ToString(),
                ["ThreadCount"] = threads.ToString(),
                ["Drives"] = Drives(),
                ["Disks"] = Disks()
            };
        }

        private static string Percent(double value)
        {
            return value.ToString("0.0", CultureInfo.InvariantCulture) + "%";
        }

        private static string Size(double bytes)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            var i = 0;
            for (; bytes >= 1024 && i < units.Length - 1; i++)
            {
                bytes /= 1024;
            }
            return bytes.ToString("0.#", CultureInfo.InvariantCulture) + " " + units[i];
        }

        /// <summary>
        /// Busy share of CPU time since the previous reading; the first reading samples 200 ms.
        /// </summary>
        private static double CpuLoad()
        {
            var now = CpuTimes();
            if (_lastCpu == null)
            {
                _lastCpu = now;
                Thread.Sleep(200);
                now = CpuTimes();
            }
            var idle = now[0] - _lastCpu[0];
            var total = now[1] - _lastCpu[1];
            _lastCpu = now;
            return total <= 0 ? 0 : 100.0 * (total - idle) / total;
        }

        private static long[] CpuTimes()
        {
            if (Windows)
            {
                GetSystemTimes(out var idle, out var kernel, out var user);
                return new[] { idle, kernel + user };
            }
            // cpu user nice system idle iowait irq softirq steal
            var f = File.ReadLines("/proc/stat").First().Split(' ', StringSplitOptions.RemoveEmptyEntries)
                .Skip(1).Take(8).Select(long.Parse).ToArray();
            return new[] { f[3] + f[4], f.Sum() };
        }

        /// <summary>
        /// Memory and swap load in percent (on Windows the page file's commit load stands for swap).
        /// </summary>
        private static double[] MemoryLoad()
        {
            if (Windows)
            {
                var s = new MemoryStatus { Length = (uint)Marshal.SizeOf<MemoryStatus>() };
                GlobalMemoryStatusEx(ref s);
                return new[] { Ratio(s.TotalPhys - s.AvailPhys, s.TotalPhys), Ratio(s.TotalPageFile - s.AvailPageFile, s.TotalPageFile) };
            }
            var m = new Dictionary<string, double>();
            foreach (var line in File.ReadLines("/proc/meminfo"))
            {
                var f = line.Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                m[f[0]] = double.Parse(f[1], CultureInfo.InvariantCulture);
            }
            return new[] { Ratio(m["MemTotal"] - m["MemAvailable"], m["MemTotal"]), Ratio(m["SwapTotal"] - m["SwapFree"], m["SwapTotal"]) };
        }

        private static double Ratio(double part, double whole)
        {
            return whole <= 0 ? 0 : 100.0 * part / whole;
        }

        private static JArray Drives()
        {
            var drives = new JArray();
            foreach (var d in DriveInfo.GetDrives())
            {
                try
                {
                    if (!d.IsReady || d.TotalSize <= 0 || d.DriveType == DriveType.Ram || d.DriveType == DriveType.Unknown) continue;
                    drives.Add(new JObject
                    {
                        ["Name"] = d.Name,
                        ["Type"] = d.DriveFormat,
                        ["Use"] = Size(d.AvailableFreeSpace),
                        ["Ratio"] = Percent(Ratio(d.TotalSize - d.AvailableFreeSpace, d.TotalSize))
                    });
                }
                catch (Exception)
                {
                    // a mount that can't be read is left out
                }
            }
            return drives;
        }

        /// <summary>
        /// Whole disks with bytes read and written since boot; on Windows the fixed drives, whose
        /// counters are not read here ("?").
        /// </summary>
        private static JArray Disks()
        {
            var disks = new JArray();
            if (Windows)
            {
                foreach (var d in DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Fixed && d.IsReady))
                {
                    disks.Add(new JObject { ["Name"] = d.Name, ["Reads"] = "?", ["Writes"] = "?", ["Size"] = Size(d.TotalSize) });
                }
                return disks;
            }
            // major minor name reads merged sectorsRead ms writes merged sectorsWritten ...
            foreach (var line in File.ReadLines("/proc/diskstats"))
            {
                var f = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var name = f[2];
                if (name.StartsWith("loop") || name.StartsWith("ram") || !Directory.Exists("/sys/block/" + name)) continue;
                var sectors = long.Parse(File.ReadAllText("/sys/block/" + name + "/size").Trim());
                disks.Add(new JObject
                {
                    ["Name"] = name,
                    ["Reads"] = Size(long.Parse(f[5]) * 512.0),
                    ["Writes"] = Size(long.Parse(f[9]) * 512.0),
                    ["Size"] = sectors > 0 ? Size(sectors * 512.0) : "?"
                });
            }
            return disks;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MemoryStatus
        {
            public uint Length;
            public uint MemoryLoad;
            public ulong TotalPhys;
            public ulong AvailPhys;
            public ulong TotalPageFile;
            public ulong AvailPageFile;
            public ulong TotalVirtual;
            public ulong AvailVirtual;
            public ulong AvailExtendedVirtual;
        }

        [DllImport("kernel32.dll")]
        private static extern bool GlobalMemoryStatusEx(ref MemoryStatus status);

        [DllImport("kernel32.dll")]
        private static extern bool GetSystemTimes(out long idle, out long kernel, out long user);
    }
}
