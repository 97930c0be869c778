using System.Windows;
using TFSChangeLog.ViewModel;

namespace TFSChangeLog
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // The window is created and shown here rather than through a StartupUri, so the view
            // model can be set first.
            MainWindow mw = new MainWindow();
            MainWindowViewModel vm = new MainWindowViewModel();
            mw.DataContext = vm;
            mw.Show();
        }
    }
}
