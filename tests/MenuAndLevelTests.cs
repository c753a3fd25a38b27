// Jobs 1-11 of shared/JOBS.md: launch and menu, cats, levels, a run to the finish, the ghost, hurt and
// revive, stun, time limit, pause and settings, full HP, heal. Each runs from the player's start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MenuAndLevelTests : GameTest
    {
        /// <summary>
        /// Each property reads the singleton again on every access, so after a Launch it reaches
        /// the newly running game rather than an object captured before the relaunch; the tests
        /// relaunch several times and rely on this.
        /// </summary>
        static GameManager Gm { get { return GameManager.Instance; } }
        static PlayerData PD { get { return GameManager.Instance.PData; } }
        static GUIManager Gui { get { return GameManager.GUIMgr; } }

        /// <summary>
        /// Passes when the absolute difference is at most the tolerance, which defaults to 0.2. For
        /// example, expected 180 and actual 181.5 pass with tolerance 2 and fail with the default.
        /// The message carries both values so a failure shows how far off the value was.
        /// </summary>
        static void AssertNear(float expected, float actual, float tolerance = 0.2f)
        {
            Assert.True(Math.Abs(expected - actual) <= tolerance, "expected " + expected + " got " + actual);
        }

        [Fact]
        public void Job01_LaunchSaveAdsBackKey()
        {
            // First launch on an empty save folder: the save file must be created, the friend code
            // must come from the FCode list, PlayedCount starts at 1 and no ad is requested. The
            // menu opens on cat 2 and level 1 with 0 gems.
            Launch();
            Assert.True(File.Exists(Path.Combine(SaveDir, "mapcoord.data")));
            string code = PD.Fcode;
            Assert.Contains(code, Gm.FCode.Codes);
            Assert.Equal(1, PD.PlayedCount);
            Assert.DoesNotContain("request AD", Log);
            Assert.Equal("BGM", AudioController.Music);
            Assert.True(Shown("MenuCat2"));
            Assert.Equal("Level 1", Text("LevelName"));
            Assert.Equal("leve2", Game.Find("LevelPicture").GetComponent<UISprite>().spriteName);
            Assert.Equal("0", Text("GemsCount"));
            Run("tap Config", "tap ConfigClose");

            // Log keeps growing across launches, so checks after a relaunch read only
            // Log.Substring(mark). That is the text written since the mark.
            int mark = Log.Length;
            Launch();
            Assert.Contains("loading saved file", Log.Substring(mark));
            Assert.Equal(code, PD.Fcode);
            // PlayedCount goes up by one per launch (1, 2, then 3 below), and the second launch is
            // the first one expected to request and show an interstitial ad.
            Assert.Equal(2, PD.PlayedCount);
            Assert.Contains("request AD", Log.Substring(mark));
            Assert.Contains("ad: interstitial shown", Log.Substring(mark));

            PD.IsADRemoved = true;
            PD.Save();
            // A fresh mark is needed here because the second launch already logged "request AD",
            // and the DoesNotContain below would otherwise fail regardless of IsADRemoved.
            mark = Log.Length;
            Launch();
            Assert.Equal(3, PD.PlayedCount);
            Assert.DoesNotContain("request AD", Log.Substring(mark));

            // Execute returns false for the escape key on the menu, and the host must then report
            // that quitting was requested.
            Assert.False(Game.Execute("key escape"));
            Assert.True(Host.QuitRequested);
        }

        [Fact]
        public void Job02_ChooseCat()
        {
            Launch();
            // Cat 1 is not owned: Play disappears, the price and BuyCat appear, the speed bar
            // reads 0.9 and the previewed cat runs A_run while cat 2 is hidden.
            Run("tap Cat1");
            Assert.Null(Game.FindButton("Play"));
            Assert.True(Shown("CatPrice"));
            Assert.NotNull(Game.FindButton("BuyCat"));
            AssertNear(0.9f, Game.Find("Speed").GetComponent<UIProgressBar>().value, 0.001f);
            Assert.Equal("A_run", Game.Find("MenuCat1").GetComponent<Animator>().CurrentState);
            Assert.False(Shown("MenuCat2"));
            // BuyCat leads into the store with the items list and that cat's buy button.
            Run("tap BuyCat");
            Assert.True(Shown("StorePanel"));
            Assert.True(Shown("ItemsContainer"));
            Assert.NotNull(Game.FindButton("BuyCat1"));

            // Cat 2 is usable: Play comes back, the price hides and picking it stores 2 in
            // LevelCatId.
            Run("tap CloseStore", "wait 0.5", "tap Cat2");
            Assert.NotNull(Game.FindButton("Play"));
            Assert.False(Shown("CatPrice"));
            Assert.Equal("Cat 2", Text("CatName"));
            Assert.Equal(2, PD.LevelCatId);
            // Tapping F shows the info_F string in the dialogue, which must be closed with InfoOK.
            Run("tap F");
            Assert.Equal(StringTable.GetString("info_F"), Text("DialogueText"));
            Assert.NotNull(Game.FindButton("InfoOK"));
            Run("tap InfoOK", "wait 1.5");

            // The menu cat rests facing 180 degrees about y. A drag of 100 turns it more than 10
            // degrees away, and 12 idle seconds bring it back to within 2 degrees.
            Transform cat = Game.Find("MenuCat2").transform;
            AssertNear(180, cat.eulerAngles.y, 1);
            Run("drag 100", "wait 0.5");
            Assert.True(Math.Abs(cat.eulerAngles.y - 180) > 10, "turned " + cat.eulerAngles.y);
            Run("wait 12");
            AssertNear(180, cat.eulerAngles.y, 2);
            // Idling for a few minutes plays every idle animation, the last listed too.
            UnityEngine.Random.seed = 1;
            // Records the animator state once per second for 240 seconds, and the set drops
            // repeats. The seed fixed just above makes the random idle picks the same each run, so
            // finding B_yawn does not depend on luck.
            var played = new HashSet<string>();
            for (int i = 0; i < 240; i++)
            {
                Run("wait 1");
                played.Add(cat.GetComponent<Animator>().CurrentState);
            }
            Assert.Contains("B_yawn", played);
        }

        [Fact]
        public void Job03_ChooseLevel()
        {
            Launch();
            // With only level 1 cleared (record 12.34 s at index 0), the relaunch must preselect
            // level 2. The list shows the record to one decimal as "12.3", slot 1 as selected with
            // no record, and slot 2 as locked.
            PD.LevelRecords[0] = 12.34f;
            PD.Save();
            Launch();
            Assert.Equal("Level 2", Text("LevelName"));
            Run("tap SelectLevel", "wait 0.5");
            Assert.True(Shown("LevelsPanel"));
            Assert.Equal("12.3", Text("Slot0Record"));
            Assert.True(Shown("Slot1NoRecord"));
            Assert.True(Shown("Slot1Selected"));
            Assert.True(Shown("Slot2Locked"));
            // Tapping slot 0 closes the panel and selects index 0, which is "Level 1".
            Run("tap 0", "wait 0.3");
            Assert.False(Shown("LevelsPanel"));
            Assert.Equal(0, Gui.MenuUI.GUISelectedLevel.CurSelectLevelIndex);
            Assert.Equal("Level 1", Text("LevelName"));

            // A locked slot asks for gems, and OK goes to the store and closes the level panel.
            Run("tap SelectLevel", "wait 0.5", "tap 2");
            Assert.Equal(StringTable.GetString("info_not_enoughgems_gostore"), Text("DialogueText"));
            Run("tap OK", "wait 0.5");
            Assert.True(Shown("StorePanel"));
            Assert.False(Shown("LevelsPanel"));

            // With 15 gems, page S3 starts locked. Confirming the unlock leaves 3 gems, so the
            // unlock costs 12 (15 - 12 = 3). The new count is shown at once and both the flag and
            // the gems survive a relaunch, so the purchase is saved.
            PD.GemsCount = 15;
            Run("tap CloseStore", "tap SelectLevel", "wait 0.5", "tap S3", "wait 0.3");
            Assert.True(Shown("Slot0Locked"));
            Run("tap 0");
            Assert.Equal(StringTable.GetString("info_unlock_level"), Text("DialogueText"));
            Run("tap OK", "wait 0.5", "tap S3", "wait 0.3");
            Assert.Equal(3, (int)PD.GemsCount);
            Assert.Equal("3", Text("GemsCount"));
            Assert.True(Shown("Slot0NoRecord"));
            Launch();
            Assert.True(PD.IslevelUnlocked);
            Assert.Equal(3, (int)PD.GemsCount);
        }

        [Fact]
        public void Job04_PlayLevelToFinish()
        {
            Launch();
            // Input held during the first seconds after Play has no effect: the state is still
            // Ready, the player has no control and the ball stays near z = 0.
            Run("tap Play", "wait 2", "hold up 1");
            Assert.Equal(GameManager.EGameState.Ready, Gm.mState);
            Assert.Equal(EState.NoControl, Gm.Player.State);
            AssertNear(0, Gm.Player.transform.position.z);

            // After the countdown the ball rolls past z = 16 and activates checkpoint 1 but not
            // checkpoint 2. That checkpoint switches to the flag2 texture, the cat stays within 2
            // units of the ball and the camera trails the ball by less than 12 on z. The timer
            // shows whole seconds followed by ".".
            Run("wait 2", "hold up 2.5");
            Assert.Equal(GameManager.EGameState.Game, Gm.mState);
            Vector3 ball = Gm.Player.transform.position;
            Assert.True(ball.z > 16, "ball at " + ball);
            CheckPoint cp = Gm.CurLevel.CheckPoints[1];
            Assert.True(cp.IsActivated);
            Assert.Equal("flag2", cp.Mat.mainTexture.name);
            Assert.False(Gm.CurLevel.CheckPoints[2].IsActivated);
            Assert.True(Vector3.Distance(Gm.Cat.transform.position, ball) < 2, "cat at " + Gm.Cat.transform.position);
            Vector3 cam = Gm.GameCamera.transform.position;
            Assert.True(cam.z < ball.z && cam.z > ball.z - 12, "camera at " + cam);
            Assert.Equal(((int)Gm.GameTime) + ".", Text("TimeSeconds"));

            // Reaching the finish shows the scoreboard with the time in TimeToString form. It
            // marks a new record, stores the time in LevelRecords[0] and writes the replay1 file.
            Run("hold up 2.5", "wait 2");
            float time = Gm.GameTime;
            Assert.True(Shown("ScoreBoard"));
            Assert.Equal(GameTools.TimeToString(time), Text("Time"));
            Assert.True(Shown("NewRecord"));
            Assert.Equal(time, PD.LevelRecords[0]);
            Assert.True(File.Exists(Path.Combine(SaveDir, "replay1")));

            // A slower run: the best time is shown and the record kept.
            Run("tap Retry", "wait 6.2", "hold up 5", "wait 2");
            // The retry holds up for 5 s instead of 2.5 + 2.5 after waits, so GameTime must come
            // out larger than the record.
            Assert.True(Gm.GameTime > time);
            Assert.True(Shown("ScoreBoard"));
            Assert.False(Shown("NewRecord"));
            Assert.Equal(GameTools.TimeToString(time) + "s", Text("BestTime"));
            Assert.Equal(time, PD.LevelRecords[0]);
            // SaveBestRecords is expected to return false because the slower run did not beat the
            // stored best; the relaunch confirms the record on disk is unchanged.
            Assert.False(GameManager.ReplayMgr.SaveBestRecords());
            Launch();
            Assert.Equal(time, PD.LevelRecords[0]);
        }

        [Fact]
        public void Job05_Ghost()
        {
            Launch();
            // A saved best run along x = 1 (the replay the level's first finish would write).
            GhostReplay run = GameManager.ReplayMgr.CurReplay;
            // Init runs before the tracks are added. The track then gets 100 points at x = 1, y =
            // 0.5, with z stepping 0.5 every 0.1 s, which is 5 units per second, ending at z =
            // 49.5 at t = 9.9. SaveCurRecords(true) stores it as the best run that Play loads.
            run.Init();
            for (int i = 0; i < 100; i++)
            {
                run.AddTrack(new Vector3(1, 0.5f, i * 0.5f), Quaternion.identity, i * 0.1f);
            }
            GameManager.ReplayMgr.SaveCurRecords(true);

            // When the level opens, the ghost must be active, playing, and standing on the first
            // track point (1, 0.5, 0).
            Run("tap Play", "wait 2");
            Assert.True(Gm.Ghost.gameObject.activeInHierarchy);
            Assert.True(Gm.Ghost.Ghost2.IsPlaying);
            AssertNear(0, Vector3.Distance(new Vector3(1, 0.5f, 0), Gm.Ghost.transform.position), 0.01f);
            // The ghost's x stays 1. Its z must be past 3 and no further than the track's 5 units
            // per second plus one 0.5 step; at GameTime 2 that limit is 2 * 5 + 0.5 = 10.5.
            Run("wait 4.2");
            Vector3 ghost = Gm.Ghost.transform.position;
            AssertNear(1, ghost.x, 0.01f);
            Assert.True(ghost.z > 3 && ghost.z <= Gm.GameTime * 5 + 0.5f, "ghost at " + ghost + " game time " + Gm.GameTime);
        }

        [Fact]
        public void Job06_FallCostsHpBackAtCheckPoint()
        {
            StartLevel();
            // Rolling forward and then left off the track costs one HP (3 to 2), dims one icon and
            // plays s_hurt.
            Run("hold up 1.5", "hold left 1", "wait 3");
            Assert.Equal(2, PD.LevelHp);
            Assert.Equal(2, LitHp());
            Assert.Contains("sound: s_hurt", Log);
            // Last throws if no checkpoint is active, and the index check also rules out the
            // start. The ball must respawn on that checkpoint's z at x = 0 and height 0.5.
            CheckPoint last = Gm.CurLevel.CheckPoints.Last(c => c.IsActivated);
            Assert.True(last.Index > 0);
            Vector3 ball = Gm.Player.transform.position;
            AssertNear(0, ball.x);
            AssertNear(last.transform.position.z, ball.z);
            AssertNear(0.5f, ball.y);
        }

        // At 0 HP: a gem revives, no gem shows a notice then the menu, No or no answer go to the menu.
        [Theory]
        [InlineData(1, "tap OK")]
        [InlineData(0, "tap OK")]
        [InlineData(0, "tap No")]
        [InlineData(0, "wait 4.5")]
        public void Job06_ReviveDialogAtZeroHp(int gems, string answer)
        {
            StartLevel();
            // With HP 1, the fall takes HP to 0 and opens the revive dialog with a countdown from
            // "4". timeScale 0 freezes the game while it is open.
            PD.LevelHp = 1;
            PD.GemsCount = gems;
            Run("hold left 1", "wait 2.5");
            Assert.Equal(0, PD.LevelHp);
            Assert.Equal(StringTable.GetString("info_revial"), Text("DialogueText"));
            Assert.Equal("4", Text("ReviveCount"));
            Assert.Equal(0f, Time.timeScale);
            Run(answer);
            // One gem revives: it is spent, HP refills to 3, time resumes and the ball is back at
            // the level start (0, 0.5, 0).
            if (gems == 1)
            {
                Run("wait 1.5");
                Assert.Equal(0, (int)PD.GemsCount);
                Assert.Equal(3, PD.LevelHp);
                Assert.Equal(3, LitHp());
                Assert.Equal(1f, Time.timeScale);
                AssertNear(0, Vector3.Distance(new Vector3(0, 0.5f, 0), Gm.Player.transform.position));
                return;
            }
            // Without gems, OK first shows the not-enough-gems notice, which needs InfoOK. "No"
            // and the 4.5 s wait, which outlasts the 4 s countdown, skip it. Each path ends in the
            // main menu with the replay file written.
            if (answer == "tap OK")
            {
                Assert.Equal(StringTable.GetString("info_not_enough_gems"), Text("DialogueText"));
                Run("tap InfoOK");
            }
            Run("wait 2");
            Assert.Equal(GameManager.EGameState.ManinMenu, Gm.mState);
            Assert.NotNull(Game.FindButton("Play"));
            Assert.True(File.Exists(Path.Combine(SaveDir, "replay1")));
        }

        [Fact]
        public void Job07_Stun()
        {
            // A wall tagged "Stun" with a 6 x 3 x 2 box collider is added to the level's static
            // objects. The ball is placed at (0, 2, 0) moving at 45 along z so it hits the wall
            // within the 0.2 s wait.
            StartLevel();
            PD.LevelHp = 1;
            GameObject wall = Scenes.Node("StunWall", Gm.CurLevel.StaticObjs.transform, 0, 2, 3);
            wall.tag = "Stun";
            wall.AddComponent<BoxCollider>().size = new Vector3(6, 3, 2);
            Gm.Player.transform.position = new Vector3(0, 2, 0);
            Gm.Player.Rigid.velocity = new Vector3(0, 0, 45);
            Run("wait 0.2");
            // At HP 1 the hit plays s_stun, drops HP to 0, plays the cached "stun" effect and
            // opens the revive dialog.
            Assert.Contains("sound: s_stun", Log);
            Assert.Equal(0, PD.LevelHp);
            Assert.Equal(2, LitHp());
            Assert.Contains(Gm.EffectCache.transform.Cast<Transform>(), t => t.name == "stun" && t.GetComponent<Xft.XffectComponent>().IsPlaying);
            Assert.Equal(StringTable.GetString("info_revial"), Text("DialogueText"));
        }

        [Theory]
        [InlineData("tap DlgRetry")]
        [InlineData("tap DlgMenu")]
        public void Job08_TimeLimit(string answer)
        {
            Launch();
            // Slot 0 on page S4 loads the timed level Levelt1, and 5.2 s after Play it is in the
            // Game state.
            Run("tap SelectLevel", "wait 0.5", "tap S4", "wait 0.3", "tap 0", "wait 0.3", "tap Play", "wait 5.2");
            Assert.Contains("begin loading level:Levelt1", Log);
            Assert.Equal(GameManager.EGameState.Game, Gm.mState);
            Run("wait 14.8");
            Assert.True(Gm.GameTime > 10);
            // The slider shows the remaining share of 60 s; at GameTime 15 it should read (60 -
            // 15) / 60 = 0.75.
            AssertNear((60 - Gm.GameTime) / 60, Game.Find("TimeLimit").GetComponent<UISlider>().value, 0.01f);
            // The extra 45.5 s passes the 60 s limit, which opens the time-up dialog and freezes
            // time.
            Run("wait 45.5");
            Assert.Equal(StringTable.GetString("info_timeup"), Text("DialogueText"));
            Assert.Equal(0f, Time.timeScale);
            int mark = Log.Length;
            Run(answer, "wait 2");
            // Retry reloads Levelt1 into Ready with the time bar shown, while Menu returns to the
            // main menu. Both paths must restore timeScale to 1.
            if (answer == "tap DlgRetry")
            {
                Assert.Contains("begin loading level:Levelt1", Log.Substring(mark));
                Assert.Equal(GameManager.EGameState.Ready, Gm.mState);
                Assert.True(Shown("TimeLimit"));
            }
            else
            {
                Assert.Equal(GameManager.EGameState.ManinMenu, Gm.mState);
                Assert.NotNull(Game.FindButton("Play"));
            }
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void Job09_PauseAndSettings()
        {
            Launch();
            // Pausing 2 s after Play is refused and logged. After 3.2 s more the pause opens the
            // settings panel and freezes time.
            Run("tap Play", "wait 2", "tap Pause");
            Assert.False(Shown("ConfigPanel"));
            Assert.Contains("wrong time to pause!", Log);
            Run("wait 3.2", "tap Pause");
            Assert.True(Shown("ConfigPanel"));
            Assert.Equal(0f, Time.timeScale);
            // Sound toggles SoundOn and the global volume between 0 and 1. TS selects controller
            // type 1, the simplified large pad, and closing the panel resumes time.
            Run("tap Sound");
            Assert.False(PD.SoundOn);
            Assert.Equal(0f, AudioController.GlobalVolume);
            Run("tap Sound");
            Assert.Equal(1f, AudioController.GlobalVolume);
            Run("tap TS");
            Assert.Equal(1, PD.ControllerType);
            Assert.Same(Gui.GUIInputController_S_L, Gui.GUIInputController);
            Assert.True(Shown("PadSimplifiedLarge"));
            Assert.False(Shown("PadTraditionalLarge"));
            Run("tap ConfigClose");
            Assert.False(Shown("ConfigPanel"));
            Assert.Equal(1f, Time.timeScale);

            int mark = Log.Length;
            // Retry from the pause panel asks for confirmation, then reloads Level1 into Ready.
            Run("tap Pause", "tap ConfigRetry");
            Assert.Equal(StringTable.GetString("info_retry"), Text("DialogueText"));
            Run("tap OK", "wait 2");
            Assert.Contains("begin loading level:Level1", Log.Substring(mark));
            Assert.Equal(GameManager.EGameState.Ready, Gm.mState);

            // The 3.5 s wait reaches the point where pausing is accepted again. Going to the menu
            // hides the game pad, the settings panel still opens from the menu, and controller
            // type 1 survives a relaunch.
            Run("wait 3.5", "tap Pause", "tap ConfigMenu");
            Assert.Equal(StringTable.GetString("info_backtomenu"), Text("DialogueText"));
            Run("tap OK", "wait 2");
            Assert.Equal(GameManager.EGameState.ManinMenu, Gm.mState);
            Assert.False(Shown("PadSimplifiedLarge"));
            Run("tap Config");
            Assert.True(Shown("ConfigPanel"));
            Launch();
            Assert.Equal(1, PD.ControllerType);
        }

        [Theory]
        [InlineData(12)]
        [InlineData(11)]
        public void Job10_BuyFullHp(int gems)
        {
            StartLevel();
            PD.GemsCount = gems;
            // Tapping the HP bar offers full HP for 12 gems and freezes time. With 12 gems the
            // purchase leaves 0, sets IsHpFull and lights 4 icons. With 11 it shows the notice and
            // leaves gems, the flag and the 3 icons unchanged. Time resumes either way.
            Run("tap HpBar");
            Assert.Equal(StringTable.GetString("info_buyfullhp"), Text("DialogueText"));
            Assert.Equal("x12", Text("GemCost"));
            Assert.Equal(0f, Time.timeScale);
            Run("tap OK", "wait 0.5");
            if (gems >= 12)
            {
                Assert.Equal(0, (int)PD.GemsCount);
                Assert.True(PD.IsHpFull);
                Assert.Equal(4, PD.LevelHp);
                Assert.Equal(4, LitHp());
            }
            else
            {
                Assert.Equal(StringTable.GetString("info_not_enough_gems"), Text("DialogueText"));
                Assert.Equal(gems, (int)PD.GemsCount);
                Assert.False(PD.IsHpFull);
                Assert.Equal(3, LitHp());
                Run("tap InfoOK");
            }
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void Job11_Heal()
        {
            StartLevel();
            // A HurtEvent takes HP from 3 to 2. OnHeal called without a HealEvent leaves it at 2.
            GameManager.EventMgr.AddEvent(new HurtEvent());
            Run("wait 0.5");
            Assert.Equal(2, PD.LevelHp);
            Gm.OnHeal();
            Assert.Equal(2, PD.LevelHp);

            // After the HealEvent, the cached "heal" effect plays toward the third HP icon. Two
            // OnHeal calls then end at 3, not 4, and light the third icon with s_heal.
            GameManager.EventMgr.AddEvent(new HealEvent());
            Run("wait 0.1");
            Xft.XffectComponent heal = Gm.EffectCache.transform.Cast<Transform>()
                .Select(t => t.GetComponent<Xft.XffectComponent>()).First(x => x.name == "heal");
            Assert.True(heal.IsPlaying);
            Assert.Same(Gui.GUIHpMgr.Hp3.transform, heal.Goal);
            Gm.OnHeal();
            Gm.OnHeal();
            Run("wait 0.5");
            Assert.Equal(3, PD.LevelHp);
            Assert.Equal(3, LitHp());
            Assert.Contains("sound: s_heal", Log);
        }
    }
}
