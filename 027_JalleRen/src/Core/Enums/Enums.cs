using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace JalleRen.Core.Enums
{
    /// <summary>
    /// 设备按钮枚举
    /// </summary>
    public enum DeviceButton
    {
        /// <summary>
        /// 无按钮.
        /// </summary>
        None = 0x0000,

        /// <summary>
        /// 主按钮.
        /// </summary>
        LeftButton = 0x0001,

        /// <summary>
        /// 普通按钮.
        /// </summary>
        Normal = 0x0001,

        /// <summary>
        /// 手写笔扩展按钮 .
        /// </summary>
        Stylus = 0x0001,

        ///<summary>
        /// 辅助按钮.
        /// </summary>
        Context = 0x0002,

        /// <summary>
        /// 右键按钮.
        /// </summary>
        RightButton = 0x0002,

        ///<summary>
        /// 手写笔按钮.
        /// </summary>
        StylusBarrel = 0x0002,

        /// <summary>
        /// 橡皮.
        /// </summary>
        Eraser = 0x0003 
   }

    /// <summary>
    /// 设备状态
    /// </summary>
    public enum DeviceState
    {
        /// <summary>
        /// 松开.
        /// </summary>
        Released = 0,

        /// <summary>
        /// 按下.
        /// </summary>
        Pressed = 1
    }

    /// <summary>
    /// 设备类型
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// 鼠标.
        /// </summary>
        Mouse = 0x00,

        /// <summary>
        /// 手写笔.
        /// </summary>
        Stylus = 0x01,

        /// <summary>
        /// 触控.当前不支持.
        /// </summary>
        Touch = 0x02
    }

    //横向位置
    public enum RectHorizontalAlignment
    {
        /// <summary>
        /// Left, Right and Center take the default values 0, 1 and 2.
        /// </summary>
        Left,
        Right,
        Center
    }

    //纵向位置
    public enum RectVerticalAlignment
    {
        Top,
        Bottom,
        Center
    }

    //拉伸
    public enum RectStretch
    {
        /// <summary>
        /// 等比例适应图片完整展示
        /// </summary>
        Uniform,
        /// <summary>
        /// 强制适应图片展示，会变形
        /// </summary>
        UniformToFill
    }

    /// <summary>
    /// 适应模式
    /// </summary>
    public enum FittingMode
    {
        /// <summary>
        /// 适应图片，不做缩放
        /// </summary>
        Manual,

        /// <summary>
        /// 适应大小，等比缩放
        /// </summary>
        ResizeFit,

        ///<summary>
        /// 自适应.
        /// </summary>
        AutoFit,

        /// <summary>
        /// 默认.
        /// </summary>
        Default = AutoFit,

        ///<summary>
        /// 拉伸填充.
        /// </summary>
        Stretch
    }

    /// <summary>
    /// Values 0 to 3 are the four sides, 4 to 7 are the corners, and 8 to 11 are side-then-corner
    /// positions.
    /// </summary>
    public enum EnumOrientation
    {
        Left = 0,
        Top = 1,
        Right = 2,
        Bottom = 3,
        TopLeft = 4,
        TopRight = 5,
        BottomRight = 6,
        BottomLeft = 7,
        LeftTop = 8,
        RightTop = 9,
        LeftBottom = 10,
        RightBottom = 11
    }

    /// <summary>
    /// 权限类型
    /// </summary>
    public enum AuthorityType
    {
        /// <summary>
        /// The Description text is the name shown for each tier; Senior ranks above Normal.
        /// </summary>
        [Description("无权限")]
        NoPermission = 0,
        [Description("畅享版")]
        Normal = 1,
        [Description("互动版")]
        Senior =2
    }

    /// <summary>
    /// The values 0 and 1 are fixed because they may be stored or sent as numbers.
    /// </summary>
    public enum ClientSource
    {
        LAUNCHER = 0,
        JALLEREN = 1
    }

    /// <summary>
    /// 运行环境（由接口地址判断）
    /// </summary>
    public enum EnvironmentType
    {
        Dev,
        Pro,
        Pre
    }

    /// <summary>
    /// The member names are used as mutex names, so renaming one changes which instances detect
    /// each other.
    /// </summary>
    public enum MutexName
    {
        MIVEVO_JalleRenServer,
        MIVEVO_AlneTro,
        MIVEVO_JalleRen_RepairTool
    }

    /// <summary>
    /// Members carry default values from 0, so adding one in the middle shifts every later value.
    /// </summary>
    public enum ReflectionType
    {
        Reflection0Pt,

        Reflection4Pt,

        Reflection8Pt,

        Reflection0PtHalf,

        Reflection4PtHalf,

        Reflection8PtHalf,

        Reflection0PtAll,

        Reflection4PtAll,

        Reflection8PtAll,

        None
    }

    /// <summary>
    /// None is last, so its value moves whenever a member is added before it.
    /// </summary>
    public enum ShadowType
    {
        PerspectiveRightUp,

        PerspectiveLeftUp,

        PerspectiveRightDown,

        PerspectiveLeftDown,

        PerspectiveDown,

        Arround,

        Arround135,

        Arround225,

        Arround180,

        None
    }


    /// <summary>
    /// Values start at 1; no member has the value 0.
    /// </summary>
    public enum UserLevelType
    {
        [Description("普通用户")]
        Common = 1,
        [Description("个人高级版")]
        Personal = 2,
        [Description("校园版")]
        Enterprise = 3 
    }

    /// <summary>
    /// 设备类型
    /// </summary>
    public enum VirtualDeviceType
    {
        /// <summary>
        /// Device is the default value 0.
        /// </summary>
        Device,
        LostCapture,
        Manual
    }

    public enum Manipulation3DType
    {
        Translate,
        Rotate,
        Scale
    }


       /// <summary>
       /// Normal z-index is 99 and the maximum is 999.
       /// </summary>
       public enum HierarchyUnit
    {
        NormalZIndex = 99,
        MaxZIndex = 999
    }


       /// <summary>
       /// 学科
       /// </summary>
       public enum SubjectType
       {
           /// <summary>
           /// 无
           /// </summary>
           None,
           /// <summary>
           /// 数学
           /// </summary>
           Mathematics 

       }
}
