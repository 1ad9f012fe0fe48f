/*
 * Checks that CustomClientChannel builds its endpoint from an explicit config file. It must select
 * the client endpoint whose contract matches its type argument and apply that endpoint's named
 * binding configuration.
 */
using System.IO;
using System.ServiceModel;
using ClerkLibrary.ActionServiceReference;
using ClerkLibrary.Common;
using Xunit;

namespace ClerkLibrary.Tests
{
    public class CustomClientChannelTests
    {
        /// <summary>
        /// Each endpoint has its own binding configuration and the other one is listed first, so
        /// choosing by position would fail both asserts.
        /// </summary>
        private const string Config = @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <system.serviceModel>
    <bindings>
      <basicHttpBinding>
        <binding name=""Other"" maxReceivedMessageSize=""111"" />
        <binding name=""Mine"" maxReceivedMessageSize=""12345"" />
      </basicHttpBinding>
    </bindings>
    <client>
      <endpoint address=""http://127.0.0.1:9/Pe"" binding=""basicHttpBinding"" bindingConfiguration=""Other""
                contract=""ActionServiceReference.IPEService"" name=""Pe"" />
      <endpoint address=""http://127.0.0.1:9/Clerk"" binding=""basicHttpBinding"" bindingConfiguration=""Mine""
                contract=""ActionServiceReference.IClerkActionsExAd"" name=""Clerk"" />
    </client>
  </system.serviceModel>
</configuration>";

        [Fact]
        public void EndpointOfTheContractComesFromTheGivenFile()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, Config);
            try
            {
                // Only the factory's endpoint is inspected and no channel is opened, so nothing
                // needs to listen at these addresses.
                var factory = new CustomClientChannel<IClerkActionsExAd>(path);

                Assert.Equal("http://127.0.0.1:9/Clerk", factory.Endpoint.Address.Uri.ToString());
                Assert.Equal(12345, ((BasicHttpBinding)factory.Endpoint.Binding).MaxReceivedMessageSize);
            }
            finally
            {
                // The temp file is removed even when an assert fails.
                File.Delete(path);
            }
        }
    }
}
