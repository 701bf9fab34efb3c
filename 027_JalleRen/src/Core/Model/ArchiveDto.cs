using JalleRen.Core.Helpers;

using System;

namespace JalleRen.Core.Model {
    /// <summary>
    /// 归档数据模型
    /// </summary>
    [Serializable]
    public class ArchiveDto {
        /// <summary>
        /// 记录ID
        /// </summary>
        public int Id {
            get; 

            set;
        }

        /// <summary>
        /// 对应资源的ID
        /// </summary>
        public int XfsId {
            get; 

            set; 
        }

        /// <summary>
        /// 文件的业务类型
        /// </summary>
        public string BizType {
            get; 

            set;
        }

        /// <summary>
        /// 原文件名
        /// </summary>
        public string FileName {
            get; 

            set;
        }

        /// <summary>
        /// 文件标题
        /// </summary>
        public string Title {
            get; 

            set;
        }

        /// <summary>
        /// 存储服务器
        /// </summary>
        public string Storage {
            get; 

            set; 
        }

        /// <summary>
        /// 文件的相对路径
        /// </summary>
        public string Path {
            get;
            set;
        }

        /// <summary>
        /// 文件尺寸
        /// </summary>
        public string FileSize {
            get;
            set;
        }

        /// <summary>
        /// 文件拓展名
        /// </summary>
        public string Extension {
            get; 
            set;
        }

        /// <summary>
        /// 文件hash
        /// </summary>
        public string Hash {
            get; 

            set;
        }

        /// <summary>
        /// 是否删除
        /// </summary>
        public bool Deleted {
            get; 
            set; 
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public long GmtCreate {
            get;
            set; 
        }

        /// <summary>
        /// Computed on each read, so it follows GmtCreate. It is getter-only, so no backing field
        /// is serialized. The format is 24-hour to the minute, e.g. 14:05, and "/" is the culture's
        /// date separator.
        /// </summary>
        public string CreateTimeDt => CommonUtils.ToDateTime(GmtCreate).ToString("yyyy/MM/dd HH:mm");

        /// <summary>
        /// 最后一次修改时间
        /// </summary>
        public long GmtModified {
            get; 
            set; 
        }

        /// <summary>
        /// Same conversion and format as CreateTimeDt, applied to GmtModified. Seconds are dropped,
        /// so two edits within one minute show the same text.
        /// </summary>
        public string ModifiedTimeDt => CommonUtils.ToDateTime(GmtModified).ToString("yyyy/MM/dd HH:mm");
    }
}
