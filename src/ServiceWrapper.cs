using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the WCF channel of a service contract from the calling program's configuration file.
    /// </summary>
    public class ServiceWrapper<T>
    {
        // <param name="valueA">IDENTIFICADOR DE BASE DE DATOS: the name of the client endpoint
        // (system.serviceModel/client/endpoint) that gives the binding and the base address</param>
        // <param name="valueB">IDENTIFICADOR DE COD_PROG: the last segment of the service's
        // address under that endpoint's address</param>
        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(valueA);
            string address = factory.Endpoint.Address.Uri.AbsoluteUri.TrimEnd('/') + "/" + valueB;
            Channel = factory.CreateChannel(new EndpointAddress(address));
        }

        public T Channel { get; private set; }
    }
}
