// Jobs 12-22 of shared/JOBS.md: level screens (reset, score board, leaderboard), the store, free gems,
// ads, emotion, strings, camera and input, each run as a player runs it through the example.
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ScreensTests : GameTest
    {
        /// <summary>
        /// Looked up on every access, so each use reads whichever GameManager instance is current
        /// at that moment, including after a relaunch.
        /// </summary>
        static GameManager GM { get { return GameManager.Instance; } }

        /// <summary>
        /// Read fresh on each access; a position held in a local, as in TriggerAtBall, is a
        /// snapshot that later Run calls do not update.
        /// </summary>
        static Vector3 Ball { get { return GM.Player.transform.position; } }

        /// <summary>
        /// Counts literal occurrences of s in everything printed so far in this test. Regex.Escape
        /// makes the dots in "request AD..." match only dots. Log is never cleared within a test,
        /// so the counts are cumulative: Job18 checks running totals and Job17 compares before and
        /// after values.
        /// </summary>
        int Count(string s)
        {
            return Regex.Matches(Log, Regex.Escape(s)).Count;
        }

        /// <summary>
        /// The tolerance is a radius around expected, not a per-axis bound. With 0.1, an error of
        /// (0, 0, 0.08) passes, but (0.08, 0, 0.08) has a length of about 0.113 and fails.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.1f)
        {
            Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + ", got " + actual);
        }

        // Saved file check: the game's own Load reads back what was saved.
        static PlayerData Reloaded()
        {
            // Each field checked later is first set to a value the tests never expect, such as -1
            // gems and false flags. A value can then only come back through Load reading the saved
            // file.
            PlayerData data = GM.PData;
            data.GemsCount = -1;
            data.Reviewed = data.UseFriendCode = data.Cat1Available = data.Cat3Available = false;
            data.IsHpFull = data.IslevelUnlocked = data.IsADRemoved = false;
            // Load must report success; otherwise the sentinels would be returned and the caller's
            // checks would be meaningless.
            Assert.True(data.Load());
            return data;
        }

        // A trigger of the given kind put around the ball, as a level holds it.
        static T TriggerAtBall<T>() where T : Component
        {
            Vector3 p = Ball;
            // The node goes under the current level's Triggers transform at the ball's present
            // position, so the ball starts inside it.
            GameObject go = Example.Scenes.Node(typeof(T).Name, GM.CurLevel.Triggers.transform, p.x, p.y, p.z);
            BoxCollider box = go.AddComponent<BoxCollider>();
            // A 3 by 3 by 3 box leaves 1.5 units on every side of the ball. Because it is a
            // trigger, it reports overlap without pushing the ball.
            box.size = new Vector3(3, 3, 3);
            box.isTrigger = true;
            return go.AddComponent<T>();
        }

        [Fact]
        public void Job12_ResetAndNextCheckPoint()
        {
            StartLevel();
            Run("hold up 1");
            // The ball must have rolled more than 2 units forward, so the reset that follows has a
            // visible distance to undo.
            Assert.True(Ball.z > 2);
            Run("key space");
            Near(new Vector3(0, 0.5f, 0), Ball);
            // Besides moving the ball back to the start, the reset must stop it; velocity is
            // compared to two decimal places.
            Assert.Equal(0f, GM.Player.Rigid.velocity.magnitude, 2);

            // The short wait after the tap lets the jump settle before the position at z 15 is
            // read.
            Run("tap NextCheckPoint", "wait 0.1");
            Near(new Vector3(0, 0.5f, 15), Ball);
            // Index 1 is the second checkpoint, the one at z 15 that the jump lands on.
            Assert.True(GM.CurLevel.CheckPoints[1].IsActivated);
            // The checkpoint reached this way is the last one now: space comes back to it.
            Run("hold up 0.5", "key space");
            Near(new Vector3(0, 0.5f, 15), Ball);
        }

        /// <summary>
        /// Each row gives the button to tap, the level expected afterwards (null meaning the main
        /// menu) and the level index the menu should then have selected.
        /// </summary>
        [Theory]
        [InlineData("Retry", "Level1", 0)]
        [InlineData("Next", "Level2", 1)]
        [InlineData("Menu", null, 1)] // the menu selects the first level without a record
        public void Job13_ScoreBoard(string button, string level, int selected)
        {
            Launch();
            PlayToScoreBoard();
            // No interstitial may appear the moment the board opens; one second later exactly one
            // must have been shown. Log is passed as the failure message.
            Assert.True(0 == Count("ad: interstitial shown"), Log);
            Run("wait 1");
            Assert.Equal(1, Count("ad: interstitial shown"));

            Run("tap Rate");
            Assert.Contains("open URL: https://play.google.com/store/apps/details", Log);
            // Reloaded clears Reviewed before loading, so true here means tapping Rate wrote the
            // flag to the save file.
            Assert.True(Reloaded().Reviewed);

            // Built with the game's own time formatting, so the expected text matches however long
            // this run took.
            string msg = "I scored " + GameTools.TimeToString(GM.GameTime) + "s in Level 1!";
            Run("tap ShareFB", "wait 0.1", "tap ShareTwitter", "wait 0.1");
            // [^:]+ stands for the image part, which may be any text without a colon, between the
            // prefix and the message.
            Assert.Matches("share to \"face\" with image: [^:]+: " + Regex.Escape(msg), Log);
            Assert.Matches("share to \"twi\" with image: [^:]+: " + Regex.Escape(msg), Log);

            Run("tap Leaderboard");
            Assert.True(Shown("LeaderboardPanel"));

            // Three seconds covers the transition to either the next level or the menu before the
            // state is checked.
            Run("tap " + button, "wait 3");
            Assert.False(Shown("ScoreBoard"));
            Assert.False(Shown("LeaderboardPanel"));
            Assert.Equal(selected, GM.mGUIMgr.MenuUI.GUISelectedLevel.CurSelectLevelIndex);
            if (level == null)
            {
                Assert.Equal(GameManager.EGameState.ManinMenu, GM.mState);
                Assert.NotNull(Example.Game.FindButton("Play"));
            }
            else
            {
                Assert.Equal(level, GM.CurLevel.name);
                Assert.Equal(GameManager.EGameState.Ready, GM.mState);
            }
        }

        [Fact]
        public void Job14_Leaderboard()
        {
            Launch();
            PlayToScoreBoard();
            float time = GM.GameTime;
            Assert.True(time >= 4);
            int score = Mathf.FloorToInt(time * 10) * 10 + 2;

            Run("tap Leaderboard");
            // Before the board loads, only the local "You" row is shown, with the exact run time;
            // Row1 appears only after the 0.2 s wait.
            Assert.Equal("You", Text("Row0Name"));
            Assert.Equal(GameTools.TimeToString(time), Text("Row0Time"));
            Assert.False(Shown("Row1"));
            Run("wait 0.2");
            // The rank-1 all-time global entry of the Level1 board must carry the encoded score as
            // a string.
            GCScore best = GameCenterManager.GetLeaderBoard("Level1").GetScore(1, GCBoardTimeSpan.ALL_TIME, GCCollectionType.GLOBAL);
            Assert.Equal(score.ToString(), best.score);
            Assert.Equal("Player", Text("Row1Name"));
            Assert.Equal(score / 100 + "." + score / 10 % 10, Text("Row1Time"));
            Assert.Equal("avatar2", Example.Game.Find("Row1Cat").GetComponent<UISprite>().spriteName);

            Run("tap Friends");
            // Switching tabs clears the fetched rows again until the next load.
            Assert.False(Shown("Row1"));
            Run("wait 0.2");
            Assert.Equal(Color.white, Example.Game.Find("Friends").GetComponent<UISprite>().color);
            Assert.Equal(Color.gray, Example.Game.Find("Global").GetComponent<UISprite>().color);
            Assert.Equal("Player", Text("Row1Name"));
            Run("tap Global", "wait 0.2");
            Assert.Equal(Color.white, Example.Game.Find("Global").GetComponent<UISprite>().color);
            Assert.Equal(Color.gray, Example.Game.Find("Friends").GetComponent<UISprite>().color);
        }

        [Fact]
        public void Job15_StoreGems()
        {
            Launch();
            Run("tap Store");
            Assert.True(Shown("GemsContainer"));
            // Packs are not shown while the store is still loading; after 0.2 s the loading marker
            // is gone and every pack button exists.
            Assert.False(Shown("Pack6"));
            Run("wait 0.2");
            Assert.False(Shown("StoreLoading"));
            int[] packs = { 6, 12, 32, 132, 360 };
            foreach (int n in packs)
            {
                Assert.NotNull(Example.Game.FindButton("gems" + n));
            }

            Run("tap gems6");
            // The processing overlay shows during the purchase. Without TestPaid the purchase
            // fails, the overlay is removed and the gem count stays 0.
            Assert.True(Shown("Processing"));
            Run("wait 0.2");
            Assert.Contains("message: Product Purchase Failed", Log);
            Assert.False(Shown("Processing"));
            Assert.Equal(0, (int)GM.PData.GemsCount);

            // From here purchases succeed, and each pack adds its size to the balance.
            AndroidInAppPurchaseManager.TestPaid = true;
            int total = 0;
            foreach (int n in packs)
            {
                Run("tap gems" + n, "wait 0.2");
                total += n;
                // The running totals are 6, 18, 50, 182 and finally 542, which must match both the
                // label and the saved file.
                Assert.Equal(total, (int)GM.PData.GemsCount);
            }
            Assert.False(Shown("Processing"));
            Assert.Equal(total.ToString(), Text("GemsCount"));
            Assert.Equal(total, (int)Reloaded().GemsCount);
        }

        [Fact]
        public void Job16_StoreItems()
        {
            Launch();
            Run("tap Cat1");
            // Picking Cat1 hides Play, and BuyCat then opens the store on the items tab rather
            // than the gems tab.
            Assert.False(Shown("Play"));
            Run("tap BuyCat");
            Assert.True(Shown("ItemsContainer"));
            Assert.False(Shown("GemsContainer"));
            string[] items = { "Cat1", "Cat3", "FullHp", "AllStages", "NoAds" };
            string[] buys = { "BuyCat1", "BuyCat3", "BuyFullHp", "BuyFullStage", "RemoveADs" };
            Run("tap BuyCat1");
            Assert.Equal(StringTable.GetString("info_not_enough_gems"), Text("DialogueText"));
            // With 0 gems, buying Cat1 shows the not-enough message and a cost of 12.
            Assert.Equal("x12", Text("GemCost"));
            Run("tap InfoOK", "wait 0.5");

            // 48 gems must exactly cover all five items, since the balance is expected to end at
            // 0.
            GM.PData.GemsCount = 48;
            // items and buys are parallel arrays: index i pairs an item's Bought marker with its
            // buy button, which must disappear once bought.
            for (int i = 0; i < items.Length; i++)
            {
                Assert.False(Shown(items[i] + "Bought"));
                Run("tap " + buys[i]);
                Assert.True(Shown(items[i] + "Bought"));
                Assert.Null(Example.Game.FindButton(buys[i]));
            }
            Assert.Equal(0, (int)GM.PData.GemsCount);
            Assert.Equal("0", Text("GemsCount"));
            // Play returns once the selected cat is owned.
            Assert.NotNull(Example.Game.FindButton("Play"));

            PlayerData data = Reloaded();
            Assert.True(data.Cat1Available && data.Cat3Available && data.IsHpFull && data.IslevelUnlocked && data.IsADRemoved);
            // Closing and reopening the store must still mark every item as bought.
            Run("tap CloseStore", "tap Store", "tap ItemsTab");
            foreach (string item in items)
            {
                Assert.True(Shown(item + "Bought"));
            }
        }

        [Fact]
        public void Job17_FreeGemsAndFriendCode()
        {
            Launch();
            Run("tap FreeGems", "tap FreeFB");
            Assert.Contains("open URL: https://www.facebook.com/", Log);
            Assert.Equal(1, (int)GM.PData.GemsCount);
            // Counting "shown" and "not ready" together makes the check independent of whether an
            // ad was loaded; the YouTube reward must cause exactly one ad attempt.
            int ads = Count("ad: interstitial shown") + Count("Interstitial is not ready yet");
            Run("tap FreeYoutube");
            Assert.Contains("open URL: http://youtu.be/", Log);
            Assert.Equal(ads + 1, Count("ad: interstitial shown") + Count("Interstitial is not ready yet"));
            Assert.Equal(2, (int)GM.PData.GemsCount);
            Assert.Equal("2", Text("FreeGemsGemsCount"));
            Run("tap CloseFreeGems", "tap FreeGems");
            // Free-gem rewards are one-time: after reopening the panel both buttons are gone.
            Assert.Null(Example.Game.FindButton("FreeFB"));
            Assert.Null(Example.Game.FindButton("FreeYoutube"));

            Run("tap FriendCode");
            string mine = GM.PData.Fcode;
            Assert.Equal(mine, Text("MyCode"));
            Assert.Contains(mine, GM.FCode.Codes);
            // other is the first listed code that is not the player's own, so it is a valid code
            // from someone else.
            string other = Array.Find(GM.FCode.Codes, c => c != mine);
            // Both the player's own code and an unknown code are rejected, and the gem count stays
            // at 2.
            foreach (string bad in new string[] { mine, "999999" })
            {
                Run("type " + bad, "tap Submit");
                Assert.Equal(StringTable.GetString("info_invalid_code"), Text("DialogueText"));
                Run("tap InfoOK", "wait 0.5");
                Assert.Equal(2, (int)GM.PData.GemsCount);
            }
            Run("type " + other, "tap Submit");
            Assert.Equal(StringTable.GetString("info_valid_gems"), Text("DialogueText"));
            // A valid code adds 3 gems, taking the count from 2 to 5. Submit is then removed and
            // stays gone after reopening.
            Assert.Equal(5, (int)GM.PData.GemsCount);
            Assert.Null(Example.Game.FindButton("Submit"));
            Run("tap InfoOK", "tap BackFriendCode", "tap FriendCode");
            Assert.Null(Example.Game.FindButton("Submit"));
            PlayerData data = Reloaded();
            Assert.True(data.UseFriendCode && data.UseFreeFB && data.UseFreeYoutube);
            Assert.Equal(5, (int)data.GemsCount);

            Run("tap ShareCodeFB", "tap ShareCodeTwitter");
            Assert.Matches("share to \"face\": [^:]+: " + Regex.Escape("[" + mine + "] This is my friend code"), Log);
            Assert.Matches("share to \"twi\": [^:]+: " + Regex.Escape("[" + mine + "] This is my friend code"), Log);
        }

        [Fact]
        public void Job18_Ads()
        {
            Launch();
            // Expected running totals: launch 0 requests; after play 1 request and 0 shown; back
            // at the menu 2 and 1; relaunch 3 and 2. With ads removed, a further play, menu visit
            // and relaunch add nothing.
            Assert.Equal(0, Count("request AD..."));
            // The level load requests one (not shown in the level) and saves the raised play count.
            Run("tap Play", "wait 5.1");
            Assert.Equal(1, Count("request AD..."));
            Assert.Equal(0, Count("ad: interstitial shown"));

            Run("tap Pause", "tap ConfigMenu", "tap OK", "wait 3");
            Assert.Equal(GameManager.EGameState.ManinMenu, GM.mState);
            Assert.Equal(2, Count("request AD..."));
            Assert.Equal(1, Count("ad: interstitial shown"));

            Launch();
            Assert.Equal(3, Count("request AD..."));
            Assert.Equal(2, Count("ad: interstitial shown"));

            GM.PData.IsADRemoved = true;
            Run("tap Play", "wait 5.1", "tap Pause", "tap ConfigMenu", "tap OK", "wait 3");
            Launch();
            Assert.Equal(3, Count("request AD..."));
            Assert.Equal(2, Count("ad: interstitial shown"));
        }

        [Fact]
        public void Job19_Emotion()
        {
            StartLevel();
            Assert.False(Shown("EmotionIcon"));
            // Rolling slowly over the side edge of the track is a thrill.
            Run("hold right 0.6", "wait 0.3");
            GameObject icon = Example.Game.Find("EmotionIcon");
            Assert.NotNull(icon);
            Assert.StartsWith("thrill", icon.GetComponent<UISprite>().spriteName);
            // Both positions are converted to screen pixels, each with its own camera. The icon
            // must be within 40 px of the ball horizontally and more than 5 px above it.
            Vector3 iconAt = GM.mGUIMgr.UICam.WorldToScreenPoint(icon.transform.position);
            Vector3 ballAt = GM.GameCamera.WorldToScreenPoint(Ball);
            Assert.True(Mathf.Abs(iconAt.x - ballAt.x) < 40 && iconAt.y > ballAt.y + 5, "icon " + iconAt + ", ball " + ballAt);
            Run("wait 0.8");
            Assert.False(Shown("EmotionIcon"));
            // Once the thrill has played out, another emotion is taken.
            icon.transform.parent.GetComponent<NGEmotion>().Activate(GM.Player, "star", true);
            Assert.Equal("star", icon.GetComponent<UISpriteAnimation>().namePrefix);
        }

        [Fact]
        public void Job20_Strings()
        {
            Launch();
            Assert.Contains("load string table from file:English", Log);
            string src = AppContext.BaseDirectory;
            // Walks up from the test binary's folder until one contains src/StringTable.cs, the
            // game's source folder.
            while (!File.Exists(Path.Combine(src, "src", "StringTable.cs")))
            {
                src = Path.GetDirectoryName(src.TrimEnd(Path.DirectorySeparatorChar));
            }
            int ids = 0;
            foreach (string file in Directory.GetFiles(Path.Combine(src, "src"), "*.cs"))
            {
                // Captures the id in calls that pass a string literal as the first GetString
                // argument; calls that pass variables are not matched.
                foreach (Match m in Regex.Matches(File.ReadAllText(file), "GetString\\s*\\(\\s*\"([^\"]+)\""))
                {
                    Assert.False(string.IsNullOrEmpty(StringTable.GetString(m.Groups[1].Value)), m.Groups[1].Value);
                    ids++;
                }
            }
            // More than 15 ids shows the scan really found the game's GetString calls.
            Assert.True(ids > 15);
            Assert.Equal("Cat 2", Text("CatName"));

            Run("tap SelectLevel", "wait 0.5");
            Assert.Equal("Level", Text("LevelsTitle"));
            Assert.Equal("Training", Text("S4Title"));
            Assert.DoesNotContain("can't find string", Log);

            // An unknown id yields an empty string and a warning line, rather than failing.
            Assert.Equal("", StringTable.GetString("no_such_id"));
            Assert.Contains("warning: can't find string in stringtable:no_such_id", Log);
        }

        [Fact]
        public void Job21_Camera()
        {
            StartLevel();
            Run("hold up 1", "wait 0.3");
            Assert.True(Ball.z > 2);
            // The level's camera: 6 behind, 4 above, looking along +z.
            Near(Ball + new Vector3(0, 4, -6), GM.GameCamera.transform.position, 0.3f);

            Run("key space", "wait 0.5");
            CameraChange change = TriggerAtBall<CameraChange>();
            change.TargetAngle = 90;
            change.TargetOffsetZ = 10;
            change.TargetOffsetY = 3;
            Run("wait 3");
            // An angle of 90 with offsets Z 10 and Y 3 ends with the camera 10 units along -x and
            // 3 above the ball. The trigger is destroyed before the next one is placed at the same
            // spot.
            Near(Ball + new Vector3(-10, 3, 0), GM.GameCamera.transform.position);
            UnityEngine.Object.Destroy(change.gameObject);

            CameraRotate rotate = TriggerAtBall<CameraRotate>();
            rotate.TargetAngle = 180;
            rotate.TargetOffsetZ = 8;
            rotate.TargetOffsetY = 5;
            Run("wait 3");
            // At 180 degrees, the offset of 8 lies along +z, in front of the ball.
            Near(Ball + new Vector3(0, 5, 8), GM.GameCamera.transform.position);
            UnityEngine.Object.Destroy(rotate.gameObject);

            // A reverting trigger must bring back the level's own (0, 4, -6) offset.
            TriggerAtBall<CameraChange>().IsRevert = true;
            Run("wait 3");
            Near(Ball + new Vector3(0, 4, -6), GM.GameCamera.transform.position);

            // A goal across 0/360 is reached the short way, and the turn then ends.
            TriggerAtBall<CameraChange>().TargetAngle = 350;
            Run("wait 3");
            // After three seconds the turn to 350 must have finished, not kept rotating.
            Assert.False(CameraController.Instance.IsRotating());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Job22_Input(bool editor)
        {
            Launch();
            // Runs the same input checks with the editor flag both off and on.
            Application.isEditor = editor;
            Run("tap Play", "wait 5.1");
            NGInputController pad = GM.mGUIMgr.GUIInputController;
            // The press-time curve eases 0 -> 1 over the first second.
            Run("hold up 0.25");
            // After a 0.25 s hold, the y input must lie between the mapped values for 0.2 and 0.3,
            // and x must be exactly 0.
            Assert.InRange(pad.CurrentInput.y, GM.Config.GetMappedInput(0.2f), GM.Config.GetMappedInput(0.3f));
            Assert.Equal(0f, pad.CurrentInput.x);
            Run("hold up 1.2");
            // After a 1.2 s hold the input is full, and the ball has moved forward while staying
            // within 0.1 of x = 0.
            Assert.Equal(1f, pad.CurrentInput.y, 3);
            Assert.True(Ball.z > 1 && Mathf.Abs(Ball.x) < 0.1f, "ball at " + Ball);
        }
    }
}
