using System.Collections.ObjectModel;
using Calrito.Opc.Client.UIModel.MVVM;

namespace Calrito.Opc.Client.ControlLibrary.TreeViewLoadOnDemand
{
    /// <summary>
    /// A tree node that loads its children when it is first expanded. Derived items put a placeholder child
    /// in Children, tell through HasNoChildrenLoaded whether the real children are still missing, and load
    /// them in LoadChildren.
    /// </summary>
    public abstract class BaseTreeViewDisplayItem : BaseDisplayItem
    {
        private readonly bool _lazyLoadChildren;
        private string _displayName;

        /// <summary>
        /// Set only through IsExpanded, or by a derived item that marks itself expanded without loading.
        /// </summary>
        protected bool _isExpanded;

        protected BaseTreeViewDisplayItem(BaseTreeViewDisplayItem parent, bool lazyLoadChildren)
        {
            Parent = parent;
            _lazyLoadChildren = lazyLoadChildren;
            Children = new ObservableCollection<BaseTreeViewDisplayItem>();
        }

        public ObservableCollection<BaseTreeViewDisplayItem> Children { get; private set; }

        public BaseTreeViewDisplayItem Parent { get; set; }

        /// <summary>
        /// When set, the next expand loads the children again even if they are loaded.
        /// </summary>
        public bool ForceReloadChildren { get; set; }

        public virtual string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                OnPropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// True while the real children have not been loaded.
        /// </summary>
        public virtual bool HasNoChildrenLoaded
        {
            get { return Children.Count == 0; }
        }

        /// <summary>
        /// Expanding also expands every parent, and loads the children of a lazily loading item when they
        /// are missing or a reload is forced.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (value != _isExpanded)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }

                if (_isExpanded && Parent != null)
                {
                    Parent.IsExpanded = true;
                }

                if (_isExpanded && _lazyLoadChildren && (HasNoChildrenLoaded || ForceReloadChildren))
                {
                    LoadChildren();
                }
            }
        }

        /// <summary>
        /// Fills Children; called on expand while the children are missing.
        /// </summary>
        protected virtual void LoadChildren()
        {
        }
    }
}
