/////////////////////////////////////////////////////////////////////
// Stand-in for the file-serving machine that the clients connect to:
// it serves Remotable as RemotableObj on TCP port 8085.
//
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Threading;

namespace DORVANEX
{
    class server
    {
        static void Main(string[] args)
        {
            // Full type filtering lets the client's WriteBack reference in.
            BinaryServerFormatterSinkProvider provider = new BinaryServerFormatterSinkProvider();
            provider.TypeFilterLevel = TypeFilterLevel.Full;
            IDictionary props = new Hashtable();
            props["port"] = 8085;
            ChannelServices.RegisterChannel(new TcpChannel(props, null, provider), false);
            RemotingConfiguration.RegisterWellKnownServiceType(
              typeof(Remotable), "RemotableObj", WellKnownObjectMode.SingleCall);
            Console.WriteLine("  server listens on port 8085");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
