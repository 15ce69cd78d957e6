/*
 * Starts one licence API server at the ApiAddress app setting, shared by a whole test class, and
 * closes it when disposed.
 */
using System;
using System.Configuration;

using LicenseApi;

namespace DatabaseAccess.Tests
{
    public class LicenseApiFixture : IDisposable
    {
        public LicenseApiFixture()
        {
            Server.Start();
        }

        public LicenseApiServer Server { get; } = new LicenseApiServer(ConfigurationManager.AppSettings["ApiAddress"]);

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}
