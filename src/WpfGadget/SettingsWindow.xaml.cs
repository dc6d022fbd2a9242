using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;

using WpfGadget.Classes;
using WpfGadget.Xml;

namespace WpfGadget
{
    /// <summary>
    /// Interaktionslogik für SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : Window
    {
        // -------------------------------------------------------------------
        // -------------------------------------------------------------------

        public SettingsWindow(Localizer localizer, Product product)
        {
            InitializeComponent();

            // The second argument is the English text, used when the localizer has no entry for
            // the key.
            Title = product.Name + " - " + localizer.text("WpfGadget.SettingsWindow.Title", "Settings");
            LanguageLabel.Content = localizer.text("WpfGadget.SettingsWindow.Language", "_Language");
            AlwaysOnTopCheckBox.Content = localizer.text("WpfGadget.SettingsWindow.AlwaysOnTop", "Always on _top");
            NoSoundCheckBox.Content = localizer.text("WpfGadget.SettingsWindow.NoSound", "_No sound");
            OkButton.Content = localizer.text("WpfGadget.SettingsWindow.Ok", "OK");
            CancelButton.Content = localizer.text("WpfGadget.SettingsWindow.Cancel", "Cancel");

            // English comes from the code's own texts, the other languages from the files that Localizer reads.
            LanguageComboBox.Items.Add(CultureInfo.GetCultureInfo("en"));
            // Language files sit in a "lang" folder next to the executable. Each file name must be
            // a culture name, e.g. "de.xml" gives "de". GetCultureInfo throws for an unknown name.
            string path = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            string lang_path = System.IO.Path.Combine(path, "lang");
            if (Directory.Exists(lang_path))
                foreach (string lang_xml in Directory.GetFiles(lang_path, "*.xml"))
                    LanguageComboBox.Items.Add(CultureInfo.GetCultureInfo(System.IO.Path.GetFileNameWithoutExtension(lang_xml)));
        }

        // -------------------------------------------------------------------

        /// <summary>
        /// Shows the dialog over the gadget; true when the user confirmed the choices, which are then saved.
        /// </summary>
        public bool Execute(Settings settings)
        {
            var cultures = LanguageComboBox.Items.Cast<CultureInfo>();
            // A culture without its own entry falls back to the first item, which is always the
            // English one added in the constructor.
            var shown = cultures.FirstOrDefault(c => c.Name == settings.Culture.Name) ?? cultures.First();
            LanguageComboBox.SelectedItem = shown;
            AlwaysOnTopCheckBox.IsChecked = settings.AlwaysOnTop;
            NoSoundCheckBox.IsChecked = settings.NoSound;

            // With the gadget as owner, the dialog stays over it.
            Owner = Application.Current.MainWindow;
            // Cancel or closing the window leaves the settings unchanged and unsaved.
            if (ShowDialog() != true)
                return false;

            // A culture without a language file is shown as English; it is kept unless the user picks another language.
            if (LanguageComboBox.SelectedItem != shown)
                settings.Culture = (CultureInfo)LanguageComboBox.SelectedItem;
            // IsChecked is nullable; "== true" turns null into false.
            settings.AlwaysOnTop = AlwaysOnTopCheckBox.IsChecked == true;
            settings.NoSound = NoSoundCheckBox.IsChecked == true;
            settings.Save();
            return true;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the dialog and makes ShowDialog return true.
            DialogResult = true;
        }
    }
}
