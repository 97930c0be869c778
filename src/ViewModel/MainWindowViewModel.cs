/*
 * Holds the main window's bindable state: server and project names, the selected branch, the from
 * and to changeset lists with their selections and enabled flags, the file extension option and
 * the four commands. Every property setter returns early when the value is unchanged, so
 * OnPropertyChanged fires only on real changes. Construction builds the commands and the progress
 * dialog view model before initializing the static configuration. Each stage of the work is
 * signalled by a Raise method that fires the matching event when a handler is attached.
 * UpdateBranchTreeStructure replaces the branch tree wholesale, and ResetAllUIItems returns the
 * window to its starting state.
 */
using System;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Microsoft.TeamFoundation.Framework.Client;
using TFSChangeLog.DataAccess;
using TFSChangeLog.Operations.Command;
using TFSChangeLog.DataModel;

namespace TFSChangeLog.ViewModel
{
    /// <summary>
    /// Encapsulates the MainWindow and all the controllers within tis boundary. 
    /// </summary>
    public class MainWindowViewModel: ViewModelBase
    {
        #region Constructors

        /// <summary>
        /// .ctor of the class initializes the client-TFS Connection.
        /// </summary>
        public MainWindowViewModel()
        {
            // Commands and the progress view model are built first; the static configuration is
            // then initialized again on every construction of this view model.
            initialize();
            TFSChangeLogStaticConfigs.Initialize();
        }
        #endregion

        #region properties

        /// <summary>
        /// readonly member - for showingthe current user on the Main Window.
        /// </summary>
        public TeamFoundationIdentity _currentUser;

        /// <summary>
        /// Filled by SelectProjectService from TFSConnection.GetTFSServerURL after the branch tree
        /// loads; string == compares values, so assigning the same text again raises nothing.
        /// </summary>
        private string _tfsServerName;
        public string TFSServerName
        {
            get { return _tfsServerName; }
            set
            {
                if (value == _tfsServerName)
                {
                    return;
                }

                _tfsServerName = value;
                OnPropertyChanged(@"TFSServerName");
            }
        }

        /// <summary>
        /// Filled from TFSConnection.GetTFSSelectedProjectName in the same step as the server name.
        /// </summary>
        private string _TFSProjectName;
        public string TFSProjectName
        {
            get { return _TFSProjectName; }
            set
            {
                if (value == _TFSProjectName)
                {
                    return;
                }

                _TFSProjectName = value;
                OnPropertyChanged(@"TFSProjectName");
            }
        }

        /// <summary>
        /// Uses the same equality guard, so a repeated selection of the same branch name does not
        /// notify the view.
        /// </summary>
        private string _TFSProjectSelectedBranchName;
        public string TFSProjectSelectedBranchName
        {
            get { return _TFSProjectSelectedBranchName; }
            set
            {
                if (value == _TFSProjectSelectedBranchName)
                {
                    return;
                }

                _TFSProjectSelectedBranchName = value;
                OnPropertyChanged("TFSProjectSelectedBranchName");
            }
        }

        #region Bind EventHandler / ICommands to UIControls.

        /// <summary>
        /// Delegate for launching the ProjectSelector window.
        /// </summary>
        public ICommand ShowProjectSelector { get; private set; }

        /// <summary>
        /// Delegate for launching the BranchNode selector window.
        /// </summary>
        public ICommand ShowSelectedProjectBranchNode { get; private set; }

        /// <summary>
        /// Delegate for launching the Generate Release notes command.
        /// </summary>
        public ICommand GenerateReleaseNotes { get; private set; }

        /// <summary>
        /// Delegate for launching the Generate XML Changes command.
        /// </summary>
        public ICommand GenerateXmlChanges { get; private set; }
        #endregion

        private bool _CanExecuteGenerateReleaseNotes;
        /// <summary>
        /// Cleared by ResetAllUIItems; with the equality guard, clearing an already false flag
        /// raises no notification.
        /// </summary>
        public bool CanExecuteGenerateReleaseNotes
        {
            get
            {
                return _CanExecuteGenerateReleaseNotes;
            }
            set
            {
                if (value == _CanExecuteGenerateReleaseNotes)
                {
                    return;
                }

                _CanExecuteGenerateReleaseNotes = value;
                OnPropertyChanged(@"CanExecuteGenerateReleaseNotes");
            }
        }

        private bool _CanExecuteGenerateFileChanges;
        /// <summary>
        /// Follows the same rule as the release notes flag; it is also cleared on reset.
        /// </summary>
        public bool CanExecuteGenerateFileChanges
        {
            get
            {
                return _CanExecuteGenerateFileChanges;
            }
            set
            {
                if (value == _CanExecuteGenerateFileChanges)
                {
                    return;
                }

                _CanExecuteGenerateFileChanges = value;
                base.OnPropertyChanged(@"CanExecuteGenerateFileChanges");
            }
        }

        #region FromChangesets View-Data.

        private bool _IsFromChangeSetsEnabled;

        /// <summary>
        /// Reset to false only when FromChangeSets is non-null, so with no list assigned the flag
        /// keeps whatever value it had.
        /// </summary>
        public bool IsFromChangeSetsEnabled
        {
            get
            {
                return _IsFromChangeSetsEnabled;
            }
            set
            {
                if (value == _IsFromChangeSetsEnabled)
                {
                    return;
                }

                _IsFromChangeSetsEnabled = value;
                this.OnPropertyChanged("IsFromChangeSetsEnabled");
            }
        }

        /// <summary>
        /// Instance of the Observable collection of ChangeSets.
        /// </summary>
        private ObservableCollection<FromChangeSetViewModel> _fromChangeSets;

        /// <summary>
        /// The guard compares references, so assigning a new collection with identical items still
        /// notifies, while adding or removing items in the current collection does not go through
        /// this setter at all.
        /// </summary>
        public ObservableCollection<FromChangeSetViewModel> FromChangeSets
        {
            get
            {
                return _fromChangeSets;
            }
            set
            {
                if (value == _fromChangeSets)
                {
                    return;
                }

                _fromChangeSets = value;
                OnPropertyChanged(@"FromChangeSets");
            }
        }

        /// <summary>
        /// Single Instance of the Selected ChangeSetViewModel
        /// </summary>
        private FromChangeSetViewModel _SelectedFromChangeSet;
        /// <summary>
        /// The reference comparison means reselecting the same item instance is ignored.
        /// </summary>
        public FromChangeSetViewModel SelectedFromChangeSet
        {
            get
            {
                return _SelectedFromChangeSet;
            }
            set
            {
                if (value == _SelectedFromChangeSet)
                {
                    return;
                }

                _SelectedFromChangeSet = value;
                OnPropertyChanged(@"SelectedFromChangeSet");
            }
        }

        #endregion
        #region ToChangesets View-Data.

        private bool _IsToChangeSetsEnabled;

        /// <summary>
        /// Like the from flag, it is reset only when ToChangeSets exists.
        /// </summary>
        public bool IsToChangeSetsEnabled
        {
            get
            {
                return _IsToChangeSetsEnabled;
            }
            set
            {
                if (value == _IsToChangeSetsEnabled)
                {
                    return;
                }

                _IsToChangeSetsEnabled = value;
                this.OnPropertyChanged("IsToChangeSetsEnabled");
            }
        }

        private ObservableCollection<ToChangeSetViewModel> _toChangeSets;

        /// <summary>
        /// Same reference guard as FromChangeSets; ResetAllUIItems clears the items in place rather
        /// than replacing the collection.
        /// </summary>
        public ObservableCollection<ToChangeSetViewModel> ToChangeSets
        {
            get
            {
                return _toChangeSets;
            }
            set
            {
                if (value == _toChangeSets)
                {
                    return;
                }

                _toChangeSets = value;
                OnPropertyChanged(@"ToChangeSets");
            }
        }

        private ToChangeSetViewModel _SelectedToChangeSet;
        /// <summary>
        /// Ignores reassignment of the same instance, matching the from selection.
        /// </summary>
        public ToChangeSetViewModel SelectedToChangeSet
        {
            get
            {
                return _SelectedToChangeSet;
            }
            set
            {
                if (value == _SelectedToChangeSet)
                {
                    return;
                }

                _SelectedToChangeSet = value;
                OnPropertyChanged(@"SelectedToChangeSet");
            }
        }

        #endregion

        #region File Changes.

        private bool _IsTxtFileEnabled;
        /// <summary>
        /// Always set to false by ResetAllUIItems, whether or not the other lists exist.
        /// </summary>
        public bool IsTxtFileEnabled
        {
            get
            {
                return _IsTxtFileEnabled;
            }
            set
            {
                if (value == _IsTxtFileEnabled)
                {
                    return;
                }

                _IsTxtFileEnabled = value;
                OnPropertyChanged("IsTxtFileEnabled");
            }
        }

        private string _fileExtension;
        /// <summary>
        /// ResetAllUIItems sets this to empty only when it holds text; a null value stays null.
        /// </summary>
        public string FileExtension
        {
            get
            {
                return _fileExtension;
            }
            set
            {
                if (value == _fileExtension)
                {
                    return;
                }

                _fileExtension = value;

                base.OnPropertyChanged(@"FileExtension");
            }
        }
        #endregion

        #region progressviewmodel

        /// <summary>
        /// Property returns the progress dialog Model.
        /// </summary>
        public ProgressDialogViewModel progressDialogViewModel { get; set; }
        #endregion

        /// <summary>
        /// Event for raising Project Selection WORK-STARTED event.
        /// </summary>
        
        public event EventHandler SelectProjectWorkStarted;

        /// <summary>
        /// Copying the delegate to a local before the null check means a handler removed between
        /// the check and the call cannot cause a NullReferenceException; handlers run synchronously
        /// on the calling thread with empty EventArgs.
        /// </summary>
        internal void RaiseProjectSelectionWorkStartedEvent()
        {
            var _SelectProjectWorkStarted = SelectProjectWorkStarted;
            if (_SelectProjectWorkStarted == null) return;

            _SelectProjectWorkStarted(this, new EventArgs());
        }

        /// <summary>
        /// Event for raising Project Selection WORK-ENDED event.
        /// </summary>
        public event EventHandler SelectProjectWorkEnded;

        /// <summary>
        /// Same copy-then-invoke pattern, paired with the project selection started event.
        /// </summary>
        internal void RaiseProjectSelectionWorkEndedEvent()
        {
            var _SelectProjectWorkEnded = SelectProjectWorkEnded;
            if (_SelectProjectWorkEnded == null) return;

            _SelectProjectWorkEnded(this, new EventArgs());
        }

        /// <summary>
        /// Event for raising Project's selected Branch Node WORK-STARTED event.
        /// </summary>
        public event EventHandler SelectProjectBranchNodeWorkStarted;

        /// <summary>
        /// Marks the start of branch node selection work; nothing is raised when no handler is
        /// attached.
        /// </summary>
        internal void RaiseProjectBranchNodeWorkStartedEvent()
        {
            var _SelectProjectBranchNodeWorkStarted = SelectProjectBranchNodeWorkStarted;
            if (_SelectProjectBranchNodeWorkStarted == null) return;

            _SelectProjectBranchNodeWorkStarted(this, new EventArgs());
        }

        /// <summary>
        /// Event for raising Project's selected Branch Node WORK-ENDED event.
        /// </summary>
        public event EventHandler SelectProjectBranchNodeWorkEnded;

        /// <summary>
        /// Paired with the branch node started event.
        /// </summary>
        internal void RaiseProjectBranchNodeWorkEndedEvent()
        {
            var _SelectProjectBranchNodeWorkEnded = SelectProjectBranchNodeWorkEnded;
            if (_SelectProjectBranchNodeWorkEnded == null) return;

            _SelectProjectBranchNodeWorkEnded(this, new EventArgs());
        }

        /// <summary>
        /// Event for raising Generate-ReleaseNotes WORK-STARTED event.
        /// </summary>
        public event EventHandler SelectGenerateReleaseNotesWorkstarted;

        /// <summary>
        /// Marks the start of release notes generation.
        /// </summary>
        internal void RaiseGenerateReleaseNotesWorkStartedEvent()
        {
            var _SelectGenerateReleaseNotesWorkstarted = SelectGenerateReleaseNotesWorkstarted;
            if (_SelectGenerateReleaseNotesWorkstarted == null) return;

            _SelectGenerateReleaseNotesWorkstarted(this, new EventArgs());
        }

        /// <summary>
        /// Event for raising Generate-ReleaseNotes WORK-ENDED event.
        /// </summary>
        public event EventHandler SelectGenerateReleaseNotesWorkEnded;

        /// <summary>
        /// Paired with the release notes started event.
        /// </summary>
        internal void RaiseGenerateReleaseNotesWorkEndedEvent()
        {
            var _SelectGenerateReleaseNotesWorkEnded = SelectGenerateReleaseNotesWorkEnded;
            if (_SelectGenerateReleaseNotesWorkEnded == null) return;

            _SelectGenerateReleaseNotesWorkEnded(this, new EventArgs());
        }

        /// <summary>
        /// Event for raising Generate-ReleaseNotes when the empty file extension passed.
        /// </summary>
        public event EventHandler EmptyFileExtensionError;

        /// <summary>
        /// Signals that release notes cannot proceed because the file extension is empty.
        /// </summary>
        internal void RaiseEmptyFileExtensionError()
        {
            var _EmptyFileExtensionError = EmptyFileExtensionError;
            if (_EmptyFileExtensionError == null) return;

            _EmptyFileExtensionError(this, new EventArgs());
        }

        /// <summary>
        /// Event for raising Generate-ReleaseNotes when the changeset selection error event.
        /// </summary>
        public event EventHandler ChangeSetSelectionError;

        /// <summary>
        /// Signals an invalid changeset selection for release notes.
        /// </summary>
        internal void RaiseChangeSetSelectionError()
        {
            var _ChangeSetSelectionError = ChangeSetSelectionError;
            if (_ChangeSetSelectionError == null) return;

            _ChangeSetSelectionError(this, new EventArgs());
        }


        /// <summary>
        /// Event for raising Generate-XmlChanges WORK-STARTED event.
        /// </summary>
        public event EventHandler SelectGenerateXmlChnagesWorkStarted;

        /// <summary>
        /// Marks the start of XML changes generation.
        /// </summary>
        internal void RaiseGenerateXmlChangesWorkStartedEvent()
        {
            var _SelectGenerateXmlChnagesWorkStarted = SelectGenerateXmlChnagesWorkStarted;
            if (_SelectGenerateXmlChnagesWorkStarted == null) return;

            _SelectGenerateXmlChnagesWorkStarted(this, new EventArgs());
        }

        /// <summary>
        /// Event for raising Generate-XmlChanges WORK-ENDED event.
        /// </summary>
        public event EventHandler SelectGenerateXmlChnagesWorkEnded;

        /// <summary>
        /// Paired with the XML changes started event.
        /// </summary>
        internal void RaiseGenerateXmlChangesWorkEndedEvent()
        {
            var _SelectGenerateXmlChnagesWorkEnded = SelectGenerateXmlChnagesWorkEnded;
            if (_SelectGenerateXmlChnagesWorkEnded == null) return;

            _SelectGenerateXmlChnagesWorkEnded(this, new EventArgs());
        }

        /// <summary>
        /// Has no setter, so it changes only through UpdateBranchTreeStructure, which raises the
        /// property notification itself.
        /// </summary>
        private ObservableCollection<BranchViewModel> _firstGeneration;
        public ObservableCollection<BranchViewModel> FirstGeneration
        {
            get { return _firstGeneration; }
        }

        /// <summary>
        /// Reset all Properties to starting values.
        /// </summary>
        public void ResetAllUIItems()
        {
            // Both command flags go false first, so the generate actions are disabled before the
            // lists are emptied.
            CanExecuteGenerateReleaseNotes = false;
            CanExecuteGenerateFileChanges = false;

            // The changeset collections start out null and are only cleared if a collection has
            // been assigned; clearing keeps the same instance bound to the view.
            if (FromChangeSets != null)
            {
                FromChangeSets.Clear();
                IsFromChangeSetsEnabled = false;
            }

            if (ToChangeSets != null)
            {
                ToChangeSets.Clear();
                IsToChangeSetsEnabled = false;
            }

            // Empties the one-element root collection, but _rootBranch still references the old
            // root until the next UpdateBranchTreeStructure.
            if (FirstGeneration != null)
            {
                //need to clear the FirstGeneration items.
                FirstGeneration.Clear();
            }

            // For example, an extension of "txt" becomes empty and notifies, while an empty or
            // null value is left as it is.
            if (!string.IsNullOrEmpty(FileExtension))
            {
                FileExtension = string.Empty;
            }

            IsTxtFileEnabled = false;
        }

        private BranchViewModel _rootBranch;

        /// <summary>
        /// SelectProjectService.GetBranchInformation calls this with the tree from
        /// BranchDataAccess.GetBranchTree.
        /// </summary>
        public void UpdateBranchTreeStructure(Branch rootBranch)
        {
            // The root Branch is wrapped so the tree view binds to a BranchViewModel rather than
            // the data model.
            _rootBranch = new BranchViewModel(rootBranch);

            // A new one-element collection replaces the old one, so the tree view shows the root
            // as its only top-level node; replacing instead of mutating is why the notification
            // below is needed.
            _firstGeneration = new ObservableCollection<BranchViewModel>(new BranchViewModel[] { _rootBranch });

            OnPropertyChanged("FirstGeneration");
        }
        #endregion

        #region private methods.
        private void initialize()
        {
            // Commands are created before the progress view model, which receives this view model
            // as its parent.
            GenerateCommands(); //generates the ICommands to Event bind to UIControls.
            progressDialogViewModel = new ProgressDialogViewModel(this);
        }
      
        /// <summary>
        /// Encapsulates the establishment of the binding of the UI controls and the corresponding Interaction logic. -
        /// </summary>
        private void GenerateCommands()
        {
            // Each command class receives this view model, and only the ICommand it exposes is
            // kept in the bound property.
            ShowProjectSelector = new ShowProjectSelectorCommand(this).ShowProjectSelector;
            ShowSelectedProjectBranchNode = new ShowSelectedProjectBranchNodeCommand(this).ShowSelectedProjectBranchNode;
            GenerateReleaseNotes = new GenerateReleaseNotesCommand(this).GenerateReleaseNotes;
            GenerateXmlChanges = new GenerateXmlChangesCommand(this).GenerateXMLChanges;
           
        }
        #endregion
    }
}
