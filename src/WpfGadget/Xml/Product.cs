/*
 * Reads the gadget description file into a name, an optional music entry and a list of pages, and
 * each page loads its own buttons. The stored file name later anchors every relative image or
 * sound path through GetAbsoluteFilename.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;

using System.Xml.Linq;

namespace WpfGadget.Xml
{
    public class Product
    {
        public string Name { get; set; }
        public string Filename { get; set; }

        public Music Music { get; set; }

        public IList<Page> Pages { get; set; }

        // -------------------------------------------------------------------

        /// <summary>
        /// Loads the gadget's description (Gadget.xml).
        /// </summary>
        public void LoadFromFile(string filename)
        {
            Filename = filename;
            var element = XElement.Load(filename);

            Name = element.Attribute("name").Value;

            // Reset first so that reloading from a file without music does not keep the earlier
            // entry.
            Music = null;
            var music = element.Element("music");
            if (music != null)
            {
                Music = new Music();
                Music.LoadFromXml(music);
            }

            Pages = new List<Page>();
            var subelements = from c in element.Elements("pages") select c;
            foreach (var subelement in subelements.Elements("page"))
            {
                var page = new Page(this);
                page.LoadFromXml(subelement);
                Pages.Add(page);
            }
        }

        /// <summary>
        /// Turns a file name of Gadget.xml, relative to its folder, into a full path.
        /// </summary>
        public string GetAbsoluteFilename(string filename)
        {
            // With Filename C:\g\Gadget.xml, "img\a.png" becomes C:\g\img\a.png; an argument that
            // is already rooted replaces the folder in Path.Combine.
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Filename), filename));
        }
    }
} // WpfGadget.Xml
