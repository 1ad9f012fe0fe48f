using System;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;

namespace ClerkLibrary.Common
{
    /// <summary>
    /// A channel factory whose endpoint comes from a configuration file of its own, such as
    /// ClerkLibrary.dll.config, instead of from the host program's config. The client endpoint
    /// whose contract is T's configuration name gives the address, the binding and the binding's
    /// configuration.
    /// </summary>
    public class CustomClientChannel<T> : ChannelFactory<T>
    {
        private readonly string _configurationPath;

        public CustomClientChannel(string configurationPath) : base(typeof(T))
        {
            _configurationPath = configurationPath;
            InitializeEndpoint((string)null, null);
        }

        /// <summary>
        /// Under Mono the base constructor already calls this, before the path is set; the plain
        /// description is kept then, and the constructor asks again once the path is known.
        /// </summary>
        protected override ServiceEndpoint CreateDescription()
        {
            ServiceEndpoint serviceEndpoint = base.CreateDescription();
            if (_configurationPath == null)
                return serviceEndpoint;

            var fileMap = new ExeConfigurationFileMap { ExeConfigFilename = _configurationPath };
            Configuration config = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
            ServiceModelSectionGroup serviceModel = ServiceModelSectionGroup.GetSectionGroup(config);

            ChannelEndpointElement selected = null;
            foreach (ChannelEndpointElement endpoint in serviceModel.Client.Endpoints)
            {
                if (endpoint.Contract == serviceEndpoint.Contract.ConfigurationName)
                {
                    selected = endpoint;
                    break;
                }
            }
            if (selected == null)
                throw new InvalidOperationException(string.Format("No client endpoint for contract {0} in {1}.",
                                                                  serviceEndpoint.Contract.ConfigurationName, _configurationPath));

            serviceEndpoint.Binding = CreateBinding(selected.Binding, selected.BindingConfiguration, serviceModel);
            serviceEndpoint.Address = new EndpointAddress(selected.Address);
            return serviceEndpoint;
        }

        private static Binding CreateBinding(string bindingName, string configurationName, ServiceModelSectionGroup serviceModel)
        {
            BindingCollectionElement collection = serviceModel.Bindings[bindingName];
            var binding = (Binding)Activator.CreateInstance(collection.BindingType);
            foreach (IBindingConfigurationElement element in collection.ConfiguredBindings)
            {
                if (element.Name == configurationName)
                {
                    element.ApplyConfiguration(binding);
                    break;
                }
            }
            return binding;
        }
    }
}
