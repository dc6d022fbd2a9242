/*
 * Holds one page of the product layout: its size, name, background and buttons, read from a page
 * XML element by LoadFromXml. Each Button is constructed with this page, and the page keeps its
 * owning Product, so both can reach back up the object graph. MediaElement and Canvas are set here
 * only by other code.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Linq;

namespace WpfGadget.Xml
{
    public class Page
    {
        public bool MainPage { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        public string Name { get; set; }
        public string Background { get; set; }

        public IList<Button> Buttons { get; set; }

        public Product Product { get; set; }

        public System.Windows.Controls.MediaElement MediaElement { get; set; }
        public System.Windows.Controls.Canvas Canvas { get; set; }

        // -------------------------------------------------------------------

        public Page(Product product)
        {
            Product = product;
        }

        public void LoadFromXml(XElement element)
        {
            // Only the exact, case-sensitive string true makes this a main page. A missing
            // attribute throws on .Value, as it does for every attribute read here.
            MainPage = element.Attribute("mainpage").Value == "true";
            // Parsed as a 16-bit value, so anything outside -32768..32767 throws OverflowException
            // even though the property is an int.
            Width = Convert.ToInt16(element.Attribute("width").Value);
            Height = Convert.ToInt16(element.Attribute("height").Value);
            Name = element.Attribute("name").Value;
            Background = element.Attribute("background").Value;

            // Built fresh each time, so loading again replaces the earlier buttons.
            Buttons = new List<Button>();
            var subelements = from c in element.Elements("buttons") select c;
            // Collects the button children of every buttons element in document order. With no
            // buttons element, the list stays empty.
            foreach (var subelement in subelements.Elements("button"))
            {
                var button = new Button(this);
                button.LoadFromXml(subelement);
                Buttons.Add(button);
            }
        }
    }
} // WpfGadget.Xml
