// The start: plays the Unity player's part. Builds a scene on the engine stand-in, then reads commands from
// standard input until `quit`, the end of input, or Application.Quit.
using System;
using System.IO;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int scene = 0;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--config-db": Scenes.configDbUrl = args[++i]; break;
                    case "--translations-url": Localisation.WEB_URL = args[++i]; break;
                    case "--offline": Application.internetReachability = NetworkReachability.NotReachable; break;
                    default:
                        if (!int.TryParse(args[i], out scene) || scene < 0 || scene > 2)
                        {
                            Console.Error.WriteLine("usage: player [0|1|2] [--config-db URL] [--translations-url URL] [--offline]");
                            return 2;
                        }
                        break;
                }
            }
            Application.dataPath = FindSource();
            Application.persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".hog-player");
            Boot(scene);
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
                if (!Commands.Run(line)) break;
            return 0;
        }

        /// <summary>A fresh start: new shared assets, every object cleared, the scene built.</summary>
        public static void Boot(int scene)
        {
            Scenes.gameSo = ScriptableObject.CreateInstance<GameSO>();
            Scenes.gameSo.name = "GameSO";
            Scenes.totalAndFound = ScriptableObject.CreateInstance<TotalAndFoundSO>();
            Scenes.totalAndFound.name = "TotalAndFound";
            Engine.SceneBuilder = Scenes.Build;
            Engine.Boot(scene);
        }

        /// <summary>The src/ folder beside the player, which holds Resources/.</summary>
        public static string FindSource()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                if (Directory.Exists(Path.Combine(dir.FullName, "src", "Resources")))
                    return Path.Combine(dir.FullName, "src");
            throw new DirectoryNotFoundException("src/Resources not found above " + AppContext.BaseDirectory);
        }
    }
}
