/*
 * Runs the console client and Form1 end to end against a Server.exe launched as a separate
 * process, and checks both the listed names and that fetched bytes reach clientFileStorage
 * unchanged. The constructor wipes that folder before each test. Dispose unregisters every
 * remoting channel in this process and kills the server, so the next test can register its own
 * channels and port. StartServer blocks until the server prints its first line, which it writes
 * only after registering its channel and service.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Channels;
using System.Windows.Forms;
using Xunit;

namespace DORVANEX
{
    /////////////////////////////////////////////////////////////////////
    // Each job of both clients against the server in stubs/Server, run
    // one at a time, since the clients all listen on port 8086.
    //
    public class ClientTests : IDisposable
    {
        /// <summary>
        /// Climbs three folders from the test binaries: from tests/bin/Debug/ it reaches the folder
        /// holding Client, stubs and clientFileStorage.
        /// </summary>
        static string root = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "/../../..");
        static string store = Path.Combine(root, "clientFileStorage");
        static string served = Path.Combine(root, "stubs/serverFileStorage");
        Process server;

        public ClientTests()
        {
            // WriteBack uses the relative path ../../../clientFileStorage, so the current
            // directory must be the binaries' folder for that path to resolve to store.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            // Deleted recursively so the byte checks only see files written by the current test.
            if (Directory.Exists(store))
                Directory.Delete(store, true);
        }
        public void Dispose()
        {
            // A channel left registered would keep its port and name, so the next test's
            // registration would fail.
            foreach (IChannel chan in ChannelServices.RegisteredChannels)
                ChannelServices.UnregisterChannel(chan);
            if (server != null)
            {
                // Waiting for exit after Kill lets port 8085 be freed before the next test starts
                // a server.
                server.Kill();
                server.WaitForExit();
            }
        }
        static Process Run(string dir, string exe)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", exe);
            // Each executable runs from its own project's bin/Debug folder, and stdout is
            // redirected so tests can read what it prints.
            info.WorkingDirectory = Path.Combine(root, dir, "bin/Debug");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            return Process.Start(info);
        }
        void StartServer()
        {
            server = Run("stubs/Server", "Server.exe");
            // Discards the listening message; connecting before this line appears could find no
            // server.
            server.StandardOutput.ReadLine();
        }
        static T Find<T>(Form form, string name) where T : Control
        {
            // Searches nested controls too; a name with no match throws here instead of returning
            // null.
            return (T)form.Controls.Find(name, true)[0];
        }
        // Shows a Form1 as Main does and connects it to the server.
        Form1 Connect()
        {
            StartServer();
            Form1 form = new Form1();
            form.Show();
            Find<Button>(form, "button3").PerformClick();
            return form;
        }

        [Fact]
        public void ConsoleClientListsAndFetchesAssemblyInfo()
        {
            Process cli = Run("Client", "Client.exe");
            string output = cli.StandardOutput.ReadToEnd();
            // The first run has no server, so only the failure message is expected.
            Assert.Contains("-- Could not locate server --", output);

            StartServer();
            cli = Run("Client", "Client.exe");
            output = cli.StandardOutput.ReadToEnd();
            cli.WaitForExit();
            // Every file in the server project folder must appear in the output on its own line,
            // indented two spaces.
            foreach (string file in Directory.GetFiles(Path.Combine(root, "stubs/Server")))
                Assert.Contains("\n  " + Path.GetFileName(file), output);
            Assert.EndsWith("client received file \"AssemblyInfo.cs\"\n\n", output);
            Assert.Equal(File.ReadAllBytes(Path.Combine(root, "stubs/Server/AssemblyInfo.cs")),
                         File.ReadAllBytes(Path.Combine(store, "AssemblyInfo.cs")));
        }

        [Fact]
        public void FormConnectListsServerFiles()
        {
            // With the server down connect fails; its message boxes are closed,
            // then connect succeeds once the server is up.
            Form1 form = new Form1();
            form.Show();
            // A modal message box keeps pumping messages, so this timer still ticks and dismisses
            // it, letting PerformClick return.
            Timer closer = new Timer { Interval = 100 };
            // OpenForms is copied before closing because closing forms changes the collection; the
            // form under test is never closed.
            closer.Tick += (s, e) => { foreach (Form box in Application.OpenForms.Cast<Form>().ToArray())
                                           if (box != form) box.Close(); };
            closer.Start();
            Find<Button>(form, "button3").PerformClick();
            Assert.Empty(Find<ListBox>(form, "listBox1").Items);
            StartServer();
            Find<Button>(form, "button3").PerformClick();
            closer.Stop();
            Assert.Equal("localhost", Find<TextBox>(form, "textBox1").Text);
            Assert.Equal(new[] { "first.txt", "second.txt", "third.txt" },
                         Find<ListBox>(form, "listBox1").Items.Cast<string>().OrderBy(n => n));
            // After a successful connect the connect button is disabled.
            Assert.False(Find<Button>(form, "button3").Enabled);
        }

        [Fact]
        public void FormTransfersSelection()
        {
            Form1 form = Connect();
            ListBox files = Find<ListBox>(form, "listBox1");
            files.SetSelected(files.Items.IndexOf("first.txt"), true);
            files.SetSelected(files.Items.IndexOf("third.txt"), true);
            Find<Button>(form, "button1").PerformClick();
            Assert.Equal(new[] { "first.txt", "third.txt" },
                         Find<ListBox>(form, "listBox2").Items.Cast<string>().OrderBy(n => n));
            foreach (string file in new[] { "first.txt", "third.txt" })
                Assert.Equal(File.ReadAllBytes(Path.Combine(served, file)),
                             File.ReadAllBytes(Path.Combine(store, file)));
        }

        [Fact]
        public void FormTransfersDoubleClickedFile()
        {
            Form1 form = Connect();
            ListBox files = Find<ListBox>(form, "listBox1");
            files.SelectedItem = "second.txt";
            // OnDoubleClick is protected, so reflection raises DoubleClick without a real mouse.
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(files, new object[] { EventArgs.Empty });
            Assert.Equal(new[] { "second.txt" }, Find<ListBox>(form, "listBox2").Items.Cast<string>());
            Assert.Equal(File.ReadAllBytes(Path.Combine(served, "second.txt")),
                         File.ReadAllBytes(Path.Combine(store, "second.txt")));
        }

        [Fact]
        public void FormClearEmptiesListAndKeepsFiles()
        {
            Form1 form = Connect();
            ListBox files = Find<ListBox>(form, "listBox1");
            // Selects every listed file, transfers them all, then clears listBox2; the files
            // already written must still exist.
            for (int i = 0; i < files.Items.Count; i++)
                files.SetSelected(i, true);
            Find<Button>(form, "button1").PerformClick();
            Find<Button>(form, "button2").PerformClick();
            Assert.Empty(Find<ListBox>(form, "listBox2").Items);
            foreach (string file in Directory.GetFiles(served))
                Assert.True(File.Exists(Path.Combine(store, Path.GetFileName(file))));
        }

        [Fact]
        public void RequestOfMissingFileRaisesThroughProxy()
        {
            StartServer();
            client clnt = new client();
            clnt.SetUpChannel();
            clnt.ActivateRemoteObject("localhost", 8085);
            // File.ReadAllBytes fails on the server before WriteFile is reached, and the exception
            // crosses the proxy unchanged.
            Assert.Throws<FileNotFoundException>(
                () => clnt.proxy.RequestFile(clnt.serverPath, "missing.txt", new WriteBack()));
        }
    }
}
