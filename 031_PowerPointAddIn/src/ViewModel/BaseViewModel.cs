/*
 * Gives view models property-change notification for WPF binding: setters call OnPropertyChanged
 * with the property's name, which raises PropertyChanged if anything is subscribed.
 */
using System.ComponentModel;

namespace PowerPointAddIn.ViewModel
{
    /// <summary>
    /// 视图模型基类：属性变化通知
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
