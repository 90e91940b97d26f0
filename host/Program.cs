/*
 * Reads the command line, chooses where commands come from, starts the game with Host.Start, then
 * passes the reader and standard output to Host.Run. Exit code is 0 after a run, 2 for bad
 * arguments or a missing command file, and 1 when starting throws.
 */
using System;
using System.IO;

// The start: dotnet run --project host -- [--save DIR] [FILE]
// Loads the Splash scene, then runs the commands of FILE (standard input without FILE).
public static class Program
{
    const string Usage = "usage: Host [--save DIR] [FILE]   (commands: wait S, click PATH, swipe ROW COL up|down|left|right, tap [ROW COL], key escape, seed N, show)";

    public static int Main(string[] args)
    {
        string saveDir = null;
        string file = null;
        for (int n = 0; n < args.Length; n++)
        {
            // --save takes the next argument. A --save with nothing after it falls through to the
            // usage error, because it starts with "--".
            if (args[n] == "--save" && n + 1 < args.Length)
            {
                saveDir = args[++n];
            }
            else if (args[n] == "--help" || args[n] == "-h")
            {
                Console.WriteLine(Usage);
                return 0;
            }
            else if (file == null && !args[n].StartsWith("--"))
            {
                file = args[n];
            }
            else
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
        }

        TextReader input = Console.In;
        if (file != null)
        {
            // The file is checked before the game starts, so a missing file never starts a scene.
            if (!File.Exists(file))
            {
                Console.Error.WriteLine("no such command file: " + file);
                return 2;
            }
            input = File.OpenText(file);
        }

        try
        {
            Host.Start(saveDir);
        }
        catch (DirectoryNotFoundException e)
        {
            Console.Error.WriteLine(e.Message);
            return 1;
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("the game failed to start: " + e);
            return 1;
        }
        Host.Run(input, Console.Out);
        input.Dispose();
        return 0;
    }
}
