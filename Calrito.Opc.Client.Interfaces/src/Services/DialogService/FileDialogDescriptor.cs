namespace Calrito.Opc.Client.Interfaces.Services.DialogService
{

    /// <summary>
    /// Carries options into the open and save file dialogs and carries the chosen path or paths
    /// back out.
    /// </summary>
    public class FileDialogDescriptor
    {
        public string FileName { get; set; }
        /// <summary>
        /// FileNames holds every pick when Multiselect is set, and FileName holds the first or only
        /// pick.
        /// </summary>
        public string[] FileNames { get; set; }
        /// <summary>
        ///The filter string determines what types of files appear in the file list box.
        ///You can have multiple filters. For example, "Text Files (*.txt)|*.txt|All Files (*.*)|*.*"
        ///which defines two filters in the file list box of the dialog.
        ///E.g. "TXT files{*.txt}|*.txt|All files{*.*}|*.*" or
        ///"Image Files(*.BMP;*.JPG;*.GIF)|*.BMP;*.JPG;*.GIF|All files (*.*)|*.*"
        /// </summary>
        public string Filter { get; set; }
        /// <summary>
        /// Gets or sets the index of the filter currently selected in the file dialog box.
        /// </summary>
        public int FilterIndex { get; set; }
        public string InitialDirectory { get; set; }
        public bool Multiselect { get; set; }
        public string Title { get; set; }
        /// <summary>
        ///add this extension if the provided filename doesn't have 
        ///</summary>
        public string DefaultExt { get; set; }
    }
}
