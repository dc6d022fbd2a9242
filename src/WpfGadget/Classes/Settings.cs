/*
 * Keeps a product's window position, language, topmost and sound flags and a first-start flag in
 * Settings.xml, inside a folder named after the product under the user's application-data folder.
 * The constructor fills the properties from that file when it can, callers change them, and Save
 * writes them all back. Filename is set only by the constructor, so loading and saving use the
 * same path.
 */
using System;
using System.Globalization;

using System.IO;

using System.Xml.Linq;

using WpfGadget.Xml;

namespace WpfGadget.Classes
{
    /// <summary>
    /// The user's settings of a product, kept in the user's application-data folder.
    /// </summary>
    public class Settings
    {
        // -------------------------------------------------------------------
        // -------------------------------------------------------------------

        #region Public members

        public CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;

        public int Left { get; set; }
        public int Top { get; set; }

        public bool AlwaysOnTop { get; set; }
        public bool NoSound { get; set; }
        public bool FirstStart { get; set; } = true;

        #endregion Public members

        /// <summary>
        /// Set once by the constructor from the product's name; Save writes to it.
        /// </summary>
        protected string Filename = null;

        // -------------------------------------------------------------------
        // -------------------------------------------------------------------

        public Settings(Product product)
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), product.Name);
            Filename = Path.Combine(path, "Settings.xml");

            try
            {
                // A missing file or folder, bad XML, a missing attribute or an unknown culture all
                // land in the catch. Properties assigned before the failing line keep their loaded
                // values: a file lacking top still sets Culture and Left.
                var element = XElement.Load(Filename);

                Culture = CultureInfo.GetCultureInfo(element.Attribute("culture").Value);
                Left = Convert.ToInt32(element.Attribute("left").Value);
                Top = Convert.ToInt32(element.Attribute("top").Value);
                AlwaysOnTop = element.Attribute("alwaysontop").Value == "true";
                NoSound = element.Attribute("nosound").Value == "true";
                FirstStart = element.Attribute("firststart").Value == "true";
            }
            catch
            {
                // No settings saved yet, or unreadable --> the defaults hold.
            }
        }

        // -------------------------------------------------------------------

        public void Save()
        {
            // Creating the folder first lets the first Save succeed for a product that has never
            // saved; an existing folder is left as is.
            Directory.CreateDirectory(Path.GetDirectoryName(Filename));

            new XElement("settings",
                new XAttribute("culture", Culture.Name),
                new XAttribute("left", Left),
                new XAttribute("top", Top),
                new XAttribute("alwaysontop", AlwaysOnTop),
                new XAttribute("nosound", NoSound),
                new XAttribute("firststart", FirstStart)).Save(Filename);
        }
    }
}
