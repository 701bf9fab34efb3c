/*
 * Returns three fixed video presets, each a new VideoParam built from literal numbers. The first
 * two arguments match the resolutions named in the class summary: 848*480, 1280*720 and 1920*1080.
 */
using JalleRen.Core.Native;

namespace BaseCore.Native
{
    /// <summary>
    /// 视频参数工厂类
    /// 细节：
    /// 采集分辨率：一般比编码大或者相等，人眼能看到的采集分辨率最大是1280*720
    /// 编码分辨率：一般比发送小或者相等，流畅（848*480）、舒适（1280*720）、高清1080P(1920*1080)，默认为1280*720
    /// 帧率 fps：30帧率是人眼看来的流畅临界点，一般发送小于25帧，越低越流畅，默认5
    /// 码率：设置5包1帧
    /// 注意：如果忽然断网，需要重连，最好重新采集和编码一次在发送，否则会出现花屏的情况
    /// </summary>
    public class VideoParamFactory
    {
        public static VideoParam LowQuality()
        {
            return new VideoParam(848, 480, 5, 50, 0);
        }

        public static VideoParam ComfortQuality()
        {
            return new VideoParam(1280, 720, 10, 60, 0);
        }

        public static VideoParam HighQuality()
        {
            return new VideoParam(1920, 1080, 25, 60, 0);
        }
    }
}
