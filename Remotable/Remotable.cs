using System;
using System.IO;

namespace DORVANEX
{
    /////////////////////////////////////////////////////////////////////
    // Remotable lives on the server; clients reach it through a proxy.
    //
    public class Remotable : MarshalByRefObject
    {
        // The files in the server's folder path, as paths.
        public string[] RequestFileNames(string path)
        {
            return Directory.GetFiles(path);
        }
    ///////////////////////////////////////////////////////////////////
        // Reads file from the server's folder path and hands its bytes
        // back to the client through wb, which lives in the client.
        //
        public string RequestFile(string path, string file, WriteBack wb)
        {
            byte[] bytes = File.ReadAllBytes(Path.Combine(path, file));
            wb.WriteFile(file, bytes);
            return file;
        }
    }

    /////////////////////////////////////////////////////////////////////
    // Passed by reference, so WriteFile runs in the client's process and
    // stores the received file in the client's storage folder.
    //
    public class WriteBack : MarshalByRefObject
    {
        private string clientPath = @"../../../clientFileStorage";

        public void WriteFile(string file, byte[] bytes)
        {
            Directory.CreateDirectory(clientPath);
            File.WriteAllBytes(Path.Combine(clientPath, file), bytes);
        }
    }
}
