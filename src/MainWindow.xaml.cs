/*
 * Code-behind that connects the window to its view model's events. When the data context is set,
 * it subscribes to the view model's work-started and work-ended events to show and close a
 * progress dialog, and to two validation-error events to show error message boxes. The progress
 * dialog displays the progress view model held by the current data context.
 */
using System;
using System.Windows;
using TFSChangeLog.View.Services;
using TFSChangeLog.ViewModel;

namespace TFSChangeLog {
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow  {

        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs when DataContext changes, and the new value is cast directly to
        /// MainWindowViewModel. The four started events share one handler and the four ended events
        /// share another, so every kind of work shows the same dialog.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            var vm = (MainWindowViewModel)e.NewValue;
            vm.SelectProjectWorkStarted += OnWorkStarting;
            vm.SelectProjectWorkEnded += OnWorkEnding;
            vm.SelectProjectBranchNodeWorkStarted += OnWorkStarting;
            vm.SelectProjectBranchNodeWorkEnded += OnWorkEnding;
            vm.SelectGenerateReleaseNotesWorkstarted += OnWorkStarting;
            vm.SelectGenerateReleaseNotesWorkEnded += OnWorkEnding;
            vm.SelectGenerateXmlChnagesWorkStarted += OnWorkStarting;
            vm.SelectGenerateXmlChnagesWorkEnded += OnWorkEnding;
            vm.ChangeSetSelectionError += onChangeSetSelectionError;
            vm.EmptyFileExtensionError += onEmptyFileExtensionError;
        }

        void onChangeSetSelectionError(object sender, EventArgs e)
        {
            // The message text comes from the two combo boxes' current selections, not from the
            // event arguments.
            MessageBox.Show("Selected Value in \"Start From ChangeSet\"  (" + cmbStartFromChangeSet.SelectedValue + 
                ") should be less then \"End To ChangeSet\" (" + cmbEndToChangeSet.SelectedValue + ").", "ChangeSet Selection Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        void onEmptyFileExtensionError(object sender, EventArgs e)
        {
            MessageBox.Show("File extensions cannot be empty for File changes", "File extensions Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        private void OnWorkStarting(object sender, EventArgs e) { 
            // Reads DataContext at the time the event fires, so the dialog uses the progress view
            // model of whichever view model is current then.
            MainWindowViewModel vm = (MainWindowViewModel)DataContext;
            ProgressDialogViewModel pvm = vm.progressDialogViewModel;
            ViewServices.ShowProgressDialog(this, pvm);
        }

        private void OnWorkEnding(object sender, EventArgs e) { ViewServices.CloseProgressDialog(); }

    }
}
