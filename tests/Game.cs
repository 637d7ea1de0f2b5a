using System;
using System.IO;
using System.Linq;
using PELDATOR.Example;
using UnityEngine;
using Xunit;

// The tests share the stand-in's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELDATOR.Tests
{
    /// <summary>
    /// Plays the example's scene 0 from typed commands and returns the printed lines.
    /// </summary>
    public static class Game
    {
        public const string Start = "click Play\nclick Start\n";

        public static string PlaceSantuario(int x, int z) => $"click Santuario\nwait 3.1\nclick Santuario\nmouse {x} {z}\nwait 0.1\npress\n";

        public static string[] Play(string commands)
        {
            Time.timeScale = 1;
            Console.SetIn(new StringReader(commands));
            return Capture(Program.Main);
        }

        public static string[] More(string commands) => Capture(() => Player.Run(new StringReader(commands)));

        public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

        private static string[] Capture(Action run)
        {
            var output = new StringWriter();
            Console.SetOut(output);
            run();
            return output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
