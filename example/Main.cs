using System;

/// <summary>
/// dotnet run --project example -- SCENE [--seed N] [--edit] [--variant N], then commands on
/// standard input, one a line.
/// </summary>
public static class Play
{
    public static int Main(string[] args)
    {
        string scene = null;
        int seed = 0, variant = 0;
        bool edit = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--seed" && i + 1 < args.Length) seed = int.Parse(args[++i]);
            else if (args[i] == "--variant" && i + 1 < args.Length) variant = int.Parse(args[++i]);
            else if (args[i] == "--edit") edit = true;
            else scene = args[i];
        }
        if (scene == null || !Host.Scenes.ContainsKey(scene))
        {
            Console.WriteLine((scene == null ? "No scene given" : "Unknown scene " + scene) + ". Scenes: " + string.Join(", ", Host.Scenes.Keys));
            Console.WriteLine("Commands: " + string.Join(", ", Host.Commands));
            return 1;
        }
        Host host = new Host(scene, seed, edit, variant);
        string line;
        while (host.Result == null && (line = Console.ReadLine()) != null)
        {
            try
            {
                string output = host.Execute(line);
                if (output.Length > 0) Console.WriteLine(output);
            }
            catch (HostException e)
            {
                Console.WriteLine(e.Message);
            }
        }
        Console.WriteLine(host.Result == null ? "No result: the game goes on." : "Result: " + host.Result);
        return 0;
    }
}
