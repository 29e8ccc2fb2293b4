namespace CALRIVEX.monitor.InformationBar.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CALRIVEX.monitor.InformationBar.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

	    internal static string msg0000
	    {
		    get
		    {
			    return ResourceManager.GetString("msg0000", resourceCulture);
		    }
	    }
	    internal static string msg2000
	    {
		    get
		    {
			    return ResourceManager.GetString("msg2000", resourceCulture);
		    }
	    }
	    internal static string msg2001
	    {
		    get
		    {
			    return ResourceManager.GetString("msg2001", resourceCulture);
		    }
	    }
	    internal static string msg2002
	    {
		    get
		    {
			    return ResourceManager.GetString("msg2002", resourceCulture);
		    }
	    }
	    internal static string msg2003
	    {
		    get
		    {
			    return ResourceManager.GetString("msg2003", resourceCulture);
		    }
	    }
	    internal static string msg2004
	    {
		    get
		    {
			    return ResourceManager.GetString("msg2004", resourceCulture);
		    }
	    }
	    internal static string msg2005
	    {
		    get
		    {
			    return ResourceManager.GetString("msg2005", resourceCulture);
		    }
	    }
	    internal static string msg2006
	    {
		    get
		    {
			    return ResourceManager.GetString("msg2006", resourceCulture);
		    }
	    }
	    internal static string msg2007
	    {
		    get
		    {
			    return ResourceManager.GetString("msg2007", resourceCulture);
		    }
	    }
	    internal static string msg2008
	    {
		    get
		    {
			    return ResourceManager.GetString("msg2008", resourceCulture);
		    }
	    }
	    internal static string msg2009
	    {
		    get
		    {
			    return ResourceManager.GetString("msg2009", resourceCulture);
		    }
	    }
	    internal static string msg2010
	    {
		    get
		    {
			    return ResourceManager.GetString("msg2010", resourceCulture);
		    }
	    }
	    internal static string msg2011
	    {
		    get
		    {
			    return ResourceManager.GetString("msg2011", resourceCulture);
		    }
	    }
	    internal static string msg2012
	    {
		    get
		    {
			    return ResourceManager.GetString("msg2012", resourceCulture);
		    }
	    }
	    internal static string msg2013
	    {
		    get
		    {
			    return ResourceManager.GetString("msg2013", resourceCulture);
		    }
	    }
	    internal static string msg5155
	    {
		    get
		    {
			    return ResourceManager.GetString("msg5155", resourceCulture);
		    }
	    }
	    internal static string msg5156
	    {
		    get
		    {
			    return ResourceManager.GetString("msg5156", resourceCulture);
		    }
	    }
	}
}
