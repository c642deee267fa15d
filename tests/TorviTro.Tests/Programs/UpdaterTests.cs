/*
 * Runs TorviTro.Updater on a client folder and checks its work. It is given a process id, the
 * client folder and a semicolon-separated file list, and it moves the listed files out of the
 * TorviTroUpdate folder into the client folder, including into a new subfolder. It also reports
 * the files it cannot find and starts TorviTro.exe.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System;
using System.IO;
using Xunit;

namespace TorviTro.Tests.Programs
{
    public class UpdaterTests
    {
        [Fact]
        public void MovesTheUpdateFilesReportsMissingOnesAndStartsTheClient()
        {
            string temp = ProgramRunner.NewDir();
            string client = ProgramRunner.NewDir();
            string update = Path.Combine(temp, "TorviTroUpdate");
            Directory.CreateDirectory(update);
            File.WriteAllText(Path.Combine(update, "a.dll"), "new a");
            File.WriteAllText(Path.Combine(update, "b.dll"), "new b");
            // a file in a folder that the client does not have yet
            Directory.CreateDirectory(Path.Combine(update, "lang"));
            File.WriteAllText(Path.Combine(update, "lang", "c.dll"), "new c");
            File.WriteAllText(Path.Combine(client, "a.dll"), "old a");
            string exe = Path.Combine(client, "TorviTro.exe");
            // TorviTro.exe is an executable shell script that writes started.txt beside itself;
            // this, like SetUnixFileMode and sleep, ties the test to a Unix-like system.
            File.WriteAllText(exe, "#!/bin/sh\necho started > \"$(dirname \"$0\")/started.txt\"\n");
            File.SetUnixFileMode(exe, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            using Process running = Process.Start("sleep", "1");

            // On Unix the temp path follows TMPDIR, so the updater finds TorviTroUpdate under
            // temp; the first argument is the id of the running sleep process.
            string output = ProgramRunner.Run("TorviTro.Updater", client, new Dictionary<string, string> { ["TMPDIR"] = temp },
                running.Id.ToString(), client, "a.dll;missing.dll;lang/c.dll;b.dll");

            Assert.True(running.HasExited);
            Assert.Equal("new a", File.ReadAllText(Path.Combine(client, "a.dll")));
            Assert.Equal("new b", File.ReadAllText(Path.Combine(client, "b.dll")));
            Assert.Equal("new c", File.ReadAllText(Path.Combine(client, "lang", "c.dll")));
            // The update copy of a.dll is gone, so files are moved rather than copied, and the old
            // client copy was overwritten.
            Assert.False(File.Exists(Path.Combine(update, "a.dll")));
            Assert.Contains(Path.Combine(update, "missing.dll"), output);
            // started.txt is polled for up to five seconds, 50 checks 100 ms apart, because it may
            // appear only after the updater has exited.
            for (int i = 0; i < 50 && !File.Exists(Path.Combine(client, "started.txt")); i++) System.Threading.Thread.Sleep(100);
            Assert.True(File.Exists(Path.Combine(client, "started.txt")));
        }
    }
}
