/*
 * Maps a question tag to the object that scores answers for that tag and groups its students. The
 * AI flag and the review type choose between two implementations for short-answer and fill-blank
 * tags. Each call returns a new instance.
 */
using Teaching.Model.Testing;
using Teaching.Model.Testing.Enum;
using Teaching.Testing.Service.Classroom;
using Teaching.Testing.Service.QuestionService;

namespace Teaching.Testing.Service.QuestionService
{
    class QuestionFactory
    {
        public static AbstractQuestion BuildQuestion(QuestionTag questionTag, bool isAiAnswer = false, ReviewType reviewType = ReviewType.Peer)
        {
            switch (questionTag)
            {
                case QuestionTag.SingleChoice: return new SingleChoiceQuestion();
                case QuestionTag.MultipleChoice: return new MultipleChoiceQuestion();
                case QuestionTag.Judgement: return new JudgementQuestion();
                //题目类型:填空题或者主观题; 根据阅卷方式决定。
                case QuestionTag.FillBlank:
                {
                    // Fill-blank questions with the Big review type are reported like subjective
                    // ones, as answered or unanswered. Any other review type, including the
                    // default Peer, uses BlankFillQuestion.
                    if (reviewType == ReviewType.Big) return new SubjectiveQuestion();
                    return new BlankFillQuestion();
                }
                //简答题（人工批阅）：阅卷方式为自动阅卷（AI批阅）和人工批阅，编制题目为 ： 已作答，未作答
                case QuestionTag.ShortAnswer:
                    {
                        // isAiAnswer is read only for short answers.
                        if (isAiAnswer)
                        {
                            return new AIQuestion();
                        }
                        return new SubjectiveQuestion();
                    }
                // The four speaking tags share one handler; they are the same set that
                // QuestionHelper.IsSpeakingQuestion tests.
                case QuestionTag.IfreeSpeak:
                case QuestionTag.IntraBlankSpeak:
                case QuestionTag.ImitateSpeak:
                case QuestionTag.ArticleSpeak:
                    return new SpeakingQuestion();
                case QuestionTag.Vote:
                    return new VoteQuestion();
                case QuestionTag.SubjectiveNormal:
                    return new NormalCompositeQuestion();
                // Tags not listed here fall back to the subjective report with answered and
                // unanswered columns.
                default:
                    return new SubjectiveQuestion();
            }
        }
    }
}
