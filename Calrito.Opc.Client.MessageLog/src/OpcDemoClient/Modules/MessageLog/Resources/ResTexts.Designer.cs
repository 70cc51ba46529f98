namespace OpcDemoClient.Modules.MessageLog.Resources
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ResTexts
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal ResTexts()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("OpcDemoClient.Modules.MessageLog.Resources.ResTexts", typeof(ResTexts).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string ColumnFilteredTxt
        {
            get { return ResourceManager.GetString("ColumnFilteredTxt", resourceCulture); }
        }

        internal static string DateOfEntryIntervalLbl
        {
            get { return ResourceManager.GetString("DateOfEntryIntervalLbl", resourceCulture); }
        }

        internal static string DateOfEntryTxt
        {
            get { return ResourceManager.GetString("DateOfEntryTxt", resourceCulture); }
        }

        internal static string ExceptionMessageTxt
        {
            get { return ResourceManager.GetString("ExceptionMessageTxt", resourceCulture); }
        }

        internal static string FilteredFlag
        {
            get { return ResourceManager.GetString("FilteredFlag", resourceCulture); }
        }

        internal static string FromFilter
        {
            get { return ResourceManager.GetString("FromFilter", resourceCulture); }
        }

        internal static string MessageTextFilter
        {
            get { return ResourceManager.GetString("MessageTextFilter", resourceCulture); }
        }

        internal static string MessageTextTxt
        {
            get { return ResourceManager.GetString("MessageTextTxt", resourceCulture); }
        }

        internal static string MessageTraceLevelsDebug
        {
            get { return ResourceManager.GetString("MessageTraceLevelsDebug", resourceCulture); }
        }

        internal static string MessageTraceLevelsError
        {
            get { return ResourceManager.GetString("MessageTraceLevelsError", resourceCulture); }
        }

        internal static string MessageTraceLevelsFatal
        {
            get { return ResourceManager.GetString("MessageTraceLevelsFatal", resourceCulture); }
        }

        internal static string MessageTraceLevelsInformation
        {
            get { return ResourceManager.GetString("MessageTraceLevelsInformation", resourceCulture); }
        }

        internal static string MessageTraceLevelsWarning
        {
            get { return ResourceManager.GetString("MessageTraceLevelsWarning", resourceCulture); }
        }

        internal static string ObjectIdFilter
        {
            get { return ResourceManager.GetString("ObjectIdFilter", resourceCulture); }
        }

        internal static string ObjectIdTxt
        {
            get { return ResourceManager.GetString("ObjectIdTxt", resourceCulture); }
        }

        internal static string RemoveFiltersToolTip
        {
            get { return ResourceManager.GetString("RemoveFiltersToolTip", resourceCulture); }
        }

        internal static string RibbonTitleFiltered
        {
            get { return ResourceManager.GetString("RibbonTitleFiltered", resourceCulture); }
        }

        internal static string RibbonTitleFilteredTlt
        {
            get { return ResourceManager.GetString("RibbonTitleFilteredTlt", resourceCulture); }
        }

        internal static string ToFilter
        {
            get { return ResourceManager.GetString("ToFilter", resourceCulture); }
        }

        internal static string TraceLevelFilter
        {
            get { return ResourceManager.GetString("TraceLevelFilter", resourceCulture); }
        }

        internal static string TraceLevelsTxt
        {
            get { return ResourceManager.GetString("TraceLevelsTxt", resourceCulture); }
        }

        internal static string TraceMasksFilter
        {
            get { return ResourceManager.GetString("TraceMasksFilter", resourceCulture); }
        }

        internal static string TraceMasksTxt
        {
            get { return ResourceManager.GetString("TraceMasksTxt", resourceCulture); }
        }
    }
}
