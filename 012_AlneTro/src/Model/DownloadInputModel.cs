namespace AlneTro.Model {
    public class DownloadInputModel {
        /// <summary>
        /// 远程文件地址
        /// </summary>
        public string url {
            get; 
            set; 
        }
        /// <summary>
        /// 本地保存文件路径
        /// </summary>
        public string fileName {
            get; 
            set; 
        }
    }
}
