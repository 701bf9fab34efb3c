/*
 * Holds the input and output settings of the video stream that MivevoNetServer pushes to native
 * code and sends to clients as JSON. Output defaults to 1280 by 720 at 5 fps with an
 * IFrameInterval of 50 and no B-frames. The input size stays 0 until the server fills it from the
 * resolution it reports.
 */
namespace JalleRen.Core.Native
{
    public class VideoParam
    {
        private int inWidth;

        private int inHeight;
        private int outWidth = 1280;

        private int outHeight = 720;

        private int fps = 5;

        private int inPixelFormat = 30;

        private int iFrameInterval = 50;
        private int maxBframes;

        public VideoParam()
        {
        }

        /// <summary>
        /// Sets output fields only; the input size and pixel format keep their defaults.
        /// </summary>
        public VideoParam(int outWidth, int outHeight, int fps, int iFrameInterval,int maxBframes)
        {
            this.outWidth = outWidth;
            this.outHeight = outHeight;
            this.fps = fps;
            this.iFrameInterval = iFrameInterval;
            this.maxBframes = maxBframes;
        }


        public int InWidth
        {
            get => inWidth;
            set => inWidth = value;
        }

        public int InHeight
        {
            get => inHeight;
            set => inHeight = value;
        }

        public int OutWidth
        {
            get => outWidth;
            set => outWidth = value;
        }

        public int OutHeight
        {
            get => outHeight;
            set => outHeight = value;
        }

        public int Fps
        {
            get => fps;
            set => fps = value;
        }

        /// <summary>
        /// Fixed, and read only for the JSON built for clients; the native SetVideoParams call does
        /// not receive it.
        /// </summary>
        public int VBitrate => 300000;

        public int InPixelFormat
        {
            get => inPixelFormat;
            set => inPixelFormat = value;
        }

        public int IFrameInterval
        {
            get { return iFrameInterval; }
            set { iFrameInterval = value; }
        }

        public int MaxBframes
        {
            get { return maxBframes; }
            set { maxBframes = value; }
        }
    }
}
