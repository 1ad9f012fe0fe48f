using System;
using System.Collections;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using ClerkLibrary.ActionServiceReference;
using ClerkLibrary.Common;
using QueueServer;
using Xunit;

namespace ClerkLibrary.Tests
{
    /// <summary>
    /// The queue server stand-in, hosted once for the "QueueServer" collection at the addresses of
    /// ClerkLibrary.dll.config, with its organisation checked through ActionService.
    /// </summary>
    public class QueueServerFixture : IDisposable
    {
        public const string OrgName = "Тестовая организация", OrgGuid = "{6f1c2a8e-4b7d-4e1a-9c3b-2d5e8f7a1b90}";

        public QueueServerHost Host { get; private set; }

        public QueueServerFixture()
        {
            RegisterContractsForMono();
            Host = new QueueServerHost();
            ActionService.Instance().CheckOrganisationGuid(OrgGuid);
        }

        /// <summary>The seed state again, and the organisation guid set.</summary>
        public QueueService Reset()
        {
            Host.Service.Reset();
            ActionService.Instance().CheckOrganisationGuid(OrgGuid);
            return Host.Service;
        }

        /// <summary>
        /// Mono's WCF finds the contract of a config endpoint (new PEServiceClient()) by scanning the types
        /// of every loaded assembly, which fails on ClerkLibrary's WPF types: its cache gets the contracts first.
        /// </summary>
        private static void RegisterContractsForMono()
        {
            var wcf = typeof(ChannelFactory).Assembly;
            var entry = wcf.GetType("System.ServiceModel.Configuration.NamedConfigType");
            if (entry == null)
                return;
            var cache = (IList)wcf.GetType("System.ServiceModel.Configuration.ConfigUtil")
                .GetField("cached_named_config_types", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            foreach (var contract in new[] { typeof(IPEService), typeof(IStatusOfEndpoint) })
            {
                object named = Activator.CreateInstance(entry, true);
                entry.GetProperty("Category").SetValue(named, Enum.Parse(entry.GetProperty("Category").PropertyType, "Contract"));
                entry.GetProperty("Name").SetValue(named, contract.GetCustomAttribute<ServiceContractAttribute>().ConfigurationName);
                entry.GetProperty("Type").SetValue(named, contract);
                cache.Add(named);
            }
        }

        public static bool WaitFor(Func<bool> done)
        {
            var until = DateTime.Now.AddSeconds(10);
            while (!done() && DateTime.Now < until)
                Thread.Sleep(50);
            return done();
        }

        public void Dispose()
        {
            Host.Dispose();
        }
    }

    [CollectionDefinition("QueueServer")]
    public class QueueServerCollection : ICollectionFixture<QueueServerFixture>
    {
    }
}
