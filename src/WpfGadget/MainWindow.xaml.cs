/*
 * Hosts a small borderless gadget window whose content comes from Gadget.xml beside the
 * executable. The constructor loads Product, Settings and Localizer in that order, because each is
 * built from the one before. It then sets up the tray icon, position, shadow and optional music.
 * Once the window is rendered, the first page of the product is built into PageCanvas and the tray
 * icon is shown. Minimizing hides the window to the tray, a tray click restores it, and the window
 * is kept off the taskbar. The settings dialog edits Settings, and moving or closing the window
 * writes the position back.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Media;

using WpfGadget.Classes;
using WpfGadget.Extensions;
using WpfGadget.Xml;

namespace WpfGadget
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        // -------------------------------------------------------------------
        // -------------------------------------------------------------------

        // Local variables.
        protected Settings Settings = null;
        /// <summary>
        /// Replaced with a new instance whenever the settings dialog changes the culture.
        /// </summary>
        protected Localizer Localizer = null;

        /// <summary>
        /// Disposed and set to null in Window_Closing, so every later use checks for null.
        /// </summary>
        protected System.Windows.Forms.NotifyIcon notifyIcon = null;
        protected WpfGadget.Xml.Product Product = null;

        /// <summary>
        /// Non-null exactly while music is playing; updateMusic uses this to decide whether to
        /// start or stop.
        /// </summary>
        protected SoundPlayer SoundPlayer = null;

        // -------------------------------------------------------------------
        // -------------------------------------------------------------------

        #region API
        // See http://msdn.microsoft.com/en-us/library/ms633591(v=vs.85).aspx
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr window, int index, int value);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr window, int index);
#pragma warning restore 1591

        /// <summary>
        /// Extended-style index and flag values passed to the user32 calls in Window_Loaded.
        /// </summary>
        const int GWL_EXSTYLE = -20;
        const int WS_EX_TOOLWINDOW = 0x00000080;
        const int WS_EX_APPWINDOW  = 0x00040000;
        #endregion API

        // -------------------------------------------------------------------
        // -------------------------------------------------------------------

        public MainWindow()
        {
            // Returning early here leaves Settings null, which Window_Closed checks before saving.
            InitializeComponent();

            // Do not continue if we are shutting down the app.
            if (Application.Current.ShutdownMode == ShutdownMode.OnExplicitShutdown)
                return;

            Product = new WpfGadget.Xml.Product();

            string path = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            string xml_filename = System.IO.Path.Combine(path, "Gadget.xml");
            if (!File.Exists(xml_filename))
            {
                // Without Gadget.xml there is nothing to show, so the app shuts down and the
                // fields stay null.
                MessageBox.Show("File not found:" + xml_filename);
                Application.Current.Shutdown();
                return;
            }

            Product.LoadFromFile(xml_filename);

            Settings = new Classes.Settings(Product);

            Localizer = new Classes.Localizer(Settings.Culture);

            notifyIcon = new System.Windows.Forms.NotifyIcon();
            notifyIcon.Text = System.IO.Path.GetFileNameWithoutExtension(System.Windows.Forms.Application.ExecutablePath);
            notifyIcon.Icon = new System.Drawing.Icon(System.IO.Path.Combine(path, "TrayIcon.ico"));
            notifyIcon.Click += new EventHandler(notifyIcon_Click);
            updateToolTips();


            // A stored coordinate within ±0.5 of zero counts as unset. In that case the window
            // goes to the right edge of the primary screen, 4 pixels in, using the Width the
            // window has at this point. For example, a 1920 screen and width 160 give Left = 1756.
            if (Settings.Left > 0.5 || Settings.Left < -0.5)
                this.Left = Settings.Left;
            else
                this.Left = (System.Windows.SystemParameters.PrimaryScreenWidth - this.Width - 4);

            if (Settings.Top > 0.5 || Settings.Top < -0.5)
                this.Top  = Settings.Top;
            else
                this.Top = 4;
            this.Width = 160;
            this.Height = 90;

            // Re-applied after the settings dialog closes, because that handler clears Topmost
            // while the dialog is open.
            Topmost = Settings.AlwaysOnTop;

            System.Windows.Media.Effects.DropShadowEffect shadowEffect = new System.Windows.Media.Effects.DropShadowEffect();

            shadowEffect.ShadowDepth = 4;  // Straight down 
            shadowEffect.Direction = 330;  // From upper left to lower right 
            shadowEffect.Color = Colors.Black;
            shadowEffect.Opacity = 0.5;
            shadowEffect.BlurRadius = 4;
            PageCanvas.Effect = shadowEffect;

            if (Product.Music != null)
                updateMusic();
        }

        // -------------------------------------------------------------------

        private void updateToolTips()
        {
            // Called again after settings change, so the tooltips pick up a new Localizer's
            // language.
            MinimizeButton.ToolTip = new ToolTip() { Content = Localizer.text("WpfGadget.MainWindow.Minimize", "Minimize to Tray") };
            CloseButton.ToolTip = new ToolTip() { Content = Localizer.text("WpfGadget.MainWindow.Close", "Close Application") };
            SettingsButton.ToolTip = new ToolTip() { Content = Localizer.text("WpfGadget.MainWindow.Settings", "Settings") };
            MoveButton.ToolTip = new ToolTip() { Content = Localizer.text("WpfGadget.MainWindow.Move", "Move") };
        }

        // -------------------------------------------------------------------

        private void updateMusic()
        {
            // Compares as (SoundPlayer == null) != NoSound, so it acts only when the playing state
            // disagrees with the setting. With no player and NoSound false, it starts playback.
            // With a player and NoSound true, it stops and drops the player. The two agreeing
            // cases do nothing.
            if (SoundPlayer == null != Settings.NoSound)
            {
                if (SoundPlayer != null)
                {
                    SoundPlayer.Stop();
                    SoundPlayer = null;
                    return;
                }

                // The music source is resolved through Product.GetAbsoluteFilename before it is
                // handed to the SoundPlayer.
                string filename = Product.GetAbsoluteFilename(Product.Music.Source);
                SoundPlayer = new SoundPlayer(filename);
                // Both calls play asynchronously, so the constructor and the settings handler are
                // not blocked.
                if (Product.Music.Loop)
                    SoundPlayer.PlayLooping();
                else
                    SoundPlayer.Play();
            }
        }

        // -------------------------------------------------------------------

        private void notifyIcon_Click(object sender, EventArgs e)
        {
            // Undoes the Hide done in Window_StateChanged; WindowState must return to Normal or
            // the window would stay minimized.
            Show();
            Activate();
            WindowState = System.Windows.WindowState.Normal;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            ShowTrayIcon(true);
            // Runs after rendering, and passes the first page of Product.Pages and PageCanvas to
            // the InitializeComponentsFromPage extension.
            this.InitializeComponentsFromPage(Product.Pages[0], PageCanvas);

            // FirstStart is cleared and saved before the hint appears, so the balloon shows once
            // per settings store.
            if (Settings.FirstStart)
            {
                // Hint for first start.
                Settings.FirstStart = false;
                Settings.Save();

                notifyIcon.BalloonTipText = Localizer.text("WpfGadget.MainWindow.BalloonTipTextFirstStart", "Click the tray icon to show the gadget.");
                notifyIcon.ShowBalloonTip(2000);
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void SettingsButton_Click(object sender, RoutedEventArgs e)
        {
            var window = new SettingsWindow(Localizer, Product);
            var oldEffect = this.Effect;
            // The gadget is blurred and made non-topmost while the modal dialog runs. Both are
            // restored below whether or not the dialog was accepted.
            this.Effect = new System.Windows.Media.Effects.BlurEffect();
            Topmost = false;
            if (window.Execute(Settings))
            {
                // A new Localizer is created only when the culture name differs, because
                // construction reloads the language file from disk.
                if (Localizer.CurrentCulture.Name != Settings.Culture.Name)
                {
                    // Localizer has changed,
                    // the program should run with the new language.
                    Localizer = new Classes.Localizer(Settings.Culture);
                }

                if (Product.Music != null)
                    updateMusic();

                updateToolTips();
            }
            // Moves keyboard focus to dummyButton after the dialog closes.
            dummyButton.Focus();
            Topmost = Settings.AlwaysOnTop;
            this.Effect = oldEffect;
        }

        #region Moving the window

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so other buttons are ignored.
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        private void Window_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Fades ButtonPanel out over 500 ms, starting from its current opacity so a fade in
        /// progress continues without a jump.
        /// </summary>
        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            var storyBoard = new Storyboard();
            var sb_duration = new TimeSpan(0, 0, 0, 0, 500);

            var animationMove = new DoubleAnimation();
            animationMove.From = ButtonPanel.Opacity;
            animationMove.To = 0;
            animationMove.Duration = new Duration(sb_duration);

            // The target is found by name, which is why Begin is given this window as the scope
            // that holds ButtonPanel.
            Storyboard.SetTargetName(animationMove, ButtonPanel.Name);
            Storyboard.SetTargetProperty(animationMove, new PropertyPath(StackPanel.OpacityProperty));

            storyBoard.Children.Add(animationMove);
            storyBoard.Begin(this);
        }

        #endregion Moving the window

        void saveWindowPosition()
        {
            // Positions beyond ±5000 are not stored. The casts truncate, so Left 123.7 is saved as
            // 123.
            if (Math.Abs(Left) < 5000) Settings.Left = (int)Left;
            if (Math.Abs(Left) < 5000) Settings.Top = (int)Top;
            Settings.Save();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Save settings

            if (Settings != null)
            {
                // Settings is null when the constructor returned early, and then nothing is saved.
                saveWindowPosition();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (notifyIcon != null)
            {
                // Disposing removes the icon from the tray. Clearing the field makes ShowTrayIcon
                // and the minimize balloon skip it.
                notifyIcon.Dispose();
                notifyIcon = null;
            }
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            switch (WindowState)
            {
                case System.Windows.WindowState.Minimized:
                    // Hidden rather than left minimized, so the window is reached only through the
                    // tray icon click.
                    Hide();
                    if (notifyIcon != null)
                    {
                        notifyIcon.BalloonTipText = Localizer.text("WpfGadget.MainWindow.BalloonTipText", "The app has been minimised. Click the tray icon to show.");
                        notifyIcon.ShowBalloonTip(2000);
                    }
                    break;
            }
        }

        private void ShowTrayIcon(bool show)
        {
            if (notifyIcon != null)
            {
                notifyIcon.Visible = show;
            }
        }

        private void CheckTrayIcon()
        {
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CheckTrayIcon();
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            WindowState = System.Windows.WindowState.Minimized;
        }

        private void Window_Activated(object sender, EventArgs e)
        {
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Runs once the window has a native handle. It adds WS_EX_TOOLWINDOW to the existing
        /// extended style, which removes the taskbar button.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Hide the window icon at the system taskbar
            var wndHelper = new System.Windows.Interop.WindowInteropHelper(this);
            int exStyle = GetWindowLong(wndHelper.Handle, GWL_EXSTYLE);
            SetWindowLong(wndHelper.Handle, GWL_EXSTYLE, exStyle | WS_EX_TOOLWINDOW);
        }

        private void Window_Initialized(object sender, EventArgs e)
        {

        }

        private void Window_DragLeave(object sender, DragEventArgs e)
        {

        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            // Runs on every location change, so dragging saves the settings repeatedly.
            saveWindowPosition();
        }

        /// <summary>
        /// Fades ButtonPanel in over 500 ms, mirroring Window_MouseLeave.
        /// </summary>
        private void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            var storyBoard = new Storyboard();
            var sb_duration = new TimeSpan(0, 0, 0, 0, 500);

            var animationMove = new DoubleAnimation();
            animationMove.From = ButtonPanel.Opacity;
            animationMove.To = 1;
            animationMove.Duration = new Duration(sb_duration);

            Storyboard.SetTargetName(animationMove, ButtonPanel.Name);
            Storyboard.SetTargetProperty(animationMove, new PropertyPath(StackPanel.OpacityProperty));

            storyBoard.Children.Add(animationMove);
            storyBoard.Begin(this);
        }

        private void MoveButton_Click(object sender, RoutedEventArgs e)
        {

        }

        private void MoveButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove returns when the button is released. Marking the event handled stops it
            // bubbling to Window_MouseDown, which would call DragMove a second time.
            DragMove();
            e.Handled = true;
        }
    }
}
