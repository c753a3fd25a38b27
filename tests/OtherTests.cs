// Jobs 41-44 of shared/JOBS.md: screen layouts, files, cheat detection, other versions' classes.
using System.Linq;
using System.Reflection;
using System.Text;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xft;
using Xunit;

namespace Tests
{
    public class OtherTests : GameTest
    {
        PlayerEntity Ball { get { return GameManager.Instance.Player; } }

        // A widget placed on the UI takes its layout (position, scale, label width) from the aspect.
        [Theory]
        [InlineData(960, 640, 1)]
        [InlineData(1136, 640, 5)]
        [InlineData(2048, 1536, 9)]
        public void Job41_IphoneConfigPicksLayoutFromAspect(int width, int height, int layout)
        {
            Launch();
            Screen.width = width;
            Screen.height = height;
            GameObject go = new GameObject("Widget");
            go.SetActive(false);
            go.transform.SetParent(GameManager.GUIMgr.transform, false);
            UILabel label = go.AddComponent<UILabel>();
            IphoneConfig config = go.AddComponent<IphoneConfig>();
            config.UseTextConfig = true;
            config.UniversalPos = new Vector3(1, 0, 0);
            config.IP5Pos = new Vector3(5, 0, 0);
            config.IpadPos = new Vector3(9, 0, 0);
            config.UniversalScale = Vector3.one;
            config.IP5Scale = Vector3.one * 5;
            config.IpadScale = Vector3.one * 9;
            config.UniversalTextWidth = 100;
            config.IP5TextWidth = 500;
            config.IpadTextWidth = 900;
            go.SetActive(true);
            Assert.Equal(new Vector3(layout, 0, 0), go.transform.localPosition);
            Assert.Equal(Vector3.one * layout, go.transform.localScale);
            Assert.Equal(layout * 100, label.lineWidth);
        }

        // The string table saved by name lands in the save folder as gb2312 "id|text" lines.
        [Fact]
        public void Job42_StringTableSavesGb2312LinesInSaveFolder()
        {
            Launch();
            StringTable table = StringTable.Instance;
            table.StringItems = table.StringItems.Append(new StringItem("cat", "猫球")).ToArray();
            table.SaveToFile("strings.txt");
            Assert.True(GameTools.FileExists("strings.txt"));
            byte[] bytes = GameTools.Load("strings.txt");
            Assert.NotNull(bytes);
            string text = Encoding.GetEncoding("gb2312").GetString(bytes);
            Assert.Equal(string.Concat(table.StringItems.Select(i => i.Id + "|" + i.Text.Replace("\n", "<br>") + "\n")), text);
            Assert.Contains("<br>", text);
            Assert.Equal(new byte[] { 0xC3, 0xA8 }, bytes.Skip(bytes.Length - 5).Take(2));
            Assert.True(GameTools.Save("strings.txt", null));
            Assert.False(GameTools.FileExists("strings.txt"));
        }

        // Gems altered in memory are caught when the HP bar reads them; a speed hack calls back.
        // Either way time stops and the game is paused.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Job43_CheatFreezesAndPauses(bool gems)
        {
            StartLevel();
            Ball.Rigid.velocity = new Vector3(0, 0, 3);
            if (gems)
            {
                PlayerData data = GameManager.Instance.PData;
                object tampered = data.GemsCount;
                typeof(ObscuredInt).GetField("mCheck", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(tampered, 999);
                data.GemsCount = (ObscuredInt)tampered;
                Run("tap HpBar");
            }
            else
            {
                SpeedHackDetector.Callback();
            }
            Vector3 at = Ball.transform.position;
            Run("wait 1");
            Assert.Contains("cheater detected!!", Log);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(GameManager.EGameState.Pause, GameManager.Instance.mState);
            Assert.Equal(at, Ball.transform.position);
        }

        // Placed or called in a level, each does its work.
        [Fact]
        public void Job44_OtherVersionsClassesWork()
        {
            StartLevel();
            // CatVisual keeps its offset from the ball and plays the walk at a rate set by the spin.
            GameObject cat = new GameObject("CatVisual");
            cat.transform.position = Ball.transform.position + Vector3.up;
            Animator anim = cat.AddComponent<Animator>();
            cat.AddComponent<CatVisual>().Init(Ball);
            // GhostController turns its up axis along a move; still, it is left as it is.
            GameObject ghost = new GameObject("GhostController");
            ghost.AddComponent<GhostController>();
            // RippleEvent splashes and keeps a ripple under the ball until done.
            RippleEvent ripple = new RippleEvent(Ball);
            GameManager.EventMgr.AddEvent(ripple);
            Run("wait 0.1");
            ghost.transform.position = new Vector3(1, 0, 0);
            Ball.Rigid.velocity = new Vector3(0, 0, 6);
            Run("wait 0.5");
            Assert.Equal(Ball.transform.position + Vector3.up, cat.transform.position);
            Assert.Equal("A_walk", anim.CurrentState);
            Assert.True(anim.speed > 0.5f, "walk rate: " + anim.speed);
            Assert.True(Vector3.Distance(Vector3.right, ghost.transform.up) < 0.01f, "up: " + ghost.transform.up);
            XffectComponent[] effects = GameManager.EffectMgr.GetComponentsInChildren<XffectComponent>(true);
            XffectComponent ring = effects.Single(e => e.name == "ripple" && e.IsPlaying);
            Assert.Contains(effects, e => e.name == "water_splash" && e.IsPlaying);
            Assert.Equal(Ball.transform.position + Vector3.up * 0.3f, ring.transform.position);
            ripple.IsDone = true;
            Run("wait 0.1");
            Assert.False(ring.IsPlaying);
            // NGNotavailable's buttons open the store pages, and cancel hides the dialog.
            NGNotavailable dialog = new GameObject("NotAvailable").AddComponent<NGNotavailable>();
            dialog.ClickAppStore();
            dialog.ClickGooglePlay();
            dialog.OnCancel();
            Assert.Contains("open URL: https://itunes.apple.com/", Log);
            Assert.Contains("open URL: https://play.google.com/", Log);
            Assert.False(dialog.gameObject.activeSelf);
        }
    }
}
