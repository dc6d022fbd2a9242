/*
 * Holds one button of a page as read from the gadget description: its position and size on the
 * canvas, its image file, the name of the page it opens, and a link back to its owning page.
 */
using System;

using System.Xml.Linq;

namespace WpfGadget.Xml
{
    public class Button
    {
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        public string Image { get; set; }

        /// <summary>
        /// Name of the page that a click on the button shows.
        /// </summary>
        public string Target { get; set; }

        public Page Page { get; set; }

        // -------------------------------------------------------------------

        public Button(Page page)
        {
            Page = page;
        }

        public void LoadFromXml(XElement element)
        {
            // Each number is parsed as a 16-bit value, so one outside -32768 to 32767 throws
            // OverflowException; a missing attribute throws NullReferenceException.
            Left = Convert.ToInt16(element.Attribute("left").Value);
            Top = Convert.ToInt16(element.Attribute("top").Value);
            Width = Convert.ToInt16(element.Attribute("width").Value);
            Height = Convert.ToInt16(element.Attribute("height").Value);
            Image = element.Attribute("image").Value;
            Target = element.Attribute("target").Value;
        }
    }
} // WpfGadget.Xml
