namespace nPodpis.Properties {
    /// <summary>
    /// Strongly typed access to the texts in Resources.resx (Polish) and Resources.en.resx
    /// (English); the texts follow the current UI culture unless Culture is set.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("nPodpis.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string notChoosenProfile {
            get {
                return ResourceManager.GetString("notChoosenProfile", resourceCulture);
            }
        }
        
        internal static string bladUslugi {
            get {
                return ResourceManager.GetString("bladUslugi", resourceCulture);
            }
        }
        
        internal static string ExceptionTitle {
            get {
                return ResourceManager.GetString("ExceptionTitle", resourceCulture);
            }
        }
        
        internal static string EmptyProfileFields {
            get {
                return ResourceManager.GetString("EmptyProfileFields", resourceCulture);
            }
        }
        
        internal static string AppTitle {
            get {
                return ResourceManager.GetString("AppTitle", resourceCulture);
            }
        }
        
        internal static string NoPassword {
            get {
                return ResourceManager.GetString("NoPassword", resourceCulture);
            }
        }
        
        internal static string ConnectionError {
            get {
                return ResourceManager.GetString("ConnectionError", resourceCulture);
            }
        }
        
        internal static string ErrorTitle {
            get {
                return ResourceManager.GetString("ErrorTitle", resourceCulture);
            }
        }
        
        internal static string ProblemTitle {
            get {
                return ResourceManager.GetString("ProblemTitle", resourceCulture);
            }
        }
        
        internal static string WrongPassword {
            get {
                return ResourceManager.GetString("WrongPassword", resourceCulture);
            }
        }
        
        internal static string NewVersionBlocked {
            get {
                return ResourceManager.GetString("NewVersionBlocked", resourceCulture);
            }
        }
    }
}
