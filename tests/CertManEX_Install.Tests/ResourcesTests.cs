/*
 * Checks that the installer assembly carries exactly the files it deploys. Each embedded payload
 * resource is compared byte for byte against its copy in the stubs/payload folder. The EULA
 * resource only has to begin with an RTF header. A separate test opens the WPF compiled-page
 * resource table and looks for the start window's BAML entry.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using Xunit;

namespace CertManEX_Install.Tests
{
    public class ResourcesTests
    {
        //What Install extracts is the payload byte for byte; the EULA page loads RTF
        [Fact]
        public void Resources_HoldPayloadAndEula()
        {
            // Five ".." steps climb from the test build output folder to the folder holding stubs,
            // so this count depends on how deep that output folder sits.
            string sPayload = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "payload");

            Assert.Equal(File.ReadAllBytes(Path.Combine(sPayload, "CertManEX.exe")), Properties.Resources.CertManEX_exe);
            Assert.Equal(File.ReadAllBytes(Path.Combine(sPayload, "uninstall.exe")), Properties.Resources.uninstall_exe);
            Assert.Equal(File.ReadAllBytes(Path.Combine(sPayload, "manual.pdf")), Properties.Resources.manual_pdf);
            Assert.Equal(File.ReadAllBytes(Path.Combine(sPayload, "SysQuery.dll")), Properties.Resources.SysQuery_dll);
            Assert.Equal(File.ReadAllBytes(Path.Combine(sPayload, "README")), Properties.Resources.README);
            // Only the RTF header is checked, because eula_rtf is a string rather than a byte
            // array.
            Assert.StartsWith(@"{\rtf", Properties.Resources.eula_rtf);
        }

        //App.xaml's StartupUri "../ProjectFiles/Forms/MainWindow.xaml" asks for this compiled page
        [Fact]
        public void StartupPage_IsCompiledWhereAppLooks()
        {
            Assembly pAssembly = typeof(Gutil).Assembly;
            // WPF compiles XAML pages into the assembly's "<name>.g.resources" container, and
            // ResourceReader lists its entries.
            using (ResourceReader pReader = new ResourceReader(pAssembly.GetManifestResourceStream("CertManEX_Install.g.resources")))
            {
                // Keys in that container are lowercase relative paths with .xaml replaced by
                // .baml, so the page is looked up in that form.
                Assert.Contains("projectfiles/forms/mainwindow.baml", pReader.Cast<DictionaryEntry>().Select(e => (string)e.Key));
            }
        }
    }
}
