// Plain stand-in for the KC service. The real KC service commands the key cabinets and is not
// rebuilt here. This program only hosts the site's own IKCServiceInterface contract (compiled in
// from src/NorneRia/KCServiceInterface) on net.tcp://localhost:9998/ (or the port given as the
// first argument), duplex with SessionMode.Required, and writes each call it receives, with its
// arguments, as one line to standard output. It does nothing else.
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using NorneRia.KCServiceInterface;

namespace KCService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class KCServiceStandIn : IKCServiceInterface
    {
        static readonly object _lock = new object();

        static void Write(string line)
        {
            lock (_lock)
            {
                Console.Out.WriteLine(line);
                Console.Out.Flush();
            }
        }

        public bool Subscribe(string username, string password)
        {
            Write("Subscribe username=" + username + " password=" + password);
            return true;
        }

        public Task<bool> SubscribeAsync(string username, string password)
        {
            return Task.FromResult(Subscribe(username, password));
        }

        public void Unsubscribe()
        {
            Write("Unsubscribe");
        }

        public Task UnsubscribeAsync()
        {
            Unsubscribe();
            return Task.FromResult(0);
        }

        public void RemoteRelease(int keyconductorID, int solvirioID, int userID, byte reasonCode)
        {
            Write("RemoteRelease keyconductorID=" + keyconductorID + " solvirioID=" + solvirioID + " userID=" + userID + " reasonCode=" + reasonCode);
        }

        public Task RemoteReleaseAsync(int keyconductorID, int solvirioID, int userID, byte reasonCode)
        {
            RemoteRelease(keyconductorID, solvirioID, userID, reasonCode);
            return Task.FromResult(0);
        }

        public void EmergencyRelease(int keyconductorID, int userID, byte reasonCode)
        {
            Write("EmergencyRelease keyconductorID=" + keyconductorID + " userID=" + userID + " reasonCode=" + reasonCode);
        }

        public Task EmergencyReleaseAsync(int keyconductorID, int userID, byte reasonCode)
        {
            EmergencyRelease(keyconductorID, userID, reasonCode);
            return Task.FromResult(0);
        }

        public void Ping()
        {
            Write("Ping");
        }

        public Task PingAsync()
        {
            Ping();
            return Task.FromResult(0);
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : "9998";
            string address = "net.tcp://localhost:" + port + "/";

            ServiceHost host = new ServiceHost(typeof(KCServiceStandIn));
            host.AddServiceEndpoint(typeof(IKCServiceInterface), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            Console.Out.WriteLine("KC service stand-in listening on " + address);
            Console.Out.Flush();

            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
