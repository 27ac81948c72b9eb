// Stand-in for the Kactus application server: hosts the IKEdCobjeWCF contract on loopback.
using System;
using System.ServiceModel;
using System.Threading;
using KEdCobjeBD.ServiceReference;

namespace KactusAppServer
{
    public static class Program
    {
        public static ServiceHost Open(int port)
        {
            ServiceHost host = new ServiceHost(typeof(KactusAppService));
            host.AddServiceEndpoint(typeof(IKEdCobjeWCF), new NetTcpBinding(SecurityMode.Transport), "net.tcp://127.0.0.1:" + port + "/IKEdCobjeWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            ServiceHost host = Open(int.Parse(args[0]));
            Console.WriteLine("Kactus application server (stand-in) listening on " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
