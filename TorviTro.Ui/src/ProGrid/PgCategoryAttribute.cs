/*
 * A property-grid category attribute whose name is translated through LangUtil, falling back to
 * the key when no translation exists, and refreshed in DisplayNameValue whenever a language change
 * event names that key.
 */
using System.ComponentModel;
using TorviTro.Language.Extension;

namespace TorviTro.Ui.ProGrid
{
    /// <summary>
    /// Category per la proprietà
    /// </summary>
    public class PgCategoryAttribute : CategoryAttribute
    {
        protected string DisplayNameValue { get; set; }

        public PgCategoryAttribute(string key):base(key)
        {
            
        }

        protected override string GetLocalizedString(string value)
        {
            DisplayNameValue = LangUtil.GetLang(value) ?? value;
            LangUtil.LangChangeEvent((s, e) =>
            {
                if (e.PropertyName.Equals(value))
                {
                    DisplayNameValue = LangUtil.GetLang(value) ?? value;
                }
            });
            return DisplayNameValue;
        }
    }
}
