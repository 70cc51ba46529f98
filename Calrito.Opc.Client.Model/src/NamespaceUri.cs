/*
 * Holds one entry of a server's namespace table, its index and URI, and raises change
 * notifications so bound views update.
 */
using Calrito.Opc.Client.UIModel.MVVM;

namespace Calrito.Opc.Client.Model
{
    /// <summary>
    /// This is the object reference for a namespace
    /// </summary>
    public class NamespaceUri : NotifyPropertyChangedObject
    {
        private int namespaceIndex;
        
        public int NamespaceIndex
        {
            get { return namespaceIndex; }
            set {
                namespaceIndex = value;
                OnPropertyChanged("NamespaceIndex");
            }
        }

        private string uri;

        public string Uri
        {
            get { return uri; }
            set { uri = value;
                OnPropertyChanged("Uri");
                // HasUri is computed from Uri and has no setter, so its change is announced here
                // together with Uri.
                OnPropertyChanged("HasUri");
            }
        }

        public bool HasUri
        {
            // A null, empty or whitespace-only URI counts as no URI.
            get { return !string.IsNullOrWhiteSpace(Uri); }
        }
    }
}
