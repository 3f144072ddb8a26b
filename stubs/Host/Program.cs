// Stand-in for the Silverlight plug-in's start: reads commands from standard input until it ends.
using System;

namespace SilverlightHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            PluginHost host = new PluginHost();
            host.Start(() => new OnlineGame.App());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.Out.Write(host.Execute(line));
                Console.Out.Flush();
            }
            host.Dispose();
            // A fight's worker thread may still be waiting for a command; the plug-in's end ends it.
            Environment.Exit(0);
            return 0;
        }
    }
}
