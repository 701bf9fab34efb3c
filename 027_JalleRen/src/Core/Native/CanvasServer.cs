/*
 * Declares integer-coded commands and states for canvas drawing, class questions, interaction
 * modes, race and random picks, media and presentation control, testing and tips. Most members set
 * their values explicitly, so each keeps its number if members are reordered or added. The last
 * enum relies on declaration order instead.
 */
using System;
using System.Collections.Concurrent;

namespace JalleRen.Core.Native
{
    public enum CanvasCommand
    {
        Init = 0,
        Ink = 1,
        InkEnd = 2,
        Eraser = 3,
        EraserEnd = 4,
        Undo = 5,
        Redo = 6,
        Clear = 7,
    }

    public enum ClassQuestionCommand
    {
        Start = 0,
        End = 1,
        Close = 2
    } 

    public enum InteractionModel
    {
        Interaction = 0,
        Broadcast = 1,
        Lock = 2,
        Race = 3,
        Random = 4,
        Sendresource = 5
    }

    public enum RaceRandomCommandType
    {
        User = 0,
        Group = 1
    }
    public enum StudentAndGroupMode
    {
        Student=0,
        Group=1,
        Class=2,
        Students=3
    }

    public enum InteractionCommand
    {
        Start = 0, 
        Restart = 1, 
        Success = 2,
        End = 3,
        ToolsStatus = 4,
        Lock =5, //互动抢答组件——锁定
        Unlock = 6,//互动抢答组件——解锁
        Check = 7//互动抢答组件——勾选选手同意抢答
    }

    public enum InteractionToolsStatus
    {
        Show=0, Collapsed=1, Hide=2
    }

    public enum InteractionStatus
    {
        Normal=0, 
        NoOnlineStudent=1,
        Conflict = 2
    }

    public enum MediaControlCommand
    {
        Voice = 0,
        Progress = 1,
        Play = 2,
        Pause = 3
    }

    public enum PPTControlCommand
    {
        NotOpen = 0, Play = 1, Update = 2, Goto = 3, End = 4
    }

    public enum TestingCommandType
    {
        BeforePublish = 0,
        CheckPublish = 1,
        Publish = 2,
        PublishCallback = 3,
        CheckEndPublish = 4,
        EndPublish = 5,
        LatestReport = 6,
        Close = 7
    }

    public enum TipsCommand
    {
        MaxOnlineCount = 0,
        StudentOnline = 1
    }

    /// <summary>
    /// Members have no explicit values, so each takes its position from 0 (MsgUpdateServerInfo = 0,
    /// MsgMobileTeaching = 5); inserting a member in the middle shifts the number of every later
    /// one.
    /// </summary>
    public enum MivevoCmmandEnum
    {
        /** 更新服务端信息 */
        MsgUpdateServerInfo,
        /** 随机提问 */
        RandomQuestion,
        /** 抢答提问 */
        RaceQuestion,
        /** 录播回放请求缩略图 */
        MsgHDReqThumbnail,
        /** 一对一辅导 */
        MsgMIVEVOTeacherStudent,
        /** 移动教学 */
        MsgMobileTeaching
    }
}
