using System;
using System.Security.AccessControl;

namespace CertManEX_Install
{
    /// <summary>
    /// Install's constructor appends a trailing backslash to sInstallDirectory.
    /// </summary>
    public class Options_t              //Object passed to install class
    {

        public bool bCreateShortCuts;
        public string sInstallDirectory = "";
 
    }
}
