/*
 * Holds a user name and remaining day count for a service renewal view. SetData copies both values
 * in, and each setter raises a change notification by property name.
 */
using JalleRen.Core.Model.UserService;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;


namespace AlneTro.ViewModel {
    public class ServiceRenewalViewModel : ViewModelBase {
        private string userName;

        public string UserName {
            get { return userName; }
            set { userName = value; RaisePropertyChanged("UserName"); }
        }

        private int leftDay;

        public int LeftDay {
            get { return leftDay; }
            set { leftDay = value; this.RaisePropertyChanged("LeftDay"); }
        }


        /// <summary>
        /// ektService must be non-null, since LeftDay is read from it directly.
        /// </summary>
        public void SetData(string name, UserService ektService) {
            this.UserName = name;
       
                this.LeftDay = ektService.LeftDay;
           
            
        }
    }
}
