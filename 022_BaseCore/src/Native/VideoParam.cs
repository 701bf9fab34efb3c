namespace BaseCore.Native
{
    /// <summary>
    /// 视频参数
    /// </summary>
    public class VideoParam
    {
        /// <summary>
        /// This leaves every field at its default: 1280x720 output, 5 fps, interval 50, 0 B-frames,
        /// and 0x0 input.
        /// </summary>
        public VideoParam() { }
        /// <summary>
        /// 输出视频大小，fps和关键帧配置
        /// </summary>
        /// <param name="outWidth">视频宽度</param>
        /// <param name="outHeight">视频高度</param>
        /// <param name="fps"></param>
        /// <param name="iFrameInterval">关键帧</param>
        public VideoParam(int outWidth, int outHeight, int fps, int iFrameInterval, int maxBframes)
        {
            // Input size and pixel format are not set here and keep their field defaults.
            this.outWidth = outWidth;
            this.outHeight = outHeight;
            this.fps = fps;
            this.iFrameInterval = iFrameInterval;
            this.maxBframes = maxBframes;
        }

        /// <summary>
        /// No constructor sets the input size, so it stays 0 until assigned.
        /// </summary>
        private int inWidth;

        /// <summary>
        /// Gets or sets the 输入宽度
        /// </summary>
        public int InWidth
        {
            get { return inWidth; }
            set { inWidth = value; }
        }

        private int inHeight;

        /// <summary>
        /// Gets or sets the 输入高度
        /// </summary>
        public int InHeight
        {
            get { return inHeight; }
            set { inHeight = value; }
        }


        private int outWidth = 1280;

        /// <summary>
        /// Gets or sets the 输出宽度
        /// </summary>
        public int OutWidth
        {
            get { return outWidth; }
            set { outWidth = value; }
        }

        private int outHeight = 720;
        /// <summary>
        /// Gets or sets the 输出高度
        /// </summary>
        public int OutHeight
        {
            get { return outHeight; }
            set { outHeight = value; }
        }

        private int fps = 5;
        /// <summary>
        /// Gets or sets the 输出帧率
        /// </summary>
        public int Fps
        {
            get { return fps; }
            set { fps = value; }
        }

        /// <summary>
        /// This is a constant with no setter, so every preset shares 300000. High (1920x1080 at 25
        /// fps) gets the same bitrate as Low (848x480 at 5 fps).
        /// </summary>
        private const int vBitrate = 300000;
        /// <summary>
        /// Gets the 码率
        /// </summary>
        public int VBitrate
        {
            get { return vBitrate; }
        }
        /// <summary>
        /// This value is used only as the default for inPixelFormat.
        /// </summary>
        private const int PIX_FMT_YUV420 = 30;

        private int inPixelFormat = PIX_FMT_YUV420;

        /// <summary>
        /// Gets or sets the 输入颜色格式
        /// </summary>
        public int InPixelFormat
        {
            get { return inPixelFormat; }
            set { inPixelFormat = value; }
        }

        private int iFrameInterval = 50;
        /// <summary>
        /// Gets or sets the 关键帧
        /// </summary>
        public int IFrameInterval
        {
            get { return iFrameInterval; }
            set { iFrameInterval = value; }
        }
        /// <summary>
        /// 建议设置为 0
        /// 要求数据编码为 H.264 的格式，Profile 为 Baseline 
        /// SDK 会使用 mediacodec 的硬编扫描实时码流
        /// 由于双向预测帧 B 帧非常耗时，SDK 会自动 filter 掉不合格的 B 帧数据
        /// 但 x264 硬编码并不会根据 Profile 类型过滤 B 帧数据，
        /// 因此，这里要求当后台采用 x264 进行视频编码时，保证不要编码出多余的 B 帧，
        /// 用户可以在使用 x264 编码参数时，将参数 bframes 设置为 0 来实现。
        /// </summary>
        private int maxBframes = 0;

        /// <summary>
        /// Gets or sets the MaxB帧
        /// </summary>
        public int MaxBframes
        {
            get { return maxBframes; }
            set { maxBframes = value; }
        }
    }
}
