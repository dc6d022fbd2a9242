/*
 * Builds one gadget page on a WPF canvas. The page's background image becomes the canvas brush,
 * and each page button becomes an image button placed at its coordinates. Clicking a button
 * rebuilds the same canvas from the page it targets, so switching pages is this method calling
 * itself through the click handler. Image paths are resolved against the folder of the product's
 * description file.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using WpfGadget.Xml;
using Page = WpfGadget.Xml.Page;

namespace WpfGadget.Extensions
{
    public static class WindowExtensions
    {
        // -------------------------------------------------------------------

        /// <summary>
        /// Puts a page of the gadget onto the canvas: its background and its buttons.
        /// </summary>
        public static void InitializeComponentsFromPage(this Window window, Page page, Canvas canvas)
        {
            // Clearing first drops the previous page's buttons when a click switches pages.
            canvas.Children.Clear();
            canvas.Width = page.Width;
            canvas.Height = page.Height;
            canvas.Background = new ImageBrush(loadImage(page.Product, page.Background));
            page.Canvas = canvas;

            foreach (var button in page.Buttons)
            {
                var control = new System.Windows.Controls.Button()
                {
                    Width = button.Width,
                    Height = button.Height,
                    Padding = new Thickness(0),
                    Content = new Image() { Source = loadImage(page.Product, button.Image), Stretch = Stretch.Fill }
                };
                Canvas.SetLeft(control, button.Left);
                Canvas.SetTop(control, button.Top);

                // The button takes the click itself, so the window does not start a drag.
                string target = button.Target;
                // The lookup runs at click time; First throws InvalidOperationException if no page
                // has the target's name.
                control.Click += (sender, e) =>
                    window.InitializeComponentsFromPage(page.Product.Pages.First(p => p.Name == target), canvas);

                canvas.Children.Add(control);
            }
        }

        // -------------------------------------------------------------------

        private static BitmapImage loadImage(Product product, string filename)
        {
            return new BitmapImage(new Uri(product.GetAbsoluteFilename(filename)));
        }
    }
}
