// Every test runs on a fresh engine stand-in: no objects, its own saved-data folder, frames run by the test.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public abstract class EngineTest : IDisposable
    {
        protected const float Frame = 1f / 30f;

        protected EngineTest()
        {
            StandInHost.Reset();
            StandInHost.SceneBuilder = null;
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        }

        protected static void Run(float seconds) => StandInHost.Run(seconds, Frame);

        public virtual void Dispose() => StandInHost.Reset();
    }
}
