using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using JalleRen.Controls.Core.Enums;

namespace JalleRen.Controls.ViewModel
{
    /// <summary>
    /// 浏览器标签页的数据，也是页面 "opentab" 消息的 JSON 形状
    /// </summary>
    public class ChromeTabItemViewModel : TabItemViewModel
    {
        /// <summary>
        /// 标签名，同名的标签只打开一个
        /// </summary>
        public string TargetName { get; set; }

        /// <summary>
        /// 是否显示左侧栏
        /// </summary>
        public bool IsShowLeftControl { get; set; }

        /// <summary>
        /// 是否刷新已打开的同名标签
        /// </summary>
        public bool IsRefreshTab { get; set; }

        /// <summary>
        /// 是否关闭当前标签
        /// </summary>
        public bool IsCloseCurrentTab { get; set; }

        /// <summary>
        /// 是否预览
        /// </summary>
        public bool IsPreview { get; set; }

        /// <summary>
        /// 标签页加载后执行的脚本
        /// </summary>
        public string ExecuteScript { get; set; }

        public OperationTypeEnum OperationType { get; set; }

        /// <summary>
        /// Tab图标，由 IconImageUri 加载；没有地址时为 null
        /// </summary>
        public ImageSource IconImage
        {
            get
            {
                if (string.IsNullOrEmpty(IconImageUri))
                {
                    return null;
                }
                return new BitmapImage(new Uri(IconImageUri, UriKind.RelativeOrAbsolute));
            }
        }
    }
}
