using System.Windows;

namespace JalleRenControlLibrary.ViewModel
{
    public class TabItemViewModel : ViewModelBase
    {
        private bool isNewTab = true;
        private bool isShowClosedBtn = true;
        private string url;
        private double tabWidth = 166;
        private double imageWidth = 20;
        private double imageHeight = 20;
        private string iconImageUri;
        private bool isShowIcon = false;
        public bool IsNewTab
        {
            get { return isNewTab; }
            set
            {
                isNewTab = value;
                RaisePropertyChanged("IsNewTab");
            }
        }
        public string Url
        {
            get { return url; }
            set
            {
                url = value;
                RaisePropertyChanged("Url");
            }
        }
        public bool IsShowClosedBtn
        {
            get { return isShowClosedBtn; }
            set
            {
                isShowClosedBtn = value;
                RaisePropertyChanged("IsShowClosedBtn");
            }
        }
        public double TabWidth
        {
            get { return tabWidth; }
            set
            {
                tabWidth = value;
                RaisePropertyChanged("TabWidth");
                RaisePropertyChanged("TxtBlockMaxWidth"); //外部变化，内部会自动改变
            }
        }
        public double ImageWidth
        {
            get { return imageWidth; }
            set
            {
                imageWidth = value;
                RaisePropertyChanged("ImageWidth");
            }
        }
        public double ImageHeight
        {
            get { return imageHeight; }
            set
            {
                imageHeight = value;
                RaisePropertyChanged("ImageHeight");
            }
        }
        public string IconImageUri
        {
            get { return iconImageUri; }
            set
            {
                iconImageUri = value;
                RaisePropertyChanged("IconImageUri");
            }
        }
        public bool IsShowIcon
        {
            get { return isShowIcon; }
            set
            {
                isShowIcon = value;
                RaisePropertyChanged("IsShowIcon");
            }
        }
        /// <summary>
        /// Width left for the title text. A shown icon and a shown close button each take
        /// imageWidth × 2.2. Example with the defaults (166, 20): close button only gives 166 − 44
        /// = 122, and both give 78. Below 88 with both shown, the result is negative.
        /// </summary>
        public double TxtBlockMaxWidth //使用自己
        {
            get
            {
                double tmp = TabWidth;
                if (IsShowIcon)
                {
                    tmp -= imageWidth  * 2.2;
                }
                if (isShowClosedBtn)
                {
                    // The close button's share is also measured in imageWidth.
                    tmp -= imageWidth * 2.2;
                }
                return tmp;
            }
        }
    }
}
