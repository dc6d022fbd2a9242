/*
 * Checks that Product loads the Gadget.xml copied into the test output folder with the expected
 * pages, buttons and music, and that every file it names exists. It also checks that a minimal
 * description without music or buttons, written to a temporary folder, loads with its paths
 * resolved against that folder.
 */
using System;
using System.IO;
using System.Linq;

using WpfGadget.Xml;
using Xunit;

namespace Mouseometer2.Tests
{
    public class ProductTests
    {
        [Fact]
        public void LoadsTheShippedGadgetNextToTheExe()
        {
            var product = new Product();
            product.LoadFromFile(Path.Combine(AppContext.BaseDirectory, "Gadget.xml"));

            Assert.Equal("Mouseometer2", product.Name);
            Assert.Equal("Music.wav", product.Music.Source);
            Assert.True(product.Music.Loop);

            Assert.Equal(new[] { "Page1", "Page2" }, product.Pages.Select(p => p.Name));
            Assert.Equal(new[] { true, false }, product.Pages.Select(p => p.MainPage));
            Assert.All(product.Pages, p => Assert.Equal((160, 90), (p.Width, p.Height)));
            Assert.Equal(new[] { "Page1.png", "Page2.png" }, product.Pages.Select(p => p.Background));

            var first = Assert.Single(product.Pages[0].Buttons);
            Assert.Equal((136, 66, 20, 20, "Page2"), (first.Left, first.Top, first.Width, first.Height, first.Target));
            // Buttons point back to the page object that created them, not to a copy.
            Assert.Same(product.Pages[0], first.Page);
            var second = Assert.Single(product.Pages[1].Buttons);
            Assert.Equal((4, 66, 20, 20, "Page1"), (second.Left, second.Top, second.Width, second.Height, second.Target));

            // Gathers every file the description names: both backgrounds, each button image and
            // the music file.
            var files = product.Pages.Select(p => p.Background)
                .Concat(product.Pages.SelectMany(p => p.Buttons).Select(b => b.Image))
                .Append(product.Music.Source);
            // The file name is passed as the failure message, so a failing run shows which file is
            // missing.
            Assert.All(files, f => Assert.True(File.Exists(product.GetAbsoluteFilename(f)), f));
        }

        [Fact]
        public void GadgetWithoutMusicInAnotherFolder()
        {
            // A fresh Guid folder keeps runs from seeing each other's files.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                string filename = Path.Combine(folder, "Gadget.xml");
                File.WriteAllText(filename,
                    "<product name=\"Silent\"><pages>" +
                    "<page name=\"Only\" mainpage=\"true\" width=\"100\" height=\"50\" background=\"Back.png\" />" +
                    "</pages></product>");

                var product = new Product();
                product.LoadFromFile(filename);

                Assert.Null(product.Music);
                Assert.Empty(Assert.Single(product.Pages).Buttons);
                // Relative to Gadget.xml's folder, not to the working directory.
                Assert.Equal(Path.Combine(folder, "Back.png"), product.GetAbsoluteFilename("Back.png"));
            }
            finally
            {
                // Deleting recursively in finally removes the folder even when an assertion fails.
                Directory.Delete(folder, true);
            }
        }
    }
}
