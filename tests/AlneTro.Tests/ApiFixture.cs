using System;
using JalleRen.Core.Configuration;
using Stubs.WebApi;

namespace AlneTro.Tests
{
    /// <summary>
    /// The one web API stand-in of the test run (JalleRenUrl.ApiUrl is read once per process); the program's
    /// settings MIVEVO_API and Lecture (the add-in's) point at it.
    /// </summary>
    public static class ApiFixture
    {
        private static readonly Lazy<ApiServer> server = new Lazy<ApiServer>(() =>
        {
            var started = ApiServer.StartOnFreePort();
            JalleRenConfiguration.JalleRenServer.SetValue("MIVEVO_API", started.BaseUrl.TrimEnd('/'));
            JalleRenConfiguration.AlneTro.SetValue("Lecture", started.BaseUrl.TrimEnd('/'));
            return started;
        });

        public static ApiServer Server => server.Value;
    }
}
