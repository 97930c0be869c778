/*
 * Wraps a Branch tree as a tree of view models for a bound tree view, exposing name, expansion and
 * selection with change notification. The public constructor builds the whole subtree at once,
 * recursing through the private constructor, and each child keeps a reference to its parent.
 * Expanding any node expands each of its ancestors up to the root.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using TFSChangeLog.DataModel;

namespace TFSChangeLog.ViewModel {
    /// <summary>
    /// Represents an Branch node in a Master-detail context
    /// </summary>
    public class BranchViewModel : INotifyPropertyChanged {
        #region Fields
        private readonly ObservableCollection<BranchViewModel> _children;
        private readonly BranchViewModel _parent;
        private readonly Branch _branch;
        private bool _isExpanded;
        private bool _isSelected;
        #endregion
        #region Constructors

        public BranchViewModel(Branch branch) : this(branch, null) {
        }

        /// <summary>
        /// Each child sets its parent's IsExpanded during construction, which then propagates
        /// upward. As a result, every node that has children starts out expanded, while leaves stay
        /// collapsed. For example, with root, then A, then B: building A expands root, and building
        /// B expands A and walks up to root again.
        /// </summary>
        BranchViewModel(Branch branch, BranchViewModel parent) {
            _branch = branch;
            _parent = parent;
            if (_parent != null) {
                _parent.IsExpanded = true;
            }
            // The children are copied into the collection once, at construction.
            _children = new ObservableCollection<BranchViewModel>(
                from child in _branch.Children
                select new BranchViewModel(child, this)
                );
        }
        #endregion
        #region Properties

        public ObservableCollection<BranchViewModel> Children { get { return _children; } }

        public string Name { get { return _branch.Name; } }

        public bool IsExpanded {
            get { return _isExpanded; }
            set {
                // Notification is raised only on an actual change, but the upward walk below runs
                // whenever the value is true. Setting false collapses only this node, leaving
                // parents and children unchanged.
                if (value != _isExpanded) {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }

                // Expand all the way up to the root. 
                if (_isExpanded && _parent != null) {
                    _parent.IsExpanded = true;
                }
            }
        }

        public bool IsSelected {
            get { return _isSelected; }
            set {
                if (value != _isSelected) {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public bool NameContainsText(string text) {
            // Null or empty search text returns false, so an empty search matches no node. For
            // example, "MAIN" in "dev-main" gives index 4, which returns true.
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(Name)) {
                return false;
            }
            return Name.IndexOf(text, StringComparison.InvariantCultureIgnoreCase) > -1;
        }
        #endregion
        #region Parent

        public BranchViewModel Parent { get { return _parent; } }
        #endregion
        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName) {
            // With no subscribers, nothing is raised.
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
