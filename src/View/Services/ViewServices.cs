/*
 * Keeps one modeless progress dialog in a static field: ShowProgressDialog creates, attaches and
 * shows it, and CloseProgressDialog closes whichever dialog was created last.
 */
using System;
using System.Windows;
using TFSChangeLog.ViewModel;
using TFSChangeLog.Operations.Command;

namespace TFSChangeLog.View.Services
{
    public static class ViewServices
    {
        #region Fields

        /// <summary>
        /// Holds only the latest dialog; a second Show replaces the reference, so an earlier dialog
        /// can no longer be closed here.
        /// </summary>
        private static ProgressDialog m_ProgressDialog;

        #endregion

        #region CloseProgressDialog

        internal static void CloseProgressDialog()
        {
            try
            {
                // Before any Show the field is null; that exception, and any other from Close, is
                // swallowed by the empty catch.
                m_ProgressDialog.Close();
            }
            catch (Exception)
            {
                
            }
        }

        #endregion

        #region ShowProgressDialog

        internal static void ShowProgressDialog(Window mainWindow, ProgressDialogViewModel viewModel)
        {
            m_ProgressDialog = new ProgressDialog();
            // Setting Owner keeps the dialog above the main window and minimizes it along with
            // that window.
            m_ProgressDialog.Owner = mainWindow;
            m_ProgressDialog.DataContext = viewModel;
            // Show is modeless and returns at once, so work can go on while the dialog is open.
            m_ProgressDialog.Show();
        }
        #endregion
    }
}
