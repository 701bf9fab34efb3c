/*
 * Calls the non-public static Main of JalleRen.DotFix's Program through reflection, passing an
 * empty argument array, and checks the one line it writes to Console.Out. Console.Out belongs to
 * the whole process, so the test runs in a collection that has parallel runs turned off.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace AlneTro.Tests
{
    /// <summary>Console.Out is the process's: run alone, so that no other test writes into what is captured.</summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class ConsoleCollection
    {
        public const string Name = "console";
    }

    [Collection(ConsoleCollection.Name)]
    public class DotFixTests
    {
        [Fact]
        public void MainPrintsRuntimeLine()
        {
            var main = Assembly.Load("JalleRen.DotFix").GetType("JalleRen.DotFix.Program")
                .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            var output = new StringWriter();
            var saved = Console.Out;
            Console.SetOut(output);
            // The finally block puts back the saved writer even when Invoke throws, so later
            // tests' output is not captured into this writer.
            try { main.Invoke(null, new object[] { new string[0] }); }
            finally { Console.SetOut(saved); }
            Assert.Equal(".Net Framework 环境正常", output.ToString().Trim());
        }
    }
}
