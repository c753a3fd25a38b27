// Rules, branches and error paths the jobs rest on (save file, gem spending, friend codes, level
// unlock/selection, time limit, revive timeout, billing answers, HP, records, replays, strings).
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RulesTests : GameTest
    {
        /// <summary>
        /// Reads the singleton on each use, so it follows each relaunch.
        /// </summary>
        static PlayerData P { get { return GameManager.Instance.PData; } }

        string SaveFile { get { return Path.Combine(SaveDir, "mapcoord.data"); } }

        // Saves the data as the game would and launches again (a new process on the same folder).
        void SaveAndRelaunch()
        {
            // Save must report success before the relaunch, or the relaunch would test stale data.
            Assert.True(P.Save());
            Launch();
        }

        [Fact]
        public void SaveFile_RoundTripsEveryField_GemsXored()
        {
            Launch();
            PlayerData p = P;
            p.LevelCatId = 3;
            for (int i = 0; i < 16; i++)
            {
                // Indexes 0, 3, 6, 9, 12 and 15 get -1. The others get 10.5 + i, for example 11.5
                // at index 1 and 25.5 at index 15.
                p.LevelRecords[i] = i % 3 == 0 ? -1 : 10.5f + i;
            }
            p.GemsCount = 4321;
            p.IslevelUnlocked = p.IsHpFull = p.Cat1Available = p.Cat3Available = p.IsADRemoved = true;
            p.ControllerSize = 0;
            p.ControllerType = 1;
            p.PlayedCount = 7;
            p.ShowedRating = p.ShowedRating2 = p.Reviewed = p.ShowedTraining = p.ShowedControllerTip = true;
            p.UseFreeFB = p.UseFreeYoutube = p.UseFriendCode = true;
            p.Fcode = "ZZ1234";
            Assert.True(p.Save());

            // The layout read here has the version int at offset 0, the cat id at 4, and 16
            // four-byte records from 8. That puts the gems at 8 + 16 * 4 = 72, stored XORed rather
            // than as plain 4321.
            byte[] bytes = File.ReadAllBytes(SaveFile);
            // version, cat id, 16 records, then the gems XORed with 253253
            Assert.Equal(100, BitConverter.ToInt32(bytes, 0));
            Assert.Equal(4321 ^ 253253, BitConverter.ToInt32(bytes, 8 + 16 * 4));

            Launch();
            // p is read again after the relaunch, so the checks see whatever data the new launch
            // loaded from the file.
            p = P;
            Assert.Equal(3, p.LevelCatId);
            for (int i = 0; i < 16; i++)
            {
                Assert.Equal(i % 3 == 0 ? -1 : 10.5f + i, p.LevelRecords[i]);
            }
            Assert.Equal(4321, (int)p.GemsCount);
            Assert.True(p.IslevelUnlocked && p.IsHpFull && p.Cat1Available && p.Cat3Available && p.IsADRemoved);
            Assert.Equal(0, p.ControllerSize);
            Assert.Equal(1, p.ControllerType);
            // 7 was saved and the relaunch counts itself, giving 8.
            Assert.Equal(8, p.PlayedCount);
            Assert.True(p.ShowedRating && p.ShowedRating2 && p.Reviewed && p.ShowedTraining && p.ShowedControllerTip);
            Assert.True(p.UseFreeFB && p.UseFreeYoutube && p.UseFriendCode);
            Assert.Equal("ZZ1234", p.Fcode);
            // "look" must log the decoded count, 4321, not the XORed one.
            Run("look");
            Assert.Contains("gems 4321", Log);
        }

        [Fact]
        public void StoreItems_OneGemShortBuysNothing()
        {
            Launch();
            // The file bytes are kept so that the end of the test can show a failed purchase
            // writes nothing.
            byte[] saved = File.ReadAllBytes(SaveFile);
            Run("tap Store", "tap ItemsTab");
            string[] buys = { "BuyCat1", "BuyCat3", "BuyFullStage", "BuyFullHp", "RemoveADs" };
            int[] prices = { 12, 12, 12, 6, 6 };
            // Each item is tried with one gem less than its price. The notice must show that
            // price, the gems stay the same and the buy button remains.
            for (int i = 0; i < buys.Length; i++)
            {
                P.GemsCount = prices[i] - 1;
                Run("tap " + buys[i]);
                Assert.Equal(StringTable.GetString("info_not_enough_gems"), Text("DialogueText"));
                Assert.Equal("x" + prices[i], Text("GemCost"));
                Run("tap InfoOK", "wait 0.5");
                Assert.Equal(prices[i] - 1, (int)P.GemsCount);
                Assert.NotNull(Example.Game.FindButton(buys[i]));
            }
            Assert.False(P.Cat1Available || P.Cat3Available || P.IslevelUnlocked || P.IsHpFull || P.IsADRemoved);
            Assert.DoesNotContain("sound: ui_buy", Log);
            Assert.Equal(saved, File.ReadAllBytes(SaveFile));
        }

        [Fact]
        public void FriendCode_AnotherInstallsCodeIsValidHere()
        {
            // A launch in a separate folder stands for another install. Its code is kept and the
            // folder deleted before this install launches.
            string other = SaveDir + "-other";
            Example.Game.Start(other);
            string theirs = P.Fcode;
            Directory.Delete(other, true);
            Launch();
            string[] codes = GameManager.Instance.FCode.Codes;
            // The list must hold 10000 distinct codes, each six capital letters or digits.
            // Entering the other install's code gives 3 gems and sets UseFriendCode.
            Assert.Equal(10000, new System.Collections.Generic.HashSet<string>(codes).Count);
            Assert.All(codes, c => Assert.Matches("^[A-Z0-9]{6}$", c));
            Assert.NotEqual(theirs, P.Fcode);
            Run("tap FreeGems", "tap FriendCode", "type " + theirs, "tap Submit");
            Assert.Equal(StringTable.GetString("info_valid_gems"), Text("DialogueText"));
            Assert.Equal(3, (int)P.GemsCount);
            Assert.True(P.UseFriendCode);
        }

        [Fact]
        public void LevelSelection_FollowsProgressAndUnlock()
        {
            Launch();
            for (int i = 0; i < 10; i++)
            {
                // Records 20 to 29 s fill indexes 0 to 9, that is levels 1 to 10.
                P.LevelRecords[i] = 20 + i;
            }
            SaveAndRelaunch();
            // Levels 1-10 cleared: without the unlock the selection stops at level 8.
            Assert.Equal("Level 8", Text("LevelName"));
            Run("tap SelectLevel", "wait 0.5", "tap S3", "wait 0.3");
            Assert.True(Shown("Slot0Locked") && Shown("Slot1Locked") && Shown("Slot3Locked"));
            Run("tap 1");
            Assert.Equal(StringTable.GetString("info_not_enoughgems_gostore"), Text("DialogueText"));
            Run("tap No", "wait 0.5", "tap S4", "wait 0.3");
            // On page S4, slot 0 is open with no record while slot 1 stays locked.
            Assert.True(Shown("Slot0NoRecord"));
            Assert.True(Shown("Slot1Locked"));

            P.IslevelUnlocked = true;
            SaveAndRelaunch();
            Assert.Equal("Level 11", Text("LevelName"));
            Run("tap SelectLevel", "wait 0.5");
            // The opened page starts at index 8 (record 20 + 8 = 28) with slot 2 as index 10,
            // "Level 11". Tapping slot 3 gives index 11, "Level 12".
            Assert.Equal("28.0", Text("Slot0Record"));
            Assert.Equal("29.0", Text("Slot1Record"));
            Assert.True(Shown("Slot2Selected") && Shown("Slot2NoRecord") && Shown("Slot3NoRecord"));
            Run("tap 3", "wait 0.3");
            Assert.Equal("Level 12", Text("LevelName"));
            Assert.Equal(11, GameManager.GUIMgr.MenuUI.GUISelectedLevel.CurSelectLevelIndex);

            // All twelve cleared: the selection lands somewhere in levels 6-12.
            P.LevelRecords[10] = P.LevelRecords[11] = 30;
            SaveAndRelaunch();
            // The range is inclusive, indexes 5 to 11.
            Assert.InRange(GameManager.GUIMgr.MenuUI.GUISelectedLevel.CurSelectLevelIndex, 5, 11);
        }

        [Fact]
        public void ScoreBoard_NextAfterTheLastLevelStaysInRange()
        {
            Launch();
            P.IslevelUnlocked = true;
            Run("tap SelectLevel", "wait 0.5", "tap S4", "wait 0.3", "tap 3", "wait 0.3");
            // Slot 3 of page S4 is "Training 4", which stores its time at record index 15. Next
            // after that last index must keep the selection within 0 to 15 and reach a scoreboard
            // again.
            Assert.Equal("Training 4", Text("LevelName"));
            PlayToScoreBoard();
            Assert.Equal("Training\n4", Text("Stage"));
            Assert.Equal(GameManager.Instance.GameTime, P.LevelRecords[15]);
            Run("tap Next", "wait 5.2", "hold up 4.5", "wait 2.5");
            Assert.InRange(GameManager.GUIMgr.MenuUI.GUISelectedLevel.CurSelectLevelIndex, 0, 15);
            Assert.True(Shown("ScoreBoard"));
        }

        // With a finished best run saved, the revive dialog's 4 s timeout goes to the menu and
        // leaves that run's replay file as it was; a second hurt at 0 HP does nothing.
        [Fact]
        public void ReviveTimeout_KeepsFinishedBestReplay()
        {
            Launch();
            PlayToScoreBoard();
            float best = GameManager.Instance.GameTime;
            // The track is copied into a new list so that the later run, which records into the
            // replay manager again, cannot change what it is compared with.
            var track = new System.Collections.Generic.List<Track>(GameManager.ReplayMgr.CurReplay.Track);
            string replay = Path.Combine(SaveDir, "replay1");
            byte[] saved = File.ReadAllBytes(replay);

            Run("tap Retry", "wait 5.2");
            // After the retry, the loaded best replay must match the finished run's time, cat,
            // point count and middle point.
            GhostReplay loaded = GameManager.ReplayMgr.BestReplay;
            Assert.True(loaded.Finished);
            Assert.Equal(best, loaded.UsedTime);
            Assert.Equal(P.LevelCatId, loaded.UsedCatId);
            Assert.Equal(track.Count, loaded.Track.Count);
            Assert.Equal(track[track.Count / 2].pos, loaded.Track[track.Count / 2].pos);

            P.LevelHp = 1;
            Run("hold left 1");
            // Polls in 0.1 s steps, up to 4 s, until the revive countdown appears, since the fall
            // takes a varying time.
            for (int i = 0; i < 40 && !Shown("ReviveCount"); i++)
            {
                Run("wait 0.1");
            }
            int mark = Log.Length;
            // A HurtEvent at 0 HP must not lower HP or play ui_notify. After 3.7 s the dialog
            // still counts "1" and the state is Game, and 2.5 s later it is the menu with the
            // replay file and record unchanged.
            GameManager.EventMgr.AddEvent(new HurtEvent());
            Run("wait 3.7");
            Assert.Equal(0, P.LevelHp);
            Assert.DoesNotContain("ui_notify", Log.Substring(mark));
            Assert.Equal(StringTable.GetString("info_revial"), Text("DialogueText"));
            Assert.Equal("1", Text("ReviveCount"));
            Assert.Equal(GameManager.EGameState.Game, GameManager.Instance.mState);
            Run("wait 2.5");
            Assert.Equal(GameManager.EGameState.ManinMenu, GameManager.Instance.mState);
            Assert.Equal(saved, File.ReadAllBytes(replay));
            Assert.Equal(best, P.LevelRecords[0]);
        }

        // Going back to the menu while a revival runs ends it at once.
        [Fact]
        public void Revival_EndsWhenTheMenuIsChosen()
        {
            Launch();
            Run("tap Play", "wait 5.2", "hold up 1.5", "hold left 1");
            // Reads the event manager's private list by reflection. Frames are stepped one at a
            // time until a RevivalEvent is queued, so the menu is chosen mid-revival.
            var events = (System.Collections.Generic.List<BBaseEvent>)typeof(EventManager).GetField("mEventList",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(GameManager.EventMgr);
            while (!events.Exists(e => e is RevivalEvent))
            {
                Host.Frame();
            }
            Run("tap Pause", "tap ConfigMenu", "tap OK");
            while (GameManager.Instance.mState != GameManager.EGameState.ManinMenu)
            {
                Host.Frame();
            }
            // One frame after reaching the menu, no RevivalEvent may remain, and 3 s later the
            // menu's Play button must still be there.
            Host.Frame();
            Assert.DoesNotContain(events, e => e is RevivalEvent);
            Run("wait 3");
            Assert.NotNull(Example.Game.FindButton("Play"));
        }

        [Fact]
        public void Billing_ConsumeNotOwned_AndReopenedStoreAddsOnce()
        {
            Launch();
            // Closing and reopening the store sets it up twice before anything is bought.
            Run("tap Store", "wait 0.2", "tap CloseStore", "tap Store", "wait 0.2");
            // Consuming a product that was never bought logs the failure and adds no gems.
            AndroidInAppPurchaseManager.instance.consume("gems32");
            Run("wait 0.1");
            Assert.Contains("message: Product Cousume Failed", Log);
            Assert.Equal(0, (int)P.GemsCount);
            // With TestPaid set, buying gems6 must add exactly 6 and update the counter, even
            // though the store was opened twice.
            AndroidInAppPurchaseManager.TestPaid = true;
            Run("tap gems6", "wait 0.2");
            Assert.Equal(6, (int)P.GemsCount);
            Assert.Equal("6", Text("GemsCount"));
        }

        [Fact]
        public void Heal_IsCappedAtThreeOrFourWithFullHp()
        {
            Launch();
            PlayLevel();
            // At 3 HP a heal keeps 3. After buying full HP with 12 gems, a heal keeps 4, and no
            // error may be logged.
            GameManager.EventMgr.AddEvent(new HealEvent());
            Run("wait 0.1");
            GameManager.Instance.OnHeal();
            Run("wait 0.5");
            Assert.Equal(3, P.LevelHp);
            Assert.Equal(3, LitHp());
            P.GemsCount = 12;
            Run("tap HpBar", "tap OK", "wait 0.5");
            Assert.Equal(4, LitHp());
            GameManager.EventMgr.AddEvent(new HealEvent());
            Run("wait 0.1");
            GameManager.Instance.OnHeal();
            Run("wait 0.5");
            Assert.Equal(4, P.LevelHp);
            Assert.Equal(4, LitHp());
            Assert.DoesNotContain("error:", Log);
        }

        [Fact]
        public void StringTable_LoadFromFileFormat()
        {
            Launch();
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            // The good file mixes CRLF, a blank line and a "*** menu ***" header. Only the two
            // id|text lines must load, with <br> turned into a newline.
            File.WriteAllText(Path.Combine(dir, "RulesGood.txt"), "a|one\r\n\n*** menu ***\nb|two<br>lines\n");
            File.WriteAllText(Path.Combine(dir, "RulesBad.txt"), "c|three\nno bar here\n");
            try
            {
                StringTable table = StringTable.Instance;
                table.LoadFromFile("RulesGood");
                Assert.Equal(new[] { "a", "b" }, Array.ConvertAll(table.StringItems, x => x.Id));
                Assert.Equal(new[] { "one", "two\nlines" }, Array.ConvertAll(table.StringItems, x => x.Text));
                StringItem[] before = table.StringItems;
                // A line without "|" logs an error and leaves the earlier array in place, the same
                // instance.
                table.LoadFromFile("RulesBad");
                Assert.Contains("error: invalid string table file!", Log);
                Assert.Same(before, table.StringItems);
            }
            finally
            {
                // The finally block deletes both files from the Resources folder even when an
                // assertion fails.
                File.Delete(Path.Combine(dir, "RulesGood.txt"));
                File.Delete(Path.Combine(dir, "RulesBad.txt"));
            }
        }
    }
}
