/*
 * Starts a solution program's dll from the test output folder through dotnet, in a chosen working
 * folder with extra environment variables, and returns what it printed.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace TorviTro.Tests.Programs
{
    /// <summary>Runs a program of the solution from the test output folder as its users run it.</summary>
    internal static class ProgramRunner
    {
        public static string Run(string assembly, string workDir, IDictionary<string, string> env, params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet") { WorkingDirectory = workDir, RedirectStandardOutput = true };
            info.ArgumentList.Add(Path.Combine(System.AppContext.BaseDirectory, assembly + ".dll"));
            foreach (string arg in args) info.ArgumentList.Add(arg);
            if (env != null) foreach (var pair in env) info.Environment[pair.Key] = pair.Value;
            using Process process = Process.Start(info);
            // Standard output is read to its end before waiting, so a program that fills the pipe
            // is not left blocked while the test waits for it to exit.
            string output = process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(60000));
            Assert.Equal(0, process.ExitCode);
            return output;
        }

        /// <summary>
        /// Each call makes a new random folder under the system temp folder; nothing here deletes
        /// it.
        /// </summary>
        public static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "TorviTroTests", Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
