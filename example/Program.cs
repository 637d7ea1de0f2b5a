using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PELDATOR.Example
{
    /// <summary>
    /// The host's part: registers scene 0, loads it and plays it from typed commands.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Scene0.Register();
            SceneManager.LoadScene(0);
            Player.Run(Console.In);
        }
    }
}
