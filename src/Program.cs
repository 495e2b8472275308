/*
 * Turns the command line into settings on a FileSyncer and starts a run only if its settings check
 * passes; otherwise it prints the usage line. A switch that takes a value counts as a switch only
 * when a value follows it. Otherwise it becomes the settings file name, like any unknown word, so
 * the last such word wins.
 */
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        FileSyncer syncer = new FileSyncer();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "-mode" && i + 1 < args.Length)
            {
                // ++i consumes the value, so the next pass does not take it as the file name.
                syncer.modeOverride = args[++i];
            }
            else if (args[i] == "-source" && i + 1 < args.Length)
            {
                syncer.sourceDirOverride = args[++i];
            }
            else if (args[i] == "-target" && i + 1 < args.Length)
            {
                syncer.targetDirOverride = args[++i];
            }
            else if (args[i] == "-local" && i + 1 < args.Length)
            {
                syncer.localDirOverride = args[++i];
            }
            else if (args[i] == "-norecursion")
            {
                syncer.disableRecursion = true;
            }
            else if (args[i] == "-batch")
            {
                RunMode.Batch = true;
            }
            else
            {
                syncer.configFileName = args[i];
            }
        }
        if (syncer.ValidateSettings())
        {
            syncer.RunSync();
        }
        else
        {
            Console.WriteLine("Usage: FileSyncer SETTINGS [-mode M] [-source DIR] [-target PATH] [-local DIR] [-norecursion] [-batch]");
        }
    }
}
