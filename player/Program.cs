// The start: does the host's part of loading the game (build scenes, Resources, prefabs and data
// assets, see Scenes.cs), loads scene 0 and runs the frame loop, taking typed commands from
// standard input in place of the touch screen and the scene's buttons. Options for the server
// stand-in: --offline (unreachable), --supported-versions A,B (the game config's app versions);
// for the remote settings service: --remote-settings KEY=VALUE,KEY=VALUE (fetched after the start).
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
using GameSparks.StandIn;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Scenes.Register();
            Dictionary<string, string> remote = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--offline")
                {
                    GS.StandInOffline = true;
                }
                else if (args[i] == "--supported-versions" && i + 1 < args.Length)
                {
                    GsServer.State.gameConfig["supportedVersions"] = new JArray(args[++i].Split(','));
                }
                else if (args[i] == "--remote-settings" && i + 1 < args.Length)
                {
                    remote = args[++i].Split(',').Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1]);
                }
            }
            SceneManager.LoadScene(0);
            Engine.Run(Engine.FrameTime);
            if (remote != null)
            {
                RemoteSettings.StandInFetch(remote);
            }
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // `type` takes the rest of the line as typed, spaces at the ends included.
                string typed = line.TrimStart();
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
                    Commands.Execute(typed.StartsWith("type ") ? typed : line);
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
