using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// The host's part: loads scene 0 (which loads the game), then runs one command a line from standard
    /// input until it ends or says quit, and saves on the way out as the application would.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Host.OnLog += line => Console.WriteLine("log: " + line);
            Host.SetPrefsFile(args.Length > 0 ? args[0] : "game.prefs.json");
            Start();
            Commands.Run("wait 1");
            Console.WriteLine(Commands.Help);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                string output;
                try
                {
                    output = Commands.Run(line);
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is InvalidCastException)
                {
                    output = "cannot do that: " + e.Message + Environment.NewLine + Commands.Help;
                }
                if (output.Length > 0)
                {
                    Console.WriteLine(output);
                }
            }
            Commands.Run("quit");
        }

        /// <summary>Registers the scenes and asks for scene 0; the next frames load it, then the game.</summary>
        public static void Start()
        {
            Scenes.Register();
            SceneManager.LoadScene(0);
        }
    }
}
