/*
 * View model for one tab. Each setter stores its value and raises PropertyChanged with a literal
 * name, so renaming a property also means changing that string. TxtBlockMaxWidth has no backing
 * field and is derived from the width and visibility settings.
 */
namespace JalleRen.Controls.ViewModel
{
    public class TabItemViewModel : ViewModelBase
    {

        public bool IsNewTab
        {
            get
            {
                return this.isNewTab;
            }
            set
            {
                this.isNewTab = value;
                this.RaisePropertyChanged("IsNewTab");
            }
        }

        /// <summary>
        /// New tabs start flagged as new.
        /// </summary>
        private bool isNewTab = true;

        /// <summary>
        /// tab 对应的 url
        /// </summary>
        private string url;

        public string Url
        {
            get
            {
                return this.url;
            }
            set
            {
                this.url = value;
                this.RaisePropertyChanged("Url");
            }
        }

        private bool isShowClosedBtn = true;

        /// <summary>
        /// 是否展示关闭按钮
        /// </summary>
        public bool IsShowClosedBtn
        {
            get
            {
                return this.isShowClosedBtn;
            }
            set
            {
                this.isShowClosedBtn = value;
                this.RaisePropertyChanged("IsShowClosedBtn");
            }
        }

        private double tabWidth = 166d;

        /// <summary>
        /// tab宽
        /// </summary>
        public double TabWidth
        {
            get
            {
                return this.tabWidth;
            }
            set
            {
                this.tabWidth = value;
                this.RaisePropertyChanged("TabWidth");
                // TxtBlockMaxWidth has no setter, so this setter announces its change as well, and
                // bound text widths recompute.
                this.RaisePropertyChanged("TxtBlockMaxWidth");
            }
        }

        private double imageWidth = 20d;

        /// <summary>
        /// 图片宽
        /// </summary>
        public double ImageWidth
        {
            get
            {
                return this.imageWidth;
            }
            set
            {
                this.imageWidth = value;
                this.RaisePropertyChanged("ImageWidth");
            }
        }

        private double imageHeight = 20d;

        /// <summary>
        /// 图片高
        /// </summary>
        public double ImageHeight
        {
            get
            {
                return this.imageHeight;
            }
            set
            {
                this.imageHeight = value;
                this.RaisePropertyChanged("ImageHeight");
            }
        }

        private string iconImageUri;

        /// <summary>
        /// Tab图标地址
        /// </summary>
        public string IconImageUri
        {
            get
            {
                return this.iconImageUri; ;
            }
            set
            {
                this.iconImageUri = value;
                this.RaisePropertyChanged("IconImageUri");
            }
        }

        /// <summary>
        /// Defaults to false, so icons are hidden until this is set.
        /// </summary>
        private bool isShowIcon;

        /// <summary>
        /// 是否显示图标
        /// </summary>
        public bool IsShowIcon
        {
            get
            {
                return this.isShowIcon;
            }
            set
            {
                this.isShowIcon = value;
                this.RaisePropertyChanged("IsShowIcon");
            }
        }

        /// <summary>
        /// 文本框最大宽度
        /// </summary>
        public double TxtBlockMaxWidth
        {
            get
            {
                double width = this.TabWidth;

                // Each shown element reserves 2.2 image widths. With the defaults (tab 166, image
                // 20, icon hidden, close button shown), the result is 166 - 44 = 122; with the
                // icon also shown it is 78.
                if (this.IsShowIcon) width -= this.imageWidth * 2.2;

                // The close button's allowance is also based on imageWidth, not on a separate
                // button size.
                if (this.isShowClosedBtn) width -= this.imageWidth * 2.2;

                return width;

            }
        }
    }
}
