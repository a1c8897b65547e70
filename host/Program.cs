using System;

/// <summary>
/// The console start: sets the game up at its first scene, then runs one typed command a line
/// from standard input until the input ends, `quit` is typed or the game asks to quit.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string dataFolder = args.Length > 0 ? args[0] : "data";
        string startScene = args.Length > 1 ? args[1] : "PF_MainMenu";
        Console.Write(GameHost.Start(dataFolder, startScene));

        string line;
        int shown = 0;
        while (!GameHost.Finished && (line = Console.ReadLine()) != null)
        {
            Console.Write(GameHost.Execute(line));
            // What the game threw (Unity logs it and goes on) goes to the error output.
            for (; shown < UnityEngine.Engine.Exceptions.Count; shown++)
                Console.Error.WriteLine(UnityEngine.Engine.Exceptions[shown]);
        }
        return 0;
    }
}
