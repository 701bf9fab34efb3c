/*
 * Declares the abstract-factory contracts: a factory builds a TestingProcess and a matching
 * IReport, and IInitTesting lets a process receive initial testing data with its student list.
 */
using System.Collections.Generic;
using JalleRen.Model;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Report;

namespace JalleRen.Testing.Manager.Factory
{

    /// <summary>
    /// 考试进程抽象类（抽象产品类——抽象具体产品的公共接口;）
    /// </summary>
    internal interface IInitTesting
    {
        void InitTestingData<T>(T t, List<StudentDto> students);
    }

    /// <summary>
    /// 报告抽象类（抽象产品类——抽象具体产品的公共接口;）
    /// </summary>
    public interface IReport
    {
        ComplexReport GetComplexReport(string testingId);

        PaperReport GetPaperReport(string testingId);

        /// <summary>
        /// questionNo defaults to 0 when omitted.
        /// </summary>
        QuestionVo GetQuestionReport(string questionId,int questionNo = 0);
    }

    /// <summary>
    /// 抽象工厂（抽象工厂类——声明一个创建抽象产品对象的操作接口;）
    /// </summary>
    public interface ITestingFactory
    {
        TestingProcess BuildTesting();

        IReport BuildReport();
    }
  
}
