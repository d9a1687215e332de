using System.IO;
using Example;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the example's scene on a save folder and signs a player in.
    /// </summary>
    public static class Game
    {
        public static string NewFolder() => Directory.CreateTempSubdirectory("cymero").FullName;

        public static Program Start(string folder = null)
        {
            var program = new Program(folder ?? NewFolder());
            program.Act("wait 0.1");
            return program;
        }

        /// <summary>A named player in the main menu.</summary>
        public static Program SignedIn(string login = "alice", string folder = null)
        {
            var program = Start(folder);
            program.Act("click XsollaLogin SignIn " + login);
            program.Act("type InputNickName " + login + "Nick");
            program.Act("click MainMenu(Clone) OnEnteringNickName");
            return program;
        }

        /// <summary>The exit window's yes: saves and quits.</summary>
        public static void Exit(Program program)
        {
            program.Act("click MainMenu(Clone) OnExitWindow true");
            program.Act("click ExitWindow OnSaveUser true");
        }

        public static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
    }
}
