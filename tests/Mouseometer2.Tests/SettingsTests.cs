/*
 * Checks the Settings round trip through the real application-data folder. Each test gets a
 * product name with a new Guid, so it starts with no settings file. Dispose, which xUnit calls
 * after each test, deletes that product's folder.
 */
using System;
using System.Globalization;
using System.IO;

using WpfGadget.Classes;
using WpfGadget.Xml;
using Xunit;

namespace Mouseometer2.Tests
{
    public class SettingsTests : IDisposable
    {
        private readonly Product product = new Product() { Name = "Mouseometer2.Tests." + Guid.NewGuid() };

        private string folder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), product.Name);

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        private static void AssertDefaults(Settings settings)
        {
            // Compared by name, since the default is whatever culture the test runner has.
            Assert.Equal(CultureInfo.CurrentCulture.Name, settings.Culture.Name);
            Assert.Equal((0, 0), (settings.Left, settings.Top));
            Assert.False(settings.AlwaysOnTop);
            Assert.False(settings.NoSound);
            Assert.True(settings.FirstStart);
        }

        [Fact]
        public void NewProductStartsWithDefaultsAndSavedValuesComeBack()
        {
            var settings = new Settings(product);
            AssertDefaults(settings);

            // Every value differs from its default, and a negative Left checks that signed
            // positions survive the trip.
            settings.Culture = CultureInfo.GetCultureInfo("de-DE");
            settings.Left = -120;
            settings.Top = 300;
            settings.AlwaysOnTop = true;
            settings.NoSound = true;
            settings.FirstStart = false;
            settings.Save();

            var loaded = new Settings(product);
            Assert.Equal("de-DE", loaded.Culture.Name);
            Assert.Equal((-120, 300), (loaded.Left, loaded.Top));
            Assert.True(loaded.AlwaysOnTop);
            Assert.True(loaded.NoSound);
            Assert.False(loaded.FirstStart);
        }

        [Fact]
        public void UnreadableFileKeepsTheDefaults()
        {
            new Settings(product).Save();
            // Overwriting the saved file with text that is not XML makes the constructor's load
            // throw, so the defaults must hold.
            foreach (string file in Directory.GetFiles(folder))
                File.WriteAllText(file, "not xml");

            AssertDefaults(new Settings(product));
        }
    }
}
