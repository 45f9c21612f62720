namespace CertManEX_Install.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CertManEX_Install.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string eula_rtf {
            get {
                return ResourceManager.GetString("eula_rtf", resourceCulture);
            }
        }

        public static global::System.Drawing.Icon Icon_FolderOpen {
            get {
                object obj = ResourceManager.GetObject("Icon_FolderOpen", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon Icon_ProgramFolder {
            get {
                object obj = ResourceManager.GetObject("Icon_ProgramFolder", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static byte[] CertManEX_exe {
            get {
                object obj = ResourceManager.GetObject("CertManEX_exe", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] uninstall_exe {
            get {
                object obj = ResourceManager.GetObject("uninstall_exe", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] manual_pdf {
            get {
                object obj = ResourceManager.GetObject("manual_pdf", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] SysQuery_dll {
            get {
                object obj = ResourceManager.GetObject("SysQuery_dll", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] README {
            get {
                object obj = ResourceManager.GetObject("README", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
