/*
 * Static helpers that the installer calls one at a time: string trimming and path helpers, file
 * and executable-path lookups, WPF image conversions for icons and DPI, shell shortcut creation,
 * registry writes and a runtime check. Shortcuts are built by creating the shell's ShellLink COM
 * object and casting it to the IShellLink, IShellLinkDataList and IPersistFile interfaces, each
 * cast asking the same object for another interface. The methods share no state beyond the
 * constants used by CreateLink. Failures are reported in different ways: ReadAFile returns null,
 * the registry writers return false, and CreateLink either shows a message box or rethrows,
 * depending on its flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Reflection;
using Microsoft.Win32;
using System.IO;
using System.Windows.Controls;
using System.Windows;
using System.Security.Cryptography.X509Certificates;

namespace CertManEX_Install
{
    partial class Gutil
    {
        /// <summary>
        /// Shell link flag that marks a shortcut as storing an expandable icon path; CreateLink
        /// clears it.
        /// </summary>
        private const uint SLDF_HAS_EXP_ICON_SZ = 0x00004000;
        /// <summary>
        /// Signature of the shell link data block that holds the expandable icon path; CreateLink
        /// removes that block.
        /// </summary>
        private const uint EXP_SZ_ICON_SIG = 0xA0000007;

        /// <summary>
        /// Calls to both DEBUGSTR overloads are dropped unless the DEBUG symbol is defined at build
        /// time, so their arguments are not even evaluated in other builds.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        public static void DEBUGSTR(string sStr)
        {

        }

        [System.Diagnostics.Conditional("DEBUG")]
        public static void DEBUGSTR(string sStr, Exception e)
        {
            int Hres = e.HResult;
        }

        /// <summary>
        /// Because the interface derives only from IUnknown, the order of these methods must match
        /// the native interface's method table, so none may be reordered, removed or inserted.
        /// </summary>
        [ComImport, Guid("000214F9-0000-0000-C000-000000000046"),
        InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IShellLink
        {
            void GetPath([Out, MarshalAs(UnmanagedType.LPWStr)]
                StringBuilder pszFile, int cchMaxPath, out IntPtr pfd, int fFlags);
            void GetIDList(out IntPtr ppidl);
            void SetIDList(IntPtr pidl);
            void GetDescription([Out, MarshalAs(UnmanagedType.LPWStr)]
                StringBuilder pszName, int cchMaxName);
            void SetDescription([MarshalAs(UnmanagedType.LPWStr)] string pszName);
            void GetWorkingDirectory([Out, MarshalAs(UnmanagedType.LPWStr)]
                StringBuilder pszDir, int cchMaxPath);
            void SetWorkingDirectory([MarshalAs(UnmanagedType.LPWStr)] string pszDir);
            void GetArguments([Out, MarshalAs(UnmanagedType.LPWStr)]
                StringBuilder pszArgs, int cchMaxPath);
            void SetArguments([MarshalAs(UnmanagedType.LPWStr)] string pszArgs);
            void GetHotkey(out short pwHotkey);
            void SetHotkey(short wHotkey);
            void GetShowCmd(out int piShowCmd);
            void SetShowCmd(int iShowCmd);
            void GetIconLocation([Out, MarshalAs(UnmanagedType.LPWStr)]
                StringBuilder pszIconPath, int cchIconPath, out int piIcon);
            void SetIconLocation([MarshalAs(UnmanagedType.LPWStr)] string
                pszIconPath, int iIcon);
            void SetRelativePath([MarshalAs(UnmanagedType.LPWStr)]
                string pszPathRel, int dwReserved);
            void Resolve(IntPtr hwnd, int fFlags);
            void SetPath([MarshalAs(UnmanagedType.LPWStr)] string pszFile);
        }

        //The shell's link object (CLSID_ShellLink)
        [ComImport, Guid("00021401-0000-0000-C000-000000000046")]
        internal class ShellLink
        {
        }

        /// <summary>
        /// Reached by casting the same shell link object, which gives access to its extra data
        /// blocks and link flags.
        /// </summary>
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
        Guid("45e2b4ae-b1c3-11d0-b92f-00a0c90312e1")]
        interface IShellLinkDataList
        {


            void AddDataBlock(IntPtr pDataBlock);
            void CopyDataBlock(uint dwSig, out IntPtr ppDataBlock);
            void RemoveDataBlock(uint dwSig);
            void GetFlags(out uint pdwFlags);
            void SetFlags(uint dwFlags);
        }


        #region Misc Functions
        /// <summary>
        /// Replaces every occurrence of Occurrence in SourceStr, for example ReplaceStr("aXbX",
        /// "X", "XY") returns "aXYbXY".
        /// </summary>
        static public string ReplaceStr(string SourceStr, string Occurrence, string Replacewith)
        {

            // Each new search starts just past the inserted text, so a replacement that contains
            // Occurrence is not matched again; in the example the second search begins at index 3.
            for(int pos = SourceStr.IndexOf(Occurrence); pos != Const.NPOS;
                pos = SourceStr.IndexOf(Occurrence, pos + Replacewith.Length))
            {
                SourceStr = SourceStr.Remove(pos, Occurrence.Length);
                SourceStr = SourceStr.Insert(pos, Replacewith);
            }

            return SourceStr;
        }




        /// <summary>
        /// Drops the last character when sChar is found at the final position, for example
        /// RemoveTrailing("C:\dir\", "\") gives "C:\dir"; only one character is removed.
        /// </summary>
        static public string RemoveTrailing(string sStr, string sChar)
        {


            // For an empty sStr, Length - 1 and a failed LastIndexOf are equal, so the
            // empty-string test is needed to stop Remove(-1) from being called.
            if ((sStr.Length - 1) == (sStr.LastIndexOf(sChar)) && sStr != "")
            {
                sStr = sStr.Remove(sStr.Length - 1);
            }

            return sStr;

        }

        /// <summary>
        /// Cuts SourceStr at the first occurrence of sRemove, dropping it and everything after it:
        /// "a=b;c" with ";" gives "a=b"; if there is no match, the string is returned unchanged.
        /// </summary>
        static public string RemovePast(string SourceStr, string sRemove)
        {
            int pos = SourceStr.IndexOf(sRemove);

            if (pos != Const.NPOS) //found it
            {
                SourceStr = SourceStr.Remove(pos);
            }


            return SourceStr;
        }


        static public string GetFileExtension(string sStr)
        {
            // The last dot is used, so "report.v2.pdf " yields ".PDF" after upper-casing and
            // trimming; a name with no dot yields an empty string.
            int pos = sStr.LastIndexOf(".");

            if(pos != Const.NPOS)
            {
                sStr = sStr.Substring(pos);
                sStr = sStr.ToUpper();
                return sStr.Trim();
            }
            return "";
        }

        #endregion Misc Functions
        /*---------------------------------------------------------------------------------------
        Function : ReadAFile
        Purpose  : Reads sFilePath and returns its contents,
                   or null if the file could not be read
        ---------------------------------------------------------------------------------------*/
        static public byte[] ReadAFile(string sFilePath)
        {
           
            try
            {

                // The whole file is loaded into memory in one call, and any exception from the
                // read becomes the null return below.
                return File.ReadAllBytes(sFilePath);
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Uses the main module's full file name; with bPathOnly it keeps everything up to the last
        /// backslash and adds one back, so "C:\App\setup.exe" becomes "C:\App\".
        /// </summary>
        static public string PathToEXE(bool bPathOnly)
        {

            if (bPathOnly == true)
            {
                return System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName.Remove(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName.LastIndexOf("\\")) + "\\";
            }
            else
            {
                return System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            }

        }
        /*-------------------------------------------------------------------------------------
        Function : GetMonitorDPI
        Purpose  : WPF does not have a way to get the DPI, so we reflect thru some hidden
                   properties to get it.
        -------------------------------------------------------------------------------------*/
        static public int GetMonitorDPI()
        {
            // DpiX is a non-public static member of SystemParameters; if GetProperty finds no such
            // member it returns null and the GetValue call below throws.
            PropertyInfo dpiProperty = typeof(SystemParameters).GetProperty("DpiX", BindingFlags.NonPublic | BindingFlags.Static);
            int dpi = (int)dpiProperty.GetValue(null, null);
            return dpi;
        }
        /*---------------------------------------------------------------------------------------
        Function : SetImageFromIconSize()
        Purpose: Extracts a System.Drawing.Icon into a PngBitmapDecoder and 
                displays it in a System.Windows.Controls.Image
        ---------------------------------------------------------------------------------------*/
        static public void SetImageFromIconSize(Image pImage, System.Drawing.Icon pIcon, int iSize = 32)
        {
            // This Icon constructor picks the image in pIcon closest to iSize by iSize pixels, so
            // the default asks for the 32x32 image.
            using (System.Drawing.Icon SourceIcon = new System.Drawing.Icon(pIcon, iSize, iSize))
            {
                using (System.Drawing.Bitmap bmp = SourceIcon.ToBitmap())
                {
                    var Stream = new System.IO.MemoryStream();
                    bmp.Save(Stream, System.Drawing.Imaging.ImageFormat.Png);
                    // The stream must be rewound after saving, or the decoder would start reading
                    // at the end of the PNG data.
                    Stream.Seek(0, System.IO.SeekOrigin.Begin);
                    System.Windows.Media.Imaging.PngBitmapDecoder PNG = new System.Windows.Media.Imaging.PngBitmapDecoder(Stream, System.Windows.Media.Imaging.BitmapCreateOptions.None,
                    System.Windows.Media.Imaging.BitmapCacheOption.Default);
                    // Only the first decoded frame is used as the image source.
                    pImage.Source = PNG.Frames[0];
                }
            }


        }

        /*---------------------------------------------------------------------------------------
        Function : SetImageDPIMetaValue()
        Purpose : Change the DPI metadata for the image by re-encoding it and
                rebuilding it from its pixels.
        ---------------------------------------------------------------------------------------*/
        static public void SetImageDPIMetaValue(Image pImage, int iDPI = 120)
        {
            // Requires pImage.Source to be a BitmapSource, since the cast below throws otherwise;
            // the image is round-tripped through JPEG encoding before its pixels are copied.
            System.Windows.Media.Imaging.JpegBitmapEncoder encoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
            MemoryStream memoryStream = new MemoryStream();
            System.Windows.Media.Imaging.BitmapImage tempImage = new System.Windows.Media.Imaging.BitmapImage();


            encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create((System.Windows.Media.Imaging.BitmapSource)pImage.Source));// Frames is a Collection Property
            encoder.Save(memoryStream);
            // Rewinds the stream so that BitmapImage reads the encoded JPEG from its start.
            memoryStream.Position = 0;


            tempImage.BeginInit();

            tempImage.StreamSource = memoryStream;
            tempImage.EndInit();

            double dpi = iDPI;

            int width = tempImage.PixelWidth;
            int height = tempImage.PixelHeight;
            int stride = width * tempImage.Format.BitsPerPixel;
            byte[] pixels = new byte[height * stride];
            tempImage.CopyPixels(pixels, stride, 0);
            // Builds a new bitmap from the copied pixels, with iDPI set for both the horizontal
            // and vertical resolution, and replaces the image's source with it.
            pImage.Source = System.Windows.Media.Imaging.BitmapSource.Create(width, height, dpi, dpi, tempImage.Format, null, pixels, stride);

        }



        /// <summary>
        /// Appends sChar unless it is already found at the last position, so "C:\dir" with "\"
        /// gives "C:\dir\" and "C:\dir\" is returned as is.
        /// </summary>
        static public string AddTrailing(string sStr, string sChar)
        {


            // An empty sStr passes the position test, because -1 equals -1, so the empty-string
            // test makes "" become sChar instead of staying empty.
            if ((sStr.Length - 1) == (sStr.LastIndexOf(sChar)) && sStr != "")
            {
                return sStr;
            }
            else
            {


                return sStr + sChar;
            }
        }

        /// <summary>
        /// Joins the all-users Start Menu Programs folder with sLink; an empty sLink yields that
        /// folder followed by a trailing backslash.
        /// </summary>
        static public string GetAllUserProgramFolder(string sLink)
        {

            return Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms) + "\\" + sLink;
        }

        //Creates a shortcut link
        static public bool CreateLink(string sPathToEXE, string sPathToLnk, string sWorkingDir, string sDescription, bool bShowError)
        {
            // Any failure in the COM calls or in the save lands in the catch below.
            try
            {
                uint Flags = 0;
                // Creating ShellLink makes a new shell link COM instance, and the cast asks it for
                // IShellLink.
                IShellLink pSL = (IShellLink)new ShellLink();
                pSL.SetPath(sPathToEXE);
                pSL.SetWorkingDirectory(sWorkingDir);
                pSL.SetDescription(sDescription);

                // The link is saved through IPersistFile, queried from the same object.
                IPersistFile pPF = (IPersistFile)pSL;
                /*allow for shortcut icons to overriden with IShellLink icons*/
                ((IShellLinkDataList)pPF).GetFlags(out Flags);


                // Clearing this flag and removing the matching data block below means the link
                // keeps no expandable icon path of its own.
                Flags &= ~SLDF_HAS_EXP_ICON_SZ;

                ((IShellLinkDataList)pPF).SetFlags(Flags);
                ((IShellLinkDataList)pPF).RemoveDataBlock(EXP_SZ_ICON_SIG);

                // Writes the .lnk file to sPathToLnk; the true argument makes that file the
                // object's current file.
                pPF.Save(sPathToLnk, true);

            }
            catch (Exception e)
            {
                // With bShowError set, the error is shown and false is returned; otherwise the
                // exception goes on to the caller unchanged.
                if (bShowError == true)
                {
                    MessageBox.Show("Error:\nUnable to create shortcut\n\nInfo:\n" + e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return false;
                }
                else
                {
                    throw;
                }
            }
            return true;

        }

        //Write out a registry value
        static public bool WriteREG_SZ(string hKeyRoot, string Subkey, string ValueEntry, string ValueData)
        {
            try
            {

                // Registry.SetValue takes the full key name starting with the root name, such as
                // "HKEY_LOCAL_MACHINE\SOFTWARE\...", and creates the key if it does not exist; any
                // exception is turned into false.
                Microsoft.Win32.Registry.SetValue(hKeyRoot + "\\" + Subkey, ValueEntry, ValueData, RegistryValueKind.String);

            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        //Write out a registry value
        static public bool WriteInteger(string hKeyRoot, string Subkey, string ValueEntry, int iValueData)
        {
            try
            {

                // Same as WriteREG_SZ, but stores iValueData as a DWORD value.
                Microsoft.Win32.Registry.SetValue(hKeyRoot + "\\" + Subkey, ValueEntry, iValueData, RegistryValueKind.DWord);

            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Kept as its own method so that a missing SubjectAlternativeNameBuilder type fails when
        /// this method is called inside VerifyRuntime's try block, where the error is caught.
        /// </summary>
        public static int RuntimeCheck()
        {
            new SubjectAlternativeNameBuilder();//only in .NET 4.7.2 and later
            return 0;
        }
        public static bool VerifyRuntime()
        {

            try
            {
                RuntimeCheck();
            }
            catch (Exception)
            {

                // Returns false only when the user answers No; if the check passes, or the user
                // chooses to go on, it returns true.
                if (MessageBox.Show("This application requires the .NET v4.7.2 runtime or higher to function properly.\n\nDo you want to install anyway?", "Information", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.No)
                {
                    return false;
                }
            }
            return true;
        }
    }


}
