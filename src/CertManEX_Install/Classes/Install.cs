/*
 * Installs the product on a background thread and reports progress to the main window. The
 * constructor adds a trailing backslash to the install directory, and RunSetup then starts
 * RunThread through an asynchronous delegate call. RunThread creates folders, writes the embedded
 * resource files, optionally creates Start Menu shortcuts, writes the uninstall registry entries
 * and finally posts a finished message. Every status update is a Data_t posted to
 * MainWindow.OnMessage with Dispatcher.BeginInvoke, so the worker never waits on the UI thread. A
 * failed stage shows an error box and returns early, so the finished message is never sent.
 */
using System;
using System.Windows;
using System.Reflection;
using Microsoft.Win32;
using System.IO;
using System.Threading;

namespace CertManEX_Install
{
    class Install                               //Installs product
    {
        private MainWindow pMainWindow;
        private Options_t pOptions;

        public Install(MainWindow pMainWindow, Options_t pOptions)
        {
            this.pMainWindow = pMainWindow;
            this.pOptions = pOptions;

            // Later code builds paths by plain concatenation, such as sInstallDirectory +
            // "CertManEX.exe", so the directory must end with a backslash; the shared Options_t
            // object is changed in place.
            pOptions.sInstallDirectory = Gutil.AddTrailing(pOptions.sInstallDirectory, "\\");


        }
        ~Install()
        {
                
            
        }
        public void RunSetup()
        {

            StartThread Run = new StartThread(RunThread);
            // BeginInvoke runs RunThread on a thread-pool thread and returns at once; its result
            // is never collected.
            Run.BeginInvoke(null, null);

        }

        /// <summary>
        /// Posts a progress message to the window and then blocks the worker for iDelay
        /// milliseconds, 500 by default, so each step stays visible.
        /// </summary>
        private void UpdateStatus(string sMessage, int iDelay = 500)
        {

            Data_t pData = new Data_t();

            pData.sMessage = sMessage;
            pData.iMSG = Const.WM_PROGRESSBAR;

            pMainWindow.Dispatcher.BeginInvoke(new PostFormQueue(pMainWindow.OnMessage), pData);//

            Thread.Sleep(iDelay);
        }

        /// <summary>
        /// Writes the uninstall entry under HKEY_LOCAL_MACHINE that Windows uses to list the
        /// product and its uninstaller. The results of the writes are not checked, so a failed
        /// write does not stop the install.
        /// </summary>
        private void UninstallRegistry(Options_t pOptions)
        {
            string sUninstallKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\CertManEX";

            Gutil.WriteREG_SZ("HKEY_LOCAL_MACHINE", sUninstallKey, "DisplayIcon", pOptions.sInstallDirectory + "CertManEX.exe");
            Gutil.WriteREG_SZ("HKEY_LOCAL_MACHINE", sUninstallKey, "InstallLocation", pOptions.sInstallDirectory);
            Gutil.WriteREG_SZ("HKEY_LOCAL_MACHINE", sUninstallKey, "DisplayName", "CertManEX");
            Gutil.WriteREG_SZ("HKEY_LOCAL_MACHINE", sUninstallKey, "DisplayVersion", Assembly.GetExecutingAssembly().GetName().Version.ToString());
            Gutil.WriteREG_SZ("HKEY_LOCAL_MACHINE", sUninstallKey, "Publisher", "Sample Vendor Inc");
            Gutil.WriteREG_SZ("HKEY_LOCAL_MACHINE", sUninstallKey, "UninstallString", pOptions.sInstallDirectory + "uninstall.exe");
            Gutil.WriteREG_SZ("HKEY_LOCAL_MACHINE", sUninstallKey, "URLInfoAbout", "http://samplevendor.example");
            Gutil.WriteInteger("HKEY_LOCAL_MACHINE", sUninstallKey, "NoModify", 1);
            Gutil.WriteInteger("HKEY_LOCAL_MACHINE", sUninstallKey, "NoRepair", 1);
        }

      
        /// <summary>
        /// Posts sStatusMessage, then writes pbRCDATABytes as ToDir\FileName. It creates ToDir if
        /// needed and replaces any existing file.
        /// </summary>
        private void ExtractFiles(string FileName, string ToDir, byte[] pbRCDATABytes, string sStatusMessage, bool bShowError)
        {
            
            Data_t pData = new Data_t();

            pData.sMessage = sStatusMessage;
            pData.iMSG = Const.WM_PROGRESSBAR;

            pMainWindow.Dispatcher.BeginInvoke(new PostFormQueue(pMainWindow.OnMessage), pData);//


            try
            {

                Directory.CreateDirectory(ToDir);
                // The trailing backslash is added after the directory is created, so that ToDir
                // can be joined directly with FileName.
                ToDir = Gutil.AddTrailing(ToDir, "\\");


                File.WriteAllBytes(ToDir + FileName, pbRCDATABytes);


            }
            catch (Exception e)
            {
                // Every call in RunThread passes false, so errors are rethrown into RunThread's
                // own catch.
                if (bShowError == true)
                {
                    MessageBox.Show("Unable to copy \"" + FileName + "\"\nMake sure the file is not in use or that you have the necessary permissions.\n\nInfo:\n" + e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);

                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// PostFormQueue matches the signature of MainWindow.OnMessage for dispatcher posts, and
        /// StartThread matches RunThread.
        /// </summary>
        private delegate void PostFormQueue(Data_t pData);
        private delegate void StartThread();

        private void RunThread()
        {


            Thread.Sleep(100);//allow dialog to launch before doing heavy work

            // Both paths end with a backslash, so link file names can be appended directly; the
            // second path is the Programs folder itself.
            String sLinkPath = Gutil.GetAllUserProgramFolder("Sample Vendor\\CertManEX\\");
            String sLinkPath2 = Gutil.GetAllUserProgramFolder("");//exe to go in the main start folder
            
            try
            {
                UpdateStatus("Creating directories");
                Directory.CreateDirectory(pOptions.sInstallDirectory);
                // CreateDirectory also creates any missing parent folders and does nothing if the
                // folder already exists.
                Directory.CreateDirectory(pOptions.sInstallDirectory + "plugins\\SysQuery");

                // The Start Menu subfolder is created only when bCreateShortCuts is false, the
                // same condition under which the shortcuts are created below.
                if (pOptions.bCreateShortCuts == false)
                {
                    Directory.CreateDirectory(sLinkPath);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Error:\nUnable to create folder paths. Please ensure installer has admin permissions.\n\nInfo:\n" + e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;

            }

            try
            {
                UpdateStatus("Extracting files");
                // Each file comes from an embedded resource byte array; the first failure skips
                // the remaining files and ends the install in the catch below.
                ExtractFiles("CertManEX.exe", pOptions.sInstallDirectory, Properties.Resources.CertManEX_exe, "Installing Product", false);
                // Short pauses between the files space out the progress messages.
                System.Threading.Thread.Sleep(200);

                ExtractFiles("uninstall.exe", pOptions.sInstallDirectory, Properties.Resources.uninstall_exe, "Installing other files", false);
                System.Threading.Thread.Sleep(200);

                ExtractFiles("manual.pdf", pOptions.sInstallDirectory, Properties.Resources.manual_pdf, "Installing other files", false);
                System.Threading.Thread.Sleep(200);

                ExtractFiles("SysQuery.dll", pOptions.sInstallDirectory + "plugins\\SysQuery", Properties.Resources.SysQuery_dll, "Installing other files", false);
                System.Threading.Thread.Sleep(200);

                ExtractFiles("README", pOptions.sInstallDirectory + "plugins\\SysQuery", Properties.Resources.README, "Installing other files", false);
                System.Threading.Thread.Sleep(200);

            }
            catch (Exception e)
            {

                MessageBox.Show("Unable to copy files.\nMake sure the file is not in use or that you have the necessary permissions.\n\nInfo:\n" + e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            //Create shortcuts & uninstall reg info.
            if (pOptions.bCreateShortCuts == false)
            {
                
                try
                {
                    UpdateStatus("Creating shortcuts");
                    
                    // Links are created with bShowError false, so the first failure jumps to the
                    // catch; any links already created are left in place.
                    Gutil.CreateLink(pOptions.sInstallDirectory + "CertManEX.exe", sLinkPath2 + "CertManEX.lnk",  pOptions.sInstallDirectory, "CertManEX", false);
                    Gutil.CreateLink(pOptions.sInstallDirectory + "CertManEX.exe", sLinkPath + "CertManEX.lnk", pOptions.sInstallDirectory, "CertManEX", false);
                    Gutil.CreateLink(pOptions.sInstallDirectory + "uninstall.exe", sLinkPath + "Uninstall.lnk", pOptions.sInstallDirectory, "Uninstall", false);
                    Gutil.CreateLink(pOptions.sInstallDirectory + "manual.pdf", sLinkPath + "Help File.lnk", pOptions.sInstallDirectory, "Help File", false);
                }
                catch (Exception e)
                {
                    MessageBox.Show("Unable to create Start folder shortcut links.\nPlease ensure installer has admin permissions.\n\nInfo:\n" + e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

            }

            // The uninstall registry entries are written whether or not shortcuts were created.
            UninstallRegistry(pOptions);


            //Update UI that install is done...
            Data_t pData = new Data_t();

            pData.sMessage = "Finished";
            pData.iMSG = Const.WM_FINISHED;

            // WM_FINISHED tells the window that the install is done; this point is reached only if
            // no earlier stage returned.
            pMainWindow.Dispatcher.BeginInvoke(new PostFormQueue(pMainWindow.OnMessage), pData);//





        }
    }

}
