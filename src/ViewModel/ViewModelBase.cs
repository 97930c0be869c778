using System.ComponentModel;

namespace TFSChangeLog.ViewModel
{
    /// <summary>
    /// Base of the view models bound to the windows: raises PropertyChanged.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Internal as well as protected, so the services that fill a view model can raise it.
        /// </summary>
        protected internal void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
