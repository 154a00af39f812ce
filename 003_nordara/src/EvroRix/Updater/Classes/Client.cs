/*
 * Declares the updater's three-operation service contract and a client proxy that forwards each
 * call through ClientBase's Channel, which opens on first use. UpdateChecker builds the proxy from
 * its own binding and endpoint, while the string-based constructors take endpoint settings from
 * configuration. GetUpdateMap returns the semicolon-separated map text, and GetUpdateHash returns
 * a byte array.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace EvroRix.Updater.Classes {
    [ServiceContract]
    public interface IUpdateService {
        [OperationContract]
        byte[] GetUpdateHash(string project);
        [OperationContract]
        string GetUpdateInfo(string project);
        [OperationContract]
        string GetUpdateMap(string project);
    }

    public class UpdateServiceClient : System.ServiceModel.ClientBase<EvroRix.Updater.Classes.IUpdateService>, EvroRix.Updater.Classes.IUpdateService {
        public UpdateServiceClient() { }

        public UpdateServiceClient(string endpointConfigurationName) : base(endpointConfigurationName) { }

        public UpdateServiceClient(string endpointConfigurationName, string remoteAddress) : base(endpointConfigurationName, remoteAddress) { }

        public UpdateServiceClient(string endpointConfigurationName, EndpointAddress remoteAddress) : base(endpointConfigurationName, remoteAddress) { }

        public UpdateServiceClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) { }

        public byte[] GetUpdateHash(string project) => base.Channel.GetUpdateHash(project);

        public string GetUpdateInfo(string project) => base.Channel.GetUpdateInfo(project);

        public string GetUpdateMap(string project) => base.Channel.GetUpdateMap(project);
    }
}
