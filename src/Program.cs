/*
 * Self-hosts the service over plain HTTP with BasicHttpBinding at a fixed localhost:8080 address.
 * The main thread then sleeps forever, so the host stays open until the process is killed.
 */
using System;
using System.ServiceModel;
using System.Threading;

namespace SelbeVel
{
    class Program
    {
        static void Main()
        {
            var address = new Uri("http://localhost:8080/CGLocatorAppAuthenticationService.svc");
            using (var host = new ServiceHost(typeof(CGLocatorAppAuthenticationService), address))
            {
                host.AddServiceEndpoint(typeof(ICGLocatorAppAuthenticationService), new BasicHttpBinding(), "");
                host.Open();
                Console.WriteLine("Listening on " + address);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
