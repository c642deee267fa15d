/*
 * Checks that LangUtil.Culture chooses which resource text GetLang returns, and that switching it
 * notifies subscribers added through LangChangeEvent; an unknown key yields null.
 */
using System.Collections.Generic;
using System.Globalization;
using TorviTro.Language.Extension;
using Xunit;

namespace TorviTro.Tests.Language
{
    public class LangUtilTests
    {
        [Fact]
        public void ReadsTheChosenLanguageAndTellsSubscribersOfTheSwitch()
        {
            var changed = new List<string>();
            LangUtil.LangChangeEvent((s, e) => changed.Add(e.PropertyName));

            LangUtil.Culture = new CultureInfo("ru");
            Assert.Equal("Вход", LangUtil.GetLang("Login"));
            // The notification carries key names as PropertyName, so a subscriber sees Login among
            // them.
            Assert.Contains("Login", changed);

            LangUtil.Culture = new CultureInfo("en");
            Assert.Equal("User name", LangUtil.GetLang("Username"));
            LangUtil.Culture = CultureInfo.InvariantCulture;
            // Under the invariant culture the neutral resources answer, and their Login text is
            // the Chinese one.
            Assert.Equal("登录", LangUtil.GetLang("Login"));
        }

        [Fact]
        public void UnknownKeyGivesNull()
        {
            Assert.Null(LangUtil.GetLang("NoSuchKey"));
        }
    }
}
