/*
 * Loads the translation XML for one culture from a lang folder beside the executable into an
 * id-to-text dictionary, and answers lookups with a fallback the caller supplies. The constructor
 * stores the culture and loads the file at once, so a Localizer is ready after construction; to
 * change language, create a new instance. Any load error leaves Translations null, and text then
 * returns the caller's default for every id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using System.IO;

using System.Xml.Linq;

namespace WpfGadget.Classes
{
    /// <summary>
    /// Object to automate reading from the translation (language) files.
    /// </summary>
    public class Localizer
    {
        // -------------------------------------------------------------------
        // -------------------------------------------------------------------

        #region Public members

        public CultureInfo CurrentCulture = CultureInfo.CurrentCulture;

        /// <summary>
        /// Maps text ids to translated text. It is null when no language file could be loaded.
        /// </summary>
        public Dictionary<string, string> Translations = null;

        #endregion Public members

        // -------------------------------------------------------------------
        // -------------------------------------------------------------------

        public Localizer(CultureInfo culture)
        {
            CurrentCulture = culture;

            initTexts();
        }

        // -------------------------------------------------------------------

        public string text(string id, string def)
        {
            // A null dictionary (load failed) and an unknown id both fall through to the default.
            if (Translations != null)
                if (Translations.ContainsKey(id))
                    return Translations[id];

            return def;
        }

        // -------------------------------------------------------------------

        /// <summary>
        /// Loads the language file and reads the texts from there.
        /// </summary>
        protected void initTexts()
        {
            string path = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);

            // For culture name de-DE this resolves to <exe folder>\lang\de-DE.xml.
            string lang_xml = System.IO.Path.Combine(path, "lang", CurrentCulture.Name + ".xml");

            try
            {
                // Takes every child element of the root, whatever its name.
                var texts = from c in XElement.Load(lang_xml).Elements() select c;

                Translations = new Dictionary<string, string>();
                foreach (var text in texts)
                {
                    // A repeated id keeps its last value. A missing value attribute casts to null,
                    // so text then returns null instead of the default. A missing id gives a null
                    // key, the dictionary throws, and the catch discards every translation.
                    Translations[(string)text.Attribute("id")] = (string)text.Attribute("value");
                }
            }
            catch
            {
                // Language file not found --> No support for that language right now!
                Translations = null;
            }
        }
    }
}
