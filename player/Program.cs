// The start: does the host's part of loading the game (build scenes, Resources, prefabs and data
// assets, see Scenes.cs), loads scene 0 and runs the frame loop, taking typed commands from
// standard input in place of the touch screen and the scene's buttons.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Scenes.Register();
            SceneManager.LoadScene(0);
            Engine.Run(Engine.FrameTime);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                if (line == "quit")
                {
                    break;
                }
                try
                {
                    Commands.Execute(line);
                }
                catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidOperationException)
                {
                    Console.WriteLine("? " + e.Message);
                }
            }
            return 0;
        }
    }
}
