/*
 * A display-name attribute that sets the inherited DisplayNameValue to the LangUtil translation of
 * the key, or the key itself if none, and updates it when a language change event reports that
 * key.
 */
using System.ComponentModel;
using System.Windows;
using TorviTro.Language.Extension;

namespace TorviTro.Ui.ProGrid
{
    /// <summary>
    /// DisplayName per la proprietà
    /// </summary>
    public class PgDisplayNameAttribute : DisplayNameAttribute
    {
        public PgDisplayNameAttribute(string key): base()
        {
            DisplayNameValue = LangUtil.GetLang(key) ?? key;
            LangUtil.LangChangeEvent((s, e) =>
            {
                if (e.PropertyName.Equals(key))
                {
                    DisplayNameValue = LangUtil.GetLang(key) ?? key;
                }

            });
        }
    }
}
