/*
 * Sub-type values run from 1 to 3, so the default value 0 matches no member.
 */
namespace JalleRen.ApiHub.Model.Training
{
    public enum TrainingSubType
    {
        //同步
        SYNCHRONOUS = 1,
        //教学段
        PHASE = 2,
        //答题卡
        ANSWER_SHEET = 3
    }
}
