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

        protected static bool Shown(string name)
        {
            return Example.Game.Find(name) != null;
        }

        protected static string Text(string name)
        {
            GameObject go = Example.Game.Find(name);
            Assert.True(go != null, name + " not shown");
            return go.GetComponent<UILabel>().text;
        }

        // HP icons whose front is showing.
        protected static int LitHp()
        {
            NGHpMgr hp = GameManager.GUIMgr.GUIHpMgr;
            int lit = 0;
            foreach (NGHp icon in new NGHp[] { hp.Hp1, hp.Hp2, hp.Hp3, hp.Hp4 })
            {
                lit += icon.Front.gameObject.activeInHierarchy && icon.Front.alpha > 0.5f ? 1 : 0;
            }
            return lit;
        }

        // Play the selected level and wait out the fade, the load and 3-2-1-Go.
        protected void PlayLevel()
        {
            Run("tap Play", "wait 5.2");
            Assert.Equal(GameManager.EGameState.Game, GameManager.Instance.mState);
        }

        // Launch, then play the selected level.
        protected void StartLevel()
        {
            Launch();
            PlayLevel();
        }

        // Play the selected level, roll to the finish and wait for the score board.
        protected void PlayToScoreBoard()
        {
            PlayLevel();
            Run("hold up 4.5");
            for (int i = 0; i < 40 && !Shown("ScoreBoard"); i++)
            {
                Run("wait 0.1");
            }
            Assert.True(Shown("ScoreBoard"));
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
