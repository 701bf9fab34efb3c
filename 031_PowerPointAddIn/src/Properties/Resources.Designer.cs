namespace PowerPointAddIn.Properties
{
    /// <summary>
    /// 强类型资源类：功能区的图片（Properties/Resources.resx）
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("PowerPointAddIn.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static global::System.Drawing.Bitmap login => (global::System.Drawing.Bitmap)ResourceManager.GetObject("login", resourceCulture);

        internal static global::System.Drawing.Bitmap notlogin => (global::System.Drawing.Bitmap)ResourceManager.GetObject("notlogin", resourceCulture);

        internal static global::System.Drawing.Bitmap savetopre => (global::System.Drawing.Bitmap)ResourceManager.GetObject("savetopre", resourceCulture);

        internal static global::System.Drawing.Bitmap mybeike_title_ico => (global::System.Drawing.Bitmap)ResourceManager.GetObject("mybeike_title_ico", resourceCulture);

        internal static global::System.Drawing.Bitmap xkwresource_title_ico => (global::System.Drawing.Bitmap)ResourceManager.GetObject("xkwresource_title_ico", resourceCulture);
    }
}
