// The start: dotnet run --project host -- [--data DIR] [--seed N] [--screen WxH]
// [--remote-config unity|firebase]. Reads commands one a line from stdin (see GameHost.Run) and
// prints what the screen shows after each.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = "data";
        int? seed = null;
        int width = 1080, height = 1920;
        var source = RemoteConfigSource.UNITY;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--data") data = args[i + 1];
            else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
            else if (args[i] == "--screen" && args[i + 1].Contains('x'))
            {
                string[] size = args[i + 1].Split('x');
                width = int.Parse(size[0]);
                height = int.Parse(size[1]);
            }
            else if (args[i] == "--remote-config" && (args[i + 1] == "unity" || args[i + 1] == "firebase")) source = Enum.Parse<RemoteConfigSource>(args[i + 1], true);
            else
            {
                Console.Error.WriteLine("usage: Host [--data DIR] [--seed N] [--screen WxH] [--remote-config unity|firebase]");
                return 2;
            }
        }

        var host = new GameHost(data, seed, source, width, height);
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
