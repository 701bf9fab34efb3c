/*
 * Base class for view models: raises PropertyChanged for a given name, and only when a handler is
 * attached.
 */
using System.ComponentModel;

namespace JalleRen.Controls.ViewModel
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            if(this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
