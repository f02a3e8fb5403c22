/*
 * Connects a console program to a remote object over .NET Remoting and asks it for file names and
 * one file. Main sets up a TCP channel, gets a proxy to the object at localhost port 8085, and
 * lists the names returned for a lookup path. It then requests one file, passing a WriteBack
 * instance along. Any exception from these calls is reported as the server being unreachable.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.IO;

namespace DORVANEX
{
    class client
    {
        Remotable proxy;

        void SetUpChannel()
        {
            // Listens on 8086, a different port from the server's 8085, so both can run on one
            // host.
            TcpChannel channel = new TcpChannel(8086);
            ChannelServices.RegisterChannel(channel);
        }
        void ActivateRemoteObject()
        {
            // GetObject builds a proxy without contacting the server, so an absent server usually
            // shows up as an exception on the first call rather than as null here.
            proxy = (Remotable)Activator.GetObject(
              typeof(DORVANEX.Remotable),
              "tcp://localhost:8085/RemotableObj"
            );
            if (proxy == null)
              Console.WriteLine("can't activate object");
        }
        static void title(string title)
        {
            // A 5-character title gives 7 '=' signs, which are then indented two spaces.
            string lines = new string('=', title.Length + 2);
            lines = "  " + lines;
            Console.WriteLine('\n');
            Console.WriteLine(lines);
            Console.WriteLine("   " + title);
            Console.WriteLine(lines);
            Console.WriteLine('\n');
        }
        static void Main(string[] args)
        {
            title("File Serving using Remote object with Pass-By-Ref Function Param");

            client cli = new client();
            try
            {
                cli.SetUpChannel();
                cli.ActivateRemoteObject();
                if (cli.proxy == null)
                {
                    Console.WriteLine(" -- Could not locate server -- ");
                    return;
                }
                Console.WriteLine("\n  calling remote object");
                string lookupPath = "../..";
                string[] filenames = cli.proxy.RequestFileNames(lookupPath);
                foreach(var filename in filenames)
                {
                  // Only the last path segment is printed.
                  string bareFileName = Path.GetFileName(filename);
                  Console.Write("\n  {0}", bareFileName);
                }

                string searchFileName = "AssemblyInfo.cs";
                WriteBack wb = new WriteBack();
                // Only the returned name is printed here.
                string receivedFileName = cli.proxy.RequestFile(lookupPath, searchFileName, wb);

                Console.Write("\n\n  client received file \"{0}\"\n\n", receivedFileName);


            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                Console.WriteLine("\n\n -- Could not locate server -- \n\n");
            }
        }
    }
}
