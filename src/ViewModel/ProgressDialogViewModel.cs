using System.Windows.Input;
using System.Threading;
using TFSChangeLog.Operations.Services;
using TFSChangeLog.Operations.Command;

namespace TFSChangeLog.ViewModel
{
    /// <summary>
    /// Holds the progress text and cancellation state shown while long work runs for the main
    /// window.
    /// </summary>
    public class ProgressDialogViewModel: ViewModelBase
    {
        #region constructor
        /// <summary>
        /// Initializes a new Instance of <see cref="ProgressDialogViewModel"/>.
        /// </summary>
        /// <param name="mainWindowViewModel"></param>
        public ProgressDialogViewModel(MainWindowViewModel mainWindowViewModel)
        {
            // Initialization lives in a separate method; the constructor only forwards to it.
            Initialize(mainWindowViewModel);
        }

        #endregion
        #region properties

        /// <summary>
        /// Encapsulates a Cancellation Token.
        /// </summary>
        public CancellationTokenSource TokenSource { get; set; }

        /// <summary>
        /// Keeps the track of if the work has been cancelled.
        /// </summary>
        public bool IsCancelled { get; set; }

        /// <summary>
        /// Property holds if the ESC is pressed.
        /// </summary>
        public ICommand Cancel { get; set; }

        private string p_ProgressMessage;

        /// <summary>
        /// The progress message that need to to be displayed.
        /// </summary>
        public string ProgressMessage
        {
            get
            {
                return p_ProgressMessage;
            }

            set
            {
                p_ProgressMessage = value;
                // Raising the change is what lets the bound progress text refresh, so set the
                // property rather than the field when the display must update.
                OnPropertyChanged(@"ProgressMessage");
            }
        }
        #endregion

        #region private properties.

        private MainWindowViewModel m_Parent;
        private string m_CancellationMessage = null;
        #endregion
        #region public methods.

        /// <summary>
        /// Method resets the viewmodel.
        /// </summary>
        internal void ResetViewModel()
        {
            // Writes the field directly, so no change notification is raised for this reset text.
            p_ProgressMessage = @"Preparing while connecting to TFS Server.";
            // Must be cleared before each new run, otherwise a previous cancellation would still
            // be reported.
            IsCancelled = false;
        }

        /// <summary>
        /// OperationSet the Progress Bar message.
        /// </summary>
        /// <param name="m_message"></param>
        internal void SetProgressMessage(string m_message)
        {
            ProgressMessage = m_message;
        }

        /// <summary>
        /// Method that sets the descriptive message when the work has been Cancelled.
        /// </summary>
        internal void ShowCancellationMessage()
        {
            // Uses the property setter so the cancellation text reaches the bound view.
            ProgressMessage = m_CancellationMessage;
        }
        #endregion

        #region private methods.
        /// <summary>
        /// .ctor body - here for ReSharper purposes.
        /// </summary>
        private void Initialize(MainWindowViewModel mainWindowViewModel)
        {
            m_Parent = mainWindowViewModel;
            // Set before ResetViewModel runs so the cancellation text is available from the start.
            m_CancellationMessage = @"Work Cancelled.";
            // The command receives this instance, so it acts on this view model's state.
            Cancel = new CancelCommand(this);
            // initialization of properties with default value.
            ResetViewModel();
        }

        /// <summary>
        /// Returns the Main Window ViewModel reference.
        /// </summary>
        public MainWindowViewModel GetMainWindowViewModel()
        {
            return m_Parent;
        }
        #endregion
    }
}
