// Stand-in for the client program (救急指挥系统): it carries an assembly version for the
// updater to read, and when started it writes a line to client-started.txt beside it.
using System;
using System.IO;

static class Program
{
    static void Main()
    {
        File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "client-started.txt"), DateTime.Now + "\n");
    }
}
