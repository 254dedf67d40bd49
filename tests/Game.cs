using System;
using System.Collections.Generic;
using Common;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts the game as the host does (its scene, its frames) on a data folder of the test's own.
    /// </summary>
    public static class Game
    {
        public static string NewDataFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static CoreManager Boot(string dataFolder)
        {
            EngineLoop.Reset();
            Application.persistentDataPath = dataFolder;
            Host.Scene.Build();
            Frames(5);
            RunUntil(() => CoreManager.Instance.Phase == Common.GamePhaseType.Lobby);
            return CoreManager.Instance;
        }

        // Boots on a new folder and plays a run: the player's car, once the run is under way.
        public static PlayerVehicleController StartRun()
        {
            CoreManager core = Boot(NewDataFolder());
            core.PlayGame();
            RunUntil(() => core.Phase == Common.GamePhaseType.InGame);
            Frames(2);
            return (PlayerVehicleController)GameManager.Instance.VehicleController;
        }

        // Every event of that type delivered from now on.
        public static List<T> Hear<T>() where T : GameEvent
        {
            var heard = new List<T>();
            EventManager.Instance.AddListener<T>(e => heard.Add(e));
            return heard;
        }

        // Delivers that event at once, filled in by fill.
        public static void Send<T>(Action<T> fill) where T : GameEvent, new()
        {
            T e = EventManager.Instance.GetEvent<T>();
            fill(e);
            EventManager.Instance.TriggerEvent(e);
        }

        public static void Frames(int count)
        {
            EngineLoop.RunFrames(count, 1f / 30f);
        }

        public static void RunUntil(Func<bool> condition, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
                EngineLoop.RunFrame(1f / 30f);
            Assert.True(condition(), "condition not reached within " + maxFrames + " frames");
        }
    }
}
