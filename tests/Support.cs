// Shared start for the tests: each test launches the game as the example does, in its own save folder.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public abstract class GameTest : IDisposable
    {
        protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        readonly StringWriter mOut = new StringWriter();
        readonly TextWriter mOldOut = Console.Out;

        protected GameTest()
        {
            Console.SetOut(mOut);
        }

        // Everything the game and the stand-ins printed so far.
        protected string Log { get { return mOut.ToString(); } }

        protected void Launch()
        {
            Example.Game.Start(SaveDir);
        }

        protected void Run(params string[] lines)
        {
            foreach (string line in lines)
            {
                Assert.True(Example.Game.Execute(line), line);
                Assert.DoesNotContain("no active", Log);
                Assert.DoesNotContain("error: System.", Log);
            }
        }

        public void Dispose()
        {
            Host.Reset();
            Console.SetOut(mOldOut);
            if (Directory.Exists(SaveDir))
            {
                Directory.Delete(SaveDir, true);
            }
        }
    }
}
