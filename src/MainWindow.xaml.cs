/*
 * Runs the installer as a wizard whose current page is the integer iInstallState, which
 * SetInstallState steps forward or back from Next, Back and install messages. Each state sets the
 * heading, message and buttons, then shows one panel through BringToFront. At the Install state
 * the chosen path and shortcut option are copied into pOptions and passed to an Install object.
 * OnMessage then moves the progress bar and, on WM_FINISHED, advances to Finished. The constructor
 * must call SetInstallState once so the field moves from 0 to Welcome.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;

using CertManEX_Install.Properties;

namespace CertManEX_Install {
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window {
        /// <summary>
        /// Values are compared directly with iInstallState. Welcome starts at 1, so the
        /// zero-initialized field reaches Welcome on the first advance. The order matters because
        /// bCancelClick compares against Install.
        /// </summary>
        private enum State_e {
            Welcome = 1,
            Eula = 2,
            Choose = 3,
            Confirm = 4,
            Install = 5,
            Finished = 6,
            Exiting = 7
        }

        Options_t pOptions = new Options_t();
        /// <summary>
        /// Current wizard step as a State_e value. It starts at 0 and changes only by single steps
        /// in SetInstallState.
        /// </summary>
        int iInstallState;

        public MainWindow() {
            InitializeComponent();

            KeyDown += FormKeyDown;
            bBack.Visibility = Visibility.Hidden;
            // Advances 0 to Welcome, so the first page and its buttons are set up before the
            // window shows.
            SetInstallState(true);
            bNext.IsDefault = true;

            Title = "CertManEX Installer " + Assembly.GetExecutingAssembly().GetName().Version.ToString();

            // Above the standard 96 DPI the folder icons are drawn at 40 pixels instead of 32.
            if (Gutil.GetMonitorDPI() > 96) {
                Gutil.SetImageFromIconSize(im_ProgramFolder, Properties.Resources.Icon_ProgramFolder, 40);
                Gutil.SetImageFromIconSize(im_FolderOpen, Properties.Resources.Icon_FolderOpen, 40);
            }
            else {
                Gutil.SetImageFromIconSize(im_ProgramFolder, Properties.Resources.Icon_ProgramFolder, 32);
                Gutil.SetImageFromIconSize(im_FolderOpen, Properties.Resources.Icon_FolderOpen, 32);
            }

            // Default destination under Program Files. The user can change it by typing or through
            // bBrowseClick.
            eb_InstallPath.Text = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\GOFF Concepts\CertManEX";
            // The EULA resource is an RTF string, so it is turned into UTF-8 bytes and loaded into
            // the rich text box through a stream.
            RichText1.Selection.Load(new MemoryStream(Encoding.UTF8.GetBytes(Properties.Resources.eula_rtf)), DataFormats.Rtf);
        }

        /// <summary>
        /// Uses a save dialog as a folder picker: the placeholder file name and the fake extension
        /// are stripped from the chosen path, which leaves the folder.
        /// </summary>
        private void bBrowseClick(object sender, RoutedEventArgs e) {
            SaveFileDialog dlg = new SaveFileDialog();

            dlg.InitialDirectory = eb_InstallPath.Text;
            dlg.Title = "Select a Directory";
            dlg.Filter = "Directory|*.this.directory";
            dlg.FileName = "select";

            if (dlg.ShowDialog() == true) {
                string path = dlg.FileName;

                // Example: accepting the default in C:\Apps gives C:\Apps\select.this.directory,
                // which becomes C:\Apps. Typing Tools instead gives C:\Apps\Tools.this.directory,
                // which the next line turns into C:\Apps\Tools.
                path = path.Replace(@"\select.this.directory", "");
                path = path.Replace(".this.directory", "");

                // A typed name may not exist yet, so the folder is created here, before
                // installation starts.
                if (!Directory.Exists(path)) {
                    Directory.CreateDirectory(path);
                }
                eb_InstallPath.Text = path.Trim();
            }
        }

        private void bNextClick(object sender, RoutedEventArgs e) { SetInstallState(true); }
        private void bBackClick(object sender, RoutedEventArgs e) { SetInstallState(false); }
        private void bCancelClick(object sender, RoutedEventArgs e) {
            // Once past Install, the button reads Finish and closes at once. On any earlier step,
            // including while installing, the user must confirm leaving.
            if (iInstallState > (int)State_e.Install) {
                this.Close();
            }
            else {
                MessageBoxResult result = System.Windows.MessageBox.Show(
                    "Do you want to exit Setup?\r\n\r\nSetup is not yet complete. If you exit now, the program will not be installed. You may run Setup at another time to complete the installation.\r\n\r\nExit Setup?", "Information",
                    MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.No);
                if (result == MessageBoxResult.Yes) {
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Next follows the checked state of the radio button that raised the click. The Eula step
        /// keeps Next disabled until then.
        /// </summary>
        private void rb_AgreeClick(object sender, RoutedEventArgs e) { bNext.IsEnabled = (sender as RadioButton).IsChecked.Value; }
        private void mExitClick(object sender, RoutedEventArgs e) { this.Close(); }
        /// <summary>
        /// Escape and Ctrl+W close the window without the confirmation the Cancel button asks for.
        /// F11 switches between maximized and normal.
        /// </summary>
        private void FormKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if (e.Key == Key.Escape) { this.Close(); }
            else if (e.Key == Key.W && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) { this.Close(); }
            else if (e.Key == Key.F11) {
                if (WindowState == WindowState.Normal) { WindowState = WindowState.Maximized; }
                else { WindowState = WindowState.Normal; }
            }
        }

        /// <summary>
        /// Rebuilds the Confirm page summary from the current path and check boxes. The document is
        /// cleared first, so going Back and then Next again does not duplicate text.
        /// </summary>
        private void SetupReadyPanel() {
            RichText2.Document.Blocks.Clear();
            RichText2.AppendText("Destination location:" + Const.CR);
            RichText2.AppendText(Const.SPACE4 + eb_InstallPath.Text);
            RichText2.AppendText(Const.CR2);
            RichText2.AppendText("Selected options:" + Const.CR);

            if (cb_InstallApp.IsChecked == true) { RichText2.AppendText(Const.SPACE4 + "Install Program and related files" + Const.CR); }
            if (cb_NOShortcuts.IsChecked == true) { RichText2.AppendText(Const.SPACE4 + "Do not create shortcuts" + Const.CR); }
            else { RichText2.AppendText(Const.SPACE4 + "Create shortcuts" + Const.CR); }
        }

        /// <summary>
        /// Moves one step forward or back and sets up the page for the new value. A step that fails
        /// its check undoes the move itself, so iInstallState still matches the panel shown.
        /// </summary>
        private void SetInstallState(bool bAdvance) {
            if (bAdvance) { iInstallState += 1; }
            else { iInstallState -= 1; }

            switch (iInstallState) {
                case (int)State_e.Welcome:
                    lb_BoldHeading.Content = "Welcome";
                    lb_Message.Content = "Welcome to the CertManEX installer.";

                    // Resetting to Disagree means that returning to the welcome or license page
                    // requires agreeing again.
                    rb_Disagree.IsChecked = true;
                    bBack.Visibility = Visibility.Hidden;
                    bCancel.Visibility = Visibility.Visible;
                    bNext.Content = "Next";
                    bNext.IsEnabled = true;

                    BringToFront(Panel_1_Welcome);
                    break;

                case (int)State_e.Eula:
                    lb_BoldHeading.Content = "License Agreement";
                    lb_Message.Content = "Please read the following license agreement.";

                    rb_Disagree.IsChecked = true;
                    bBack.Visibility = Visibility.Visible;
                    bCancel.Visibility = Visibility.Visible;
                    bNext.Content = "Next";
                    // Next stays disabled here until rb_AgreeClick enables it.
                    bNext.IsEnabled = false;

                    BringToFront(Panel_2_Agree);
                    break;

                case (int)State_e.Choose:
                    // If the runtime check fails, the state drops back to Eula and no panel change
                    // is made, so the license page stays visible.
                    if (Gutil.VerifyRuntime() == false) {
                        iInstallState -= 1;
                        break;
                    }
                    lb_BoldHeading.Content = "Choose Components";
                    lb_Message.Content = "Please select the components to install. You may also change the default installation path.";

                    bBack.Visibility = Visibility.Visible;
                    bCancel.Visibility = Visibility.Visible;
                    bNext.Content = "Next";
                    bNext.IsEnabled = true;

                    BringToFront(Panel_3_Choose);
                    break;

                case (int)State_e.Confirm:
                    // The summary is rebuilt on every entry, so it reflects edits made after going
                    // Back.
                    SetupReadyPanel();

                    lb_BoldHeading.Content = "Ready to install";
                    lb_Message.Content = "Setup is now ready to install the following components onto your computer.";

                    bBack.Visibility = Visibility.Visible;
                    bCancel.Visibility = Visibility.Visible;
                    bNext.Content = "Install";
                    bNext.IsEnabled = true;

                    BringToFront(Panel_4_Confirm);
                    break;

                case (int)State_e.Install:
                    pOptions.bCreateShortCuts = cb_NOShortcuts.IsChecked.Value;
                    pOptions.sInstallDirectory = eb_InstallPath.Text;

                    lb_BoldHeading.Content = "Installing";
                    lb_Message.Content = "Please wait while Setup installs components onto your computer.";
                    bBack.Visibility = Visibility.Hidden;
                    bCancel.Visibility = Visibility.Visible;
                    bNext.Visibility = Visibility.Hidden;

                    BringToFront(Panel_5_Installing);

                    // OnMessage advances the wizard to Finished when it receives WM_FINISHED.
                    Install pInstall = new Install(this, pOptions);
                    pInstall.RunSetup();
                    break;

                case (int)State_e.Finished:
                    lb_BoldHeading.Content = "Finished";
                    lb_Message.Content = "Setup has finished installing components onto your computer.";

                    bBack.Visibility = Visibility.Hidden;
                    bCancel.Visibility = Visibility.Visible;
                    bCancel.Content = "Finish";
                    bNext.Visibility = Visibility.Hidden;
                    // With Next hidden, Enter now triggers Finish, and bCancelClick closes on that
                    // without a prompt.
                    bCancel.IsDefault = true;

                    BringToFront(Panel_6_Finished);
                    break;

                // Reached by one more advance after Finished, and it just closes the window.
                case (int)State_e.Exiting:
                    this.Close();
                    break;

                // Values outside the enum, such as 0 from stepping back past Welcome, leave the
                // page unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// Hides all six panels and then shows the requested one, so exactly one page is visible
        /// after each call.
        /// </summary>
        private void BringToFront(Panel pPanel) {
            Panel_1_Welcome.Visibility = Visibility.Hidden;
            Panel_2_Agree.Visibility = Visibility.Hidden;
            Panel_3_Choose.Visibility = Visibility.Hidden;
            Panel_4_Confirm.Visibility = Visibility.Hidden;
            Panel_5_Installing.Visibility = Visibility.Hidden;
            Panel_6_Finished.Visibility = Visibility.Hidden;
            pPanel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Both message codes show the status text and add one to the progress bar. WM_FINISHED
        /// also advances to Finished. Other codes change nothing on screen.
        /// </summary>
        public void OnMessage(Data_t pData) {
            switch (pData.iMSG) {
                case Const.WM_PROGRESSBAR: {
                        lb_Status.Content = pData.sMessage;
                        ProgressBar1.Value += 1;
                        break;
                    }
                case Const.WM_FINISHED: {
                        lb_Status.Content = pData.sMessage;
                        ProgressBar1.Value += 1;
                        SetInstallState(true);
                        break;
                    }
            }
            // pData is disposed after every message, including unrecognized codes, so callers must
            // not use it after passing it in.
            pData.Dispose();
        }
    }
}
