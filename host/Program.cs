// The engine's part, for a person at the console: dotnet run --project host [-- [--debug] [SCENE]]
using System;
using System.Linq;

public static class Program
{
    public static int Main(string[] args)
    {
        bool debug = args.Contains("--debug");
        string scene = args.FirstOrDefault(a => !a.StartsWith("--")) ?? "0";
        Session session = new Session(scene, debug, null, true);
        string line;
        while (!session.Quit && (line = Console.ReadLine()) != null)
            session.Do(line);
        return 0;
    }
}
