/*
 * Prints one fixed console message on start, ignoring any command-line arguments.
 */
using System;

namespace JalleRen.DotFix
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine(".Net Framework 环境正常");
        }
    }
}
