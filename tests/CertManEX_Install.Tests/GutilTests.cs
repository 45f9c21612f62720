/*
 * Checks Gutil's path helper and its two registry writers. AddTrailing must add a separator only
 * when one is missing. The writers must return true and leave values that Registry.GetValue can
 * read back under HKEY_CURRENT_USER. They must return false for a root name they don't recognise.
 * The registry test removes its own subkey afterwards.
 */
using Microsoft.Win32;
using Xunit;

namespace CertManEX_Install.Tests
{
    public class GutilTests
    {
        //Install's constructor gives the install folder one trailing backslash
        [Fact]
        public void AddTrailing_AddsBackslashOnce()
        {
            Assert.Equal(@"C:\Program Files\CertManEX\", Gutil.AddTrailing(@"C:\Program Files\CertManEX", "\\"));
            // Input that already ends in a backslash comes back unchanged, so a second call never
            // doubles it.
            Assert.Equal(@"C:\Program Files\CertManEX\", Gutil.AddTrailing(@"C:\Program Files\CertManEX\", "\\"));
        }

        //UninstallRegistry writes its strings and DWORDs through these
        [Fact]
        public void WriteREG_SZ_And_WriteInteger_ReadBack()
        {
            string sSubkey = @"SOFTWARE\CertManEX_Install.Tests";
            // Registry.GetValue needs the full path with the root name, while the Gutil writers
            // take root and subkey separately.
            string sKey = @"HKEY_CURRENT_USER\" + sSubkey;
            try
            {
                Assert.True(Gutil.WriteREG_SZ("HKEY_CURRENT_USER", sSubkey, "DisplayName", "CertManEX"));
                Assert.True(Gutil.WriteInteger("HKEY_CURRENT_USER", sSubkey, "NoModify", 1));

                Assert.Equal("CertManEX", Registry.GetValue(sKey, "DisplayName", null));
                // A string "1" would fail this comparison, so passing shows the value was stored
                // as a DWORD.
                Assert.Equal(1, Registry.GetValue(sKey, "NoModify", null));
            }
            finally
            {
                // With false, DeleteSubKeyTree doesn't throw when the subkey is absent, so cleanup
                // still works if the first write failed.
                Registry.CurrentUser.DeleteSubKeyTree(sSubkey, false);
            }
        }

        [Fact]
        public void WriteREG_SZ_And_WriteInteger_FalseForMissingRoot()
        {
            // An unknown root name must give false rather than an exception.
            Assert.False(Gutil.WriteREG_SZ("HKEY_NO_SUCH_ROOT", "SOFTWARE", "DisplayName", "CertManEX"));
            Assert.False(Gutil.WriteInteger("HKEY_NO_SUCH_ROOT", "SOFTWARE", "NoModify", 1));
        }
    }
}
