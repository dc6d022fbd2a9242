/*
 * Holds the gadget's music entry: a sound file name and whether it loops, which only the exact
 * text "true" turns on.
 */
using System;

using System.Xml.Linq;

namespace WpfGadget.Xml
{
    public class Music
    {
        public string Source { get; set; }
        public bool Loop { get; set; }

        // -------------------------------------------------------------------

        public void LoadFromXml(XElement element)
        {
            Source = element.Attribute("source").Value;
            Loop = element.Attribute("loop").Value == "true";
        }
    }
} // WpfGadget.Xml
