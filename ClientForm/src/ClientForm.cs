using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.IO;

namespace DORVANEX
{
    /////////////////////////////////////////////////////////////////////
    // Clients of server Remoting classes may have arbitrary life times.
    // They ask server Machine2 for a reference to it's local Remotable.
    // That reference is returned as an instance of a proxy class.  Then
    // all communication between client Machine1 and server Machine2 is
    // through the proxy.
    //
    class client
    {
        public string serverPath = @"../../../serverFileStorage";
        private string clientPath = @"../../../clientFileStorage";
        public Remotable proxy;
    ///////////////////////////////////////////////////////////////////
        // - communication method called by the form sets up channels
        // 
        // GOALS: 
        // 1. Client and Server want to communicate through Remote Methods
        //    defined in "Remotable.cs"
        //
        // 2. Client wants to instantiate a serverObj of type Remotable
        //    that lives on the Server.  It doesn't have one, so it gets
        //    a proxy object that lives on the Client and implements all
        //    the public methods of type Remotable that live on the Server.
        //    The proxy knows how to use channels to do all the message
        //    passing for marshalling and unmarshalling both directions.
        //    Client operates on the proxy object.
        //
        //  - Client has to use TCP channels to send messages.
        //
        //  - Client has to register the channel it uses, which allows 
        //    TCP to transmit messages.
        //
        public void SetUpChannel()
        {
        /*
            * This causes the compiler to construct a channel that uses the TCP communication protocol.
            * It specifies port 8086 on the client side.
            * */
            TcpChannel chan = new TcpChannel(8086);
            /*
             *This registers the TCP channel so that messages can be piped thru to the appropriate 
             * location. 
             * */
            ChannelServices.RegisterChannel(chan);
        }
    ////////////////////////////////////////////////////
        public void ActivateRemoteObject(string machine, int port)
        {
            string path = "tcp://" + machine + ":" + port.ToString() + "/RemotableObj";
            proxy = (Remotable)Activator.GetObject(
                    typeof(Remotable), path);
            if (proxy == null)
                Console.WriteLine("can't activate object");
        }
   /////////////////////////////////////////////////
        // Here's where the Client uses the proxy to get
        // a server-side list of available filenames.
        public string[] GetAvailableFiles()  
        {
            return proxy.RequestFileNames(serverPath);
        }
        
    /////////////////////////////////////////////////////
        // Here's where the Client uses the proxy to request
        // a particular file from the server-side, passing
        // a WriteBack object along with the request.
        // 
        public string GetFile(string path, string file)
        {
            try
            {
                WriteBack wb = new WriteBack();
                return proxy.RequestFile(path,file,wb);
            }
            catch(Exception e)
            {
                MessageBox.Show(e.Message);
                return "";
            }
        }
    }

    /// <summary>
    /// Same old lame Client GUI.
    /// </summary>
    public class Form1 : System.Windows.Forms.Form
    {
        public Form1()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing)
            {
                if (components != null) 
                {
               	    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

    #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            listBox1 = new System.Windows.Forms.ListBox();
            splitter1 = new System.Windows.Forms.Splitter();
            panel1 = new System.Windows.Forms.Panel();
            button3 = new System.Windows.Forms.Button();
            textBox1 = new System.Windows.Forms.TextBox();
            button2 = new System.Windows.Forms.Button();
            button1 = new System.Windows.Forms.Button();
            listBox2 = new System.Windows.Forms.ListBox();
            panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // listBox1
            // 
            listBox1.Dock = System.Windows.Forms.DockStyle.Top;
            listBox1.Name = "listBox1";
            listBox1.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            listBox1.Size = new System.Drawing.Size(312, 212);
            listBox1.TabIndex = 0;
            listBox1.DoubleClick += new System.EventHandler(this.listBox1_DoubleClick);
            listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
            // 
            // splitter1
            // 
            splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            splitter1.Location = new System.Drawing.Point(0, 212);
            splitter1.Name = "splitter1";
            splitter1.Size = new System.Drawing.Size(312, 8);
            splitter1.TabIndex = 1;
            splitter1.TabStop = false;
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.Color.AliceBlue;
            panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                            button3,
                                                                            textBox1,
                                                                            button2,
                                                                            button1
                                                                        });
            panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            panel1.Location = new System.Drawing.Point(0, 381);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(312, 152);
            panel1.TabIndex = 3;
            // 
            // button3
            // 
            button3.Location = new System.Drawing.Point(168, 112);
            button3.Name = "button3";
            button3.Size = new System.Drawing.Size(104, 23);
            button3.TabIndex = 3;
            button3.Text = "connect";
            button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // textBox1
            // 
            textBox1.Location = new System.Drawing.Point(32, 112);
            textBox1.Name = "textBox1";
            textBox1.Size = new System.Drawing.Size(120, 20);
            textBox1.TabIndex = 2;
            textBox1.Text = "textBox1";
            // 
            // button2
            // 
            button2.BackColor = System.Drawing.Color.AliceBlue;
            button2.Location = new System.Drawing.Point(32, 64);
            button2.Name = "button2";
            button2.Size = new System.Drawing.Size(248, 23);
            button2.TabIndex = 1;
            button2.Text = "Clear Transfered List (won\'t delete files)";
            button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            button1.BackColor = System.Drawing.Color.AliceBlue;
            button1.Location = new System.Drawing.Point(32, 24);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(248, 23);
            button1.TabIndex = 0;
            button1.Text = "Transfer Selection";
            button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // listBox2
            // 
            listBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            listBox2.Location = new System.Drawing.Point(0, 220);
            listBox2.Name = "listBox2";
            listBox2.Size = new System.Drawing.Size(312, 160);
            listBox2.TabIndex = 4;
            // 
            // Form1
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.ClientSize = new System.Drawing.Size(312, 533);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          listBox2,
                                                                          panel1,
                                                                          splitter1,
                                                                          listBox1});
            this.Name = "Form1";
            this.Text = "SingleCall, Pass by Ref, Remoting Client";
            this.Load += new System.EventHandler(this.Form1_Load);
            panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    #endregion

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        /// 
        [STAThread]
        private static void Main()
        {
            Application.Run(new Form1());
        }
        private void Form1_Load(object sender, System.EventArgs e)
        {
        textBox1.Text = "localhost";
        }
        private void listBox1_SelectedIndexChanged(object sender, System.EventArgs e)
        {

        }
    //////////////////////////////////////////////////////////////////////////
    //  - request the double-clicked file from Machine2
    //  - show the result in the transferred list
    private void listBox1_DoubleClick(object sender, System.EventArgs e)
        {
                ListBox lb = (ListBox)sender;// event sender is a ListBox
                string name = (string)(lb.SelectedItem);
                if (name == null || clnt == null)
                    return;
                name = clnt.GetFile(clnt.serverPath, name);
                listBox2.Items.Add(name);
        }
        private void listBox2_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }
    //////////////////////////////////////////////////////////////////
    //  Gather names of all selected files from the server, then
    //  request each selected file from the server
    //
        private void button1_Click(object sender, System.EventArgs e)
        {
            ArrayList selList = new ArrayList();
            for (int i = 0; i < listBox1.Items.Count; i++)
            {
                if (listBox1.GetSelected(i) == true)
                {
                    selList.Add(listBox1.Items[i]);
                }
            }
            string name;
            foreach(string path in selList)
            {
                name = clnt.GetFile(clnt.serverPath, path);
                listBox2.Items.Add(name);
            }
        }
    /////////////////////////////////////////////
        // Simply clears the list of downloaded (and selected) files
        // the User sees on screen.
        private void button2_Click(object sender, System.EventArgs e)
        {
            for (int i = listBox2.Items.Count, j = 0; j < i; j++)
            {
                listBox2.Items.RemoveAt(0);
            }
        }
    //////////////////////////////////////////////////
        // If the Client has not yet connected to the server-side
        // Remoting services:
        //
        // - create a client instance
        // - set up channel and get proxy
        // - use proxy to get list of file names from server-side
        // - display filenames on GUI
        //
        private bool connected = false;
        private void button3_Click(object sender, System.EventArgs e)
        {
            if (connected == false)
            {
                clnt = new client();
                try
                {
                        if (ChannelServices.GetChannel("tcp") == null)
                            clnt.SetUpChannel();
                        clnt.ActivateRemoteObject(textBox1.Text, 8085);
                        // check to be sure we got the Remote Reference
                        if (clnt.proxy == null)
                        {
                            MessageBox.Show(" -- Could not construct communication proxy -- ");
                        }
                        else
                        {
                            string[] fileNames = clnt.GetAvailableFiles();
                            foreach (string path in fileNames)
                            {
                                listBox1.Items.Add(Path.GetFileName(path));
                            }
                            connected = true;
                            button3.Enabled = false;
                        }
                }
                catch (Exception exp)
                {
                    MessageBox.Show(exp.Message);
                    MessageBox.Show(" -- Could not locate server -- ");
                }
            }
        }

        // declared and created on the GUI thread,
        // then visible as a GUI resource on all threads
        //      
        private System.Windows.Forms.ListBox listBox1;
        private client clnt;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ListBox listBox2;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button button3;
        private Remotable proxy;

        private System.ComponentModel.Container components = null;

    }
}
