/*
 * Contract for services that initialize testing from a payload and students.
 */
using System.Collections.Generic;
using JalleRen.Model;


namespace JalleRen.Testing.Service
{
    internal interface IInitService
    {
        void InitTesting<T>(T t, List<StudentDto> students);
    }
}
