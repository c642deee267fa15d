/*
 * Runs the TorviTro.Language program in a fresh folder of resx files and checks its
 * LangExport.txt. The file has a Key,EN,ZH,RU header and one line per key found in any of
 * Lang.en.resx, Lang.resx and Lang.ru.resx, sorted by key. A cell is empty where its file lacks
 * the key or is missing, and CSV quoting applies.
 */
using System.IO;
using Xunit;

namespace TorviTro.Tests.Programs
{
    public class LangExportTests
    {
        /// <summary>
        /// Builds a minimal resx from name/value pairs and always adds a data element without a
        /// value, which the expected exports never list.
        /// </summary>
        private static string Resx(params string[] pairs)
        {
            string data = "";
            for (int i = 0; i < pairs.Length; i += 2)
                data += $"<data name=\"{pairs[i]}\" xml:space=\"preserve\"><value>{pairs[i + 1]}</value></data>";
            return $"<?xml version=\"1.0\" encoding=\"utf-8\"?><root>{data}<data name=\"NoValue\" /></root>";
        }

        [Fact]
        public void ExportsEveryKeyOfTheThreeLanguagesSorted()
        {
            string dir = ProgramRunner.NewDir();
            File.WriteAllText(Path.Combine(dir, "Lang.resx"), Resx("Login", "登录", "Exit", "退出"));
            File.WriteAllText(Path.Combine(dir, "Lang.en.resx"), Resx("Login", "Login", "Exit", "Exit", "Only", "only"));
            File.WriteAllText(Path.Combine(dir, "Lang.ru.resx"), Resx("Login", "Вход"));

            ProgramRunner.Run("TorviTro.Language", dir, null);

            // Only exists in English alone, so its ZH and RU cells are empty; the neutral
            // Lang.resx fills the ZH column.
            Assert.Equal(new[] { "Key,EN,ZH,RU", "Exit,Exit,退出,", "Login,Login,登录,Вход", "Only,only,," },
                File.ReadAllLines(Path.Combine(dir, "LangExport.txt")));
        }

        [Fact]
        public void ValueWithCommaQuoteOrLineBreakIsQuoted()
        {
            string dir = ProgramRunner.NewDir();
            File.WriteAllText(Path.Combine(dir, "Lang.en.resx"), Resx("Ask", "Save, then \"exit\"?\nYes"));

            ProgramRunner.Run("TorviTro.Language", dir, null);

            // The value is quoted because of its comma, quotes and line break; inner quotes are
            // doubled, and lines end with a bare newline.
            Assert.Equal("Key,EN,ZH,RU\nAsk,\"Save, then \"\"exit\"\"?\nYes\",,\n", File.ReadAllText(Path.Combine(dir, "LangExport.txt")));
        }

        [Fact]
        public void MissingResourceFileLeavesItsColumnEmpty()
        {
            string dir = ProgramRunner.NewDir();
            File.WriteAllText(Path.Combine(dir, "Lang.resx"), Resx("Login", "登录"));
            File.WriteAllText(Path.Combine(dir, "Lang.en.resx"), Resx("Login", "Login"));

            string output = ProgramRunner.Run("TorviTro.Language", dir, null);

            // The missing Russian file is named on standard output while the program still exits
            // with 0.
            Assert.Contains("Lang.ru.resx", output);
            Assert.Equal(new[] { "Key,EN,ZH,RU", "Login,Login,登录," }, File.ReadAllLines(Path.Combine(dir, "LangExport.txt")));
        }
    }
}
