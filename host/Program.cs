// The start: dotnet run --project host -- [--data DIR] [--seed N]. Reads commands one a line from
// stdin (see GameHost.Run) and prints what the screen shows after each.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = "data";
        int? seed = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--data") data = args[i + 1];
            else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
            else
            {
                Console.Error.WriteLine("usage: Host [--data DIR] [--seed N]");
                return 2;
            }
        }

        var host = new GameHost(data, seed);
        string line;
        while (!host.HasQuit && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            Console.Write(host.Run(line));
        }
        return 0;
    }
}
