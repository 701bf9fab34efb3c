using System.ComponentModel;

namespace JalleRenControlLibrary.ViewModel
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        //执行INotifyPropertyChanged的PropertyChanged方法
        public event PropertyChangedEventHandler PropertyChanged;



        //propertyName是当前属性的名字
        protected void RaisePropertyChanged(string propertyName)
        {
            //如果PropertyChanged方法不等于null，执行
            if (this.PropertyChanged != null)
            {
                // Listeners get the name exactly as passed, so it has to match the bound
                // property's name.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

        }
    }
}
