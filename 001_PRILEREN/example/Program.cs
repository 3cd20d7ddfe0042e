using System;
using System.Threading;
using PRILEREN;

// Usage: PrilerenExample.exe [host] [port] [readerId] [commandId] [parameter]
// Connects to a reader (stubs/ReaderSimulator on 127.0.0.1:55555 by default), sends one command
// with Reader.SendData, prints the reply, then prints what the reader sends for five seconds.
class Program
{
    static int Main(string[] args)
    {
        string host = args.Length > 0 ? args[0] : "127.0.0.1";
        int port = args.Length > 1 ? int.Parse(args[1]) : 55555;
        byte readerId = args.Length > 2 ? byte.Parse(args[2]) : (byte)150;
        byte commandId = args.Length > 3 ? byte.Parse(args[3]) : (byte)10;
        string parameter = args.Length > 4 ? args[4] : "";

        ReaderManager manager = new ReaderManager();
        manager.OnConnected += reader => Console.WriteLine("OnConnected " + reader.Name);
        manager.OnDisconnected += reader => Console.WriteLine("OnDisconnected " + reader.Name);
        manager.OnReceviceText += (reader, id, text) => Console.WriteLine("OnReceviceText " + reader.Name + " reader " + id + ": " + text);

        if (!manager.Connect(host, port))
        {
            Console.WriteLine("could not connect to " + host + ":" + port);
            return 1;
        }
        string reply;
        bool ok = manager.Readers[0].SendData(readerId, commandId, parameter, out reply, 500);
        Console.WriteLine("SendData " + ok + ": " + reply);
        Thread.Sleep(5000);
        manager.Close();
        return ok ? 0 : 1;
    }
}
