/*
 * Looks up localized strings by key from one embedded resource, using the culture selected through
 * Culture. Setting Culture raises one change event per resource key, so that bound text can
 * refresh.
 */
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace TorviTro.Language.Extension
{
    /// <summary>
    /// 多语言工具：读取嵌入的 Lang 资源（中文为默认，en/ru 为附属程序集）
    /// </summary>
    public class LangUtil
    {
        private static readonly ResourceManager Resource =
            new ResourceManager("TorviTro.Language.Properties.Langs.Lang", typeof(LangUtil).Assembly);

        private static CultureInfo _culture;

        private static event PropertyChangedEventHandler LangChanged;

        /// <summary>
        /// 当前语言，null 时跟随 CurrentUICulture；切换后按每个键通知订阅者
        /// </summary>
        public static CultureInfo Culture
        {
            get => _culture;
            set
            {
                _culture = value;
                // Keys are taken from the invariant resource set. Every default key therefore
                // fires one PropertyChanged, even when its text is the same in the new culture.
                foreach (DictionaryEntry entry in Resource.GetResourceSet(CultureInfo.InvariantCulture, true, false))
                {
                    LangChanged?.Invoke(null, new PropertyChangedEventArgs((string) entry.Key));
                }
            }
        }

        /// <summary>
        /// 取 key 的文本，没有时返回 null
        /// </summary>
        public static string GetLang(string key)
        {
            return Resource.GetString(key, _culture);
        }

        /// <summary>
        /// 订阅语言切换，PropertyName 为变化的键
        /// </summary>
        public static void LangChangeEvent(PropertyChangedEventHandler handler)
        {
            LangChanged += handler;
        }
    }
}
