// Level mechanics (jobs 23-40) met by the ball in a level, and the other kept classes (41-44).
using System;
using System.Linq;
using UnityEngine;
using Xft;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test starts a level, builds its mechanics with Place, drives time and input through Run
    /// with "wait N" and "key space" lines, then checks the ball, the effect objects and the text
    /// that GameTest gathers in Log.
    /// </summary>
    public class MechanicsTests : GameTest
    {
        /// <summary>
        /// Read through GameManager at each use, so it is the player of the level that the current
        /// test started.
        /// </summary>
        PlayerEntity Ball { get { return GameManager.Instance.Player; } }

        // As GameTest.Run, but only a thrown exception ("error: ...Exception") counts: the game itself
        // logs the FileNotFoundException of a missing save or replay file as an info line.
        new void Run(params string[] lines)
        {
            // Log text from before this call is skipped, so earlier output of the test doesn't
            // fail these lines.
            int from = Log.Length;
            foreach (string line in lines)
            {
                // Execute must return true, and the line itself serves as the failure message.
                Assert.True(Example.Game.Execute(line), line);
                Assert.DoesNotContain("no active", Log.Substring(from));
                Assert.DoesNotMatch("(?m)^error: .*Exception", Log.Substring(from));
            }
        }

        // A level object as a scene holds it: under the level's DynamicObjs, box collider and
        // renderer, the mechanic's component wired while inactive, then activated.
        T Place<T>(string name, float x, float y, float z, Vector3 size, bool trigger = false, Action<T> wire = null, string tag = null) where T : Component
        {
            // Passes a null body, so the object gets a box collider of the given size.
            return Place(name, x, y, z, size, trigger, wire, tag, null);
        }

        // body: a ball of that radius with a Rigidbody instead of a box.
        T Place<T>(string name, float x, float y, float z, Vector3 size, bool trigger, Action<T> wire, string tag, float? body) where T : Component
        {
            GameObject go = new GameObject(name);
            // Unity does not run Awake or OnEnable on components of an inactive object, so the
            // mechanic's own start-up runs only at the SetActive below, after wire has set its
            // fields.
            go.SetActive(false);
            // Parented first with false so the local values stay as they are, then placed in world
            // space on the next line.
            go.transform.SetParent(GameManager.Instance.CurLevel.DynamicObjs.transform, false);
            go.transform.position = new Vector3(x, y, z);
            if (tag != null)
            {
                go.tag = tag;
            }
            if (body != null)
            {
                go.AddComponent<Rigidbody>();
                // With a body the size argument is ignored, as the tests that pass Vector3.zero
                // rely on.
                go.AddComponent<SphereCollider>().radius = body.Value;
            }
            else
            {
                BoxCollider box = go.AddComponent<BoxCollider>();
                box.size = size;
                box.isTrigger = trigger;
            }
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(name);
            T c = go.AddComponent<T>();
            if (wire != null)
            {
                wire(c);
            }
            go.SetActive(true);
            return c;
        }

        // The ball rolls along +z from the start checkpoint at that speed.
        void Roll(float speed, float seconds)
        {
            // Only the velocity is set; position and spin stay as they are, and Run then advances
            // the game time.
            Ball.Rigid.velocity = new Vector3(0, 0, speed);
            Run("wait " + seconds);
        }

        static bool Playing(string effect)
        {
            // Inactive children are searched too, so an effect that exists but has stopped gives
            // false, the same as one that was never made.
            return GameManager.EffectMgr.GetComponentsInChildren<XffectComponent>(true).Any(e => e.name == effect && e.IsPlaying);
        }

        void Revertable(params Component[] objs)
        {
            foreach (Component c in objs)
            {
                // Each object gets a RevertableObj, and the level's list is replaced by exactly
                // these, so "key space" in the test puts them back as they were placed.
                c.gameObject.AddComponent<RevertableObj>();
            }
            GameManager.Instance.CurLevel.RevertableObjs = objs.Select(c => c.GetComponent<RevertableObj>()).ToArray();
        }

        [Fact]
        public void Job23_AcceleratorBoostsAlongForward()
        {
            StartLevel();
            // A 90° turn about y points the accelerator's forward along +x, across the ball's +z
            // path, so a boost shows as x velocity.
            Place<Accelerator>("Accelerator", 0, 0.5f, 1.5f, new Vector3(4, 2, 1), true, a => a.transform.rotation = Quaternion.Euler(0, 90, 0));
            Roll(5, 0.3f);
            Assert.True(Ball.Rigid.velocity.x > 30, "boost along +x: " + Ball.Rigid.velocity);
            Assert.True(Ball.Rigid.angularVelocity.magnitude > 5, "spin: " + Ball.Rigid.angularVelocity);
        }

        [Fact]
        public void Job24_DashPlaneLaunchesUpWithDust()
        {
            StartLevel();
            // A thin trigger pad lying on the ball's path, launching with Magnitude 12.
            Place<DashPlane>("DashPlane", 0, 0.1f, 1.5f, new Vector3(4, 0.2f, 1), true, d => d.Magnitude = 12);
            Roll(5, 0.3f);
            Assert.True(Ball.Rigid.velocity.y > 5, "launched up: " + Ball.Rigid.velocity);
            Assert.True(Playing("dust"));
            // Four more seconds and the dust effect must have stopped by itself.
            Run("wait 4");
            Assert.False(Playing("dust"));
        }

        [Fact]
        public void Job25_AirFieldPushesUpWeakerOffCentre()
        {
            StartLevel();
            // A 6-unit cube centred on the ball's column, so its half size is 3 and the ball
            // starts right at the centre.
            AirField field = Place<AirField>("AirField", 0, 0.5f, 0, new Vector3(6, 6, 6), true, f => { f.Magnitude = 30; f.Attenuation = 1; });
            Run("wait 0.5");
            Assert.True(Ball.transform.position.y > 1.5f, "pushed up at the centre: " + Ball.transform.position);
            // 2.7 off centre (of 3) the push is a tenth: weaker than gravity.
            field.transform.position = new Vector3(2.7f, 0.5f, 0);
            // Space puts the ball back at its start before it waits inside the moved field.
            Run("key space", "wait 0.5");
            Assert.True(Ball.transform.position.y < 0.6f, "off centre stays down: " + Ball.transform.position);
            Assert.Equal(3f, Ball.Rigid.drag);
            // Right above the box but farther from its centre than half its height: no push, no pull.
            Ball.transform.position = new Vector3(2.7f, 5.5f, 0);
            Ball.Rigid.velocity = Vector3.zero;
            Run("wait 0.2");
            // Gravity alone gives about -1.96 after 0.2 s, so any extra pull would push the
            // velocity below -2.
            Assert.True(Ball.Rigid.velocity.y > -2f, "falls as under gravity alone: " + Ball.Rigid.velocity);
        }

        [Fact]
        public void Job26_BouncyCloudLaunchesUntilLanding()
        {
            StartLevel();
            // The cloud spans z 4 to 5, and the ball is placed in the air at z 1 so it drops onto
            // it while rolling at 8.
            Place<BouncyCloud>("BouncyCloud", 0, 0.25f, 4.5f, new Vector3(4, 0.5f, 1), false, c => c.Magnitude = 10);
            // The ball drops onto the cloud from the air.
            Ball.transform.position = new Vector3(0, 2, 1);
            Roll(8, 0.5f);
            Assert.Contains("sound: s_jump", Log);
            Assert.Equal(EState.Bouncing, Ball.State);
            Assert.True(Ball.Rigid.velocity.y > 3, "launched up: " + Ball.Rigid.velocity);
            Assert.Equal(Ball.DataPref.InAirDrag, Ball.Rigid.drag);
            Run("wait 2");
            // Landing past the cloud's far edge at 5 switches the ball back to Moving with no
            // drag.
            Assert.True(Ball.transform.position.z > 5.5f, "landed past the cloud: " + Ball.transform.position);
            Assert.Equal(EState.Moving, Ball.State);
            Assert.Equal(0f, Ball.Rigid.drag);
        }

        [Fact]
        public void Job27_BumperBouncesBackAndFlashes()
        {
            StartLevel();
            Bumper bumper = Place<Bumper>("Bumper", 0, 0.5f, 2, new Vector3(4, 1, 1));
            Roll(6, 0.3f);
            Assert.Contains("sound: s_bump", Log);
            // The ball came in at +6, so below -20 means it was thrown back at more than three
            // times that speed.
            Assert.True(Ball.Rigid.velocity.z < -20, "bounced back: " + Ball.Rigid.velocity);
            Assert.NotEqual(Color.black, bumper.Mat.GetColor("_Color"));
        }

        [Fact]
        public void Job28_BreakableBreaksUnderFireBallBuffAndReturnsOnRevert()
        {
            StartLevel();
            // Tagged as a scene tags it; the ball carries a FireBallBuff when it hits the wall.
            Breakable wall = Place<Breakable>("Breakable", 0, 0.5f, 2, new Vector3(4, 1, 1), tag: "Breakable");
            Revertable(wall);
            Ball.AddBuff(new FireBallBuff(Ball, 5, 2));
            Roll(8, 0.3f);
            Assert.False(wall.gameObject.activeSelf);
            Assert.Contains("sound: s_break", Log);
            Assert.True(Playing("break"));
            // The return puts the broken wall back through its RevertableObj.
            Run("key space", "wait 0.1");
            Assert.True(wall.gameObject.activeSelf);
        }

        [Fact]
        public void Job29_BridgeTiltsWhenActivatedAndBackOnRevert()
        {
            StartLevel();
            Bridge bridge = Place<Bridge>("Bridge", 0, 0.5f, 4, new Vector3(4, 0.2f, 4));
            Revertable(bridge);
            Run("wait 0.2");
            Assert.Equal(Quaternion.identity, bridge.transform.rotation);
            // The bridge does not tilt by itself; only the OnActivate message starts it.
            bridge.SendMessage("OnActivate");
            Run("wait 0.4");
            float half = bridge.transform.eulerAngles.x;
            // From 0 (360) toward 270, so after 0.4 s the x angle lies somewhere between, and
            // after a full second it is at 270.
            Assert.True(half > 280 && half < 350, "on its way: " + half);
            Run("wait 0.6");
            Assert.Equal(270f, bridge.transform.eulerAngles.x, 1);
            Run("key space", "wait 0.2");
            Assert.Equal(Quaternion.identity, bridge.transform.rotation);
            Assert.False(bridge.IsActivated);
        }

        static int Count(string text, string line)
        {
            // Counts lines whose trimmed text equals the whole line, so "sound: s_cannonshot" is
            // not matched inside a longer line.
            return text.Split('\n').Count(l => l.Trim() == line);
        }

        // T1 faces the ball and fires at once, then every interval (the pool grows); T2 starts
        // turned away, aims, fires a following ball after FireInterval, then pauses.
        [Theory]
        [InlineData(Cannon.EType.T1)]
        [InlineData(Cannon.EType.T2)]
        public void Job30_CannonFiresBallsThatHurt(Cannon.EType type)
        {
            StartLevel();
            ObjectPool pool = GameManager.Instance.ObjectsPool;
            bool t1 = type == Cannon.EType.T1;
            // The pooled ball is set to fly straight for T1 and to follow for T2 before the cannon
            // exists.
            pool.transform.Find("ball1").GetComponent<CannonBall>().Type = t1 ? CannonBall.EType.Straight : CannonBall.EType.Follow;
            // The cannon stands 8 units along +x; a -90° turn makes T1 face -x toward the ball,
            // while T2 faces +z and has to turn.
            Cannon cannon = Place<Cannon>("Cannon", 8, 1, 0, new Vector3(1, 1, 1), false, c =>
            {
                c.Type = type;
                c.FireInterval = t1 ? 0.1f : 0.5f;
                c.PauseTime = 2;
                c.transform.rotation = Quaternion.Euler(0, t1 ? -90 : 0, 0);
            }, "Cannon");
            Run("wait 0.15");
            int balls = pool.GetComponentsInChildren<CannonBall>(true).Length;
            if (t1)
            {
                // At 0.1 s intervals, 0.15 s fits a shot at once and one more, two in all.
                Assert.Equal(2, Count(Log, "sound: s_cannonshot"));
                Assert.True(balls >= 2, "pool grew: " + balls);
            }
            else
            {
                Assert.DoesNotContain("s_cannonshot", Log);
                Run("wait 0.4");
                Assert.Equal(1, Count(Log, "sound: s_cannonshot"));
                // A dot above 0.96 means the cannon faces within about 16° of -x.
                Assert.True(Vector3.Dot(cannon.transform.forward, Vector3.left) > 0.96f, "aimed: " + cannon.transform.forward);
            }
            Run("wait 0.35");
            int hits = Count(Log, "sound: s_explode");
            Assert.True(hits >= 1);
            // Each explosion costs one point of LevelHp, starting from 3.
            Assert.Equal(3 - hits, GameManager.Instance.PData.LevelHp);
            Assert.True(Ball.Rigid.velocity.x < -1 || Ball.transform.position.x < -0.3f, "pushed away: " + Ball.transform.position);
            if (!t1)
            {
                Run("wait 1");
                // A second later there is still one shot, as the two-second pause holds the next.
                Assert.Equal(1, Count(Log, "sound: s_cannonshot"));
            }
        }

        [Fact]
        public void Job31_ChainTriggerLightsTheNextWithClimbingNotes()
        {
            StartLevel();
            // The far unit lies off the ball's path, and the back unit lies behind the start at z
            // -2.
            ChainTrigger far = Place<ChainTrigger>("Chain2", 10, 0.5f, 0, new Vector3(1, 1, 1), false, c => c.Type = 1);
            ChainTrigger back = Place<ChainTrigger>("Chain3", 0, 0.5f, -2, new Vector3(4, 1, 1), false, c => c.Type = 1);
            // The first unit: its collider turns into a hidden trigger, a second one stays solid.
            ChainTrigger first = Place<ChainTrigger>("Chain1", 0, 0.5f, 2, new Vector3(4, 1, 1), false, c =>
            {
                c.Next = far;
                // The extra collider, added while inactive, is the one the existing comment says
                // stays solid.
                c.gameObject.AddComponent<BoxCollider>().size = new Vector3(4, 1, 1);
            });
            Run("wait 0.1");
            // An unlit unit starts with its renderer off.
            Assert.False(far.MR.enabled);
            Roll(6, 0.3f);
            Assert.True(far.IsActivated);
            Assert.True(far.MR.enabled);
            Assert.False(first.IsActivated);
            string note = Log.Split('\n').Last(l => l.StartsWith("sound: C")).Trim();
            // The note's last character is its digit, e.g. "sound: C3" gives 3.
            int n = note[note.Length - 1] - '0';
            Roll(-6, 0.6f);
            Assert.True(back.IsActivated);
            // The next note climbs by one and wraps after 7: C3 is followed by C4, C7 by C1.
            Assert.EndsWith("sound: C" + (n % 7 + 1), Log.Split('\n').Last(l => l.StartsWith("sound: C")).Trim());
        }

        [Fact]
        public void Job32_DissolveObjCyclesAndLetsTheBallThrough()
        {
            StartLevel();
            // Placed at z 60, away from the other objects, with a top face at y 0 on which the
            // ball rests at 0.5.
            DissolveObj floor = Place<DissolveObj>("Dissolve", 0, -0.5f, 60, new Vector3(4, 1, 4), false, d =>
            {
                d.OtherColliders = new Collider[0];
                d.NormalTime = 0.5f;
                d.FlashTime = 0.5f;
            });
            Ball.transform.position = new Vector3(0, 0.5f, 60);
            // At 0.8 s, with both times 0.5, the floor is flashing yet still holds the ball.
            Run("wait 0.8");
            Assert.True(floor.Mat.GetColor("_Color").a < 1, "flashing");
            Assert.Equal(0.5f, Ball.transform.position.y, 1);
            Run("wait 0.7");
            Assert.True(floor.Collide.isTrigger);
            Assert.True(floor.Mat.GetFloat("_Threshold") >= 1);
            Run("wait 1");
            Assert.False(floor.Collide.isTrigger);
            // The floor is solid again at 2.5 s, but the ball already dropped while it was a
            // trigger.
            Assert.True(Ball.transform.position.y < 0, "fell through while it slept: " + Ball.transform.position);
            Run("wait 0.5");
            Assert.Equal(0f, floor.Mat.GetFloat("_Threshold"), 2);
            // By 3 s the dissolve threshold is back to 0 and the colour fully opaque.
            Assert.Equal(1f, floor.Mat.GetColor("_Color").a, 2);
        }

        [Fact]
        public void Job33_FallingGroundShakesFallsAndComesBack()
        {
            StartLevel();
            FallingGround ground = Place<FallingGround>("FallingGround", 0, 0.5f, 2, new Vector3(4, 1, 1));
            Revertable(ground);
            // Left untouched for half a second the ground stays still; only the ball's contact
            // makes it shake.
            Run("wait 0.5");
            Assert.Equal(Quaternion.identity, ground.transform.rotation);
            Roll(6, 0.5f);
            Assert.NotEqual(Quaternion.identity, ground.transform.rotation);
            Run("wait 1");
            Assert.True(ground.transform.position.y < 0, "falling: " + ground.transform.position);
            Run("wait 1.5");
            Assert.False(ground.gameObject.activeSelf);
            Run("key space", "wait 0.1");
            Assert.True(ground.gameObject.activeSelf);
            // The return reactivates the ground at exactly the position where it was placed.
            Assert.Equal(new Vector3(0, 0.5f, 2), ground.transform.position);
        }

        [Fact]
        public void Job34_FireBallTriggerDropsAFireBallThatBreaks()
        {
            StartLevel();
            // The target hangs 3 up, above the trigger, where a falling fire ball meets it.
            Breakable target = Place<Breakable>("Breakable", 0, 3, 2, new Vector3(1, 1, 1), tag: "Breakable");
            Place<FireBallTrigger>("FireBallTrigger", 0, 0.5f, 2, new Vector3(4, 1, 1));
            Roll(6, 0.3f);
            // Single also fails the test unless the pool holds exactly one FireBall.
            FireBall fire = GameManager.Instance.ObjectsPool.GetComponentsInChildren<FireBall>(true).Single();
            Assert.True(fire.gameObject.activeSelf);
            Assert.True(fire.transform.position.y > 10, "dropped from above: " + fire.transform.position);
            Run("wait 1");
            Assert.False(target.gameObject.activeSelf);
            Assert.Contains("sound: s_break", Log);
            Assert.False(fire.gameObject.activeSelf);
        }

        [Fact]
        public void Job35_FlashBridgeFadesInAndHidesOnRevert()
        {
            StartLevel();
            FlashBridge bridge = Place<FlashBridge>("FlashBridge", 0, 0.5f, 4, Vector3.one, true, b =>
            {
                // Both parts are made inside wire, before activation, so the bridge has them when
                // its start-up runs.
                b.Obj = new GameObject("BridgeObj");
                b.Shell = new GameObject("BridgeShell");
                foreach (GameObject part in new GameObject[] { b.Obj, b.Shell })
                {
                    part.transform.SetParent(b.transform, false);
                    part.AddComponent<MeshRenderer>();
                }
                b.Obj.AddComponent<BoxCollider>().size = new Vector3(4, 0.2f, 4);
            });
            Revertable(bridge);
            Run("wait 0.1");
            Assert.False(bridge.Obj.activeSelf);
            bridge.SendMessage("OnActivate");
            Run("wait 0.1");
            Assert.Contains("sound: s_flashbridge", Log);
            Assert.True(bridge.Obj.activeSelf && bridge.Shell.activeSelf);
            Run("wait 0.3");
            Assert.True(bridge.ObjMat.GetColor("_TintColor").a > 0.9f);
            // Once the object has faded in, the shell is hidden.
            Assert.False(bridge.Shell.activeSelf);
            Run("key space", "wait 0.1");
            Assert.False(bridge.Obj.activeSelf);
        }

        [Fact]
        public void Job36_FlashObjFadesOutPassableAndBack()
        {
            StartLevel();
            FlashObj wall = Place<FlashObj>("FlashObj", 0, 0.5f, 2, new Vector3(4, 1, 1), false, f => { f.NormalTime = 0.5f; f.FlashTime = 0.5f; });
            // With 0.5 s times the wall is still solid at 1.9 s and passable at 3.2 s with its
            // renderer off.
            Run("wait 1.9");
            Assert.False(wall.Collide.isTrigger);
            Run("wait 1.3");
            Assert.True(wall.Collide.isTrigger);
            Assert.False(wall.MR.enabled);
            Roll(10, 0.5f);
            Assert.True(Ball.transform.position.z > 3, "passed through: " + Ball.transform.position);
            Run("wait 0.5");
            Assert.False(wall.Collide.isTrigger);
            Assert.True(wall.MR.enabled);
            Run("wait 0.6");
            // After another 0.6 s the colour is fully opaque again.
            Assert.Equal(1f, wall.Mat.GetColor("_Color").a);
        }

        // Tweens (position with auto reactivation, rotation) revert and wait; the rotator and the
        // AnimForce body spin all along.
        [Fact]
        public void Job37_MovingPartsFollowTheirCurves()
        {
            StartLevel();
            // The lift rises 2 from y 0.5: 1.5 at 0.5 s and 2.5 at 1 s; AutoActivate lets it start
            // again later without being touched.
            BBTweenPosition lift = Place<BBTweenPosition>("Lift", 0, 0.5f, 5, Vector3.one, false, t => { t.Offset = new Vector3(0, 2, 0); t.AutoActivate = true; });
            BBTweenRotation door = Place<BBTweenRotation>("Door", 2, 0.5f, 5, Vector3.one, false, t => t.GoalAngle = 90);
            BBTweenRotation flip = Place<BBTweenRotation>("Flip", 4, 0.5f, 5, Vector3.one, false, t => t.GoalAngle = 180);
            ActRotatorExample rotator = Place<ActRotatorExample>("Rotator", -2, 0.5f, 5, Vector3.one);
            // A sphere body of radius 0.5, so Vector3.zero for the size is not used.
            AnimForce top = Place<AnimForce>("Top", 0, 0.5f, 8, Vector3.zero, false, f => f.AngularVelocity = new Vector3(0, 5, 0), null, 0.5f);
            Revertable(lift, door);
            Run("wait 0.5");
            Assert.Equal(1.5f, lift.transform.position.y, 2);
            Assert.Equal(45f, door.transform.eulerAngles.y, 1);
            // A half turn goes on from 180 in its second cycle.
            Run("wait 0.75");
            Assert.InRange(flip.transform.eulerAngles.y, 190f, 225f);
            Run("wait 0.25");
            Assert.Equal(2.5f, lift.transform.position.y, 2);
            Assert.InRange(door.transform.eulerAngles.y, 40, 50);
            // After the return both tweens rest at their start for 2.5 s; only the lift, through
            // AutoActivate, moves again within the next second.
            Run("key space", "wait 2.5");
            Assert.Equal(0.5f, lift.transform.position.y);
            Assert.Equal(Quaternion.identity, door.transform.rotation);
            Run("wait 1");
            Assert.True(lift.transform.position.y > 0.6f, "moving again: " + lift.transform.position);
            Assert.Equal(Quaternion.identity, door.transform.rotation);
            Assert.True(Quaternion.Angle(Quaternion.identity, rotator.transform.rotation) > 20, "spun");
            Assert.True(top.Rigid.angularVelocity.y > 4.9f, "kept spinning: " + top.Rigid.angularVelocity);
        }

        [Fact]
        public void Job38_EnemyWaitsThenChasesAndBouncesOff()
        {
            StartLevel();
            // A sphere body of radius 0.5 with a chase radius of 6; the first second shows it
            // waiting in place while the ball is out of reach.
            EnemyController enemy = Place<EnemyController>("Enemy", 0, 0.5f, 8, Vector3.zero, false, e => { e.Radius = 6; e.gameObject.AddComponent<EnemyEntity>(); }, null, 0.5f);
            Run("wait 1");
            Assert.Equal(new Vector3(0, 0.5f, 8), enemy.transform.position);
            // At 4 per second for 2.2 s the ball covers 8.8 units toward the enemy at z 8.
            Roll(4, 2.2f);
            Assert.Contains("sound: s_collide", Log);
            // Both are pushed apart after the hit: the ball back along -z, the enemy on along +z.
            Assert.True(Ball.Rigid.velocity.z < -3 && enemy.GetComponent<Rigidbody>().velocity.z > 3, "pushed apart");
        }

        // A checkpoint passed lights and becomes the one to return to; returning puts the
        // revertable crate the ball knocked back in place.
        [Fact]
        public void Job39_CheckPointLightsAndReturnRevertsTheLevel()
        {
            StartLevel();
            // The second checkpoint, at z 15, where the return at the end puts the ball.
            CheckPoint point = GameManager.Instance.CurLevel.CheckPoints[1];
            RevertableObj crate = Place<RevertableObj>("Crate", 0, 0.5f, 17, Vector3.zero, false, null, null, 0.5f);
            GameManager.Instance.CurLevel.RevertableObjs = new[] { crate };
            Ball.transform.position = new Vector3(0, 0.5f, 13);
            // From z 13 at 6 per second, one second carries the ball past the checkpoint at 15 and
            // into the crate at 17.
            Roll(6, 1);
            Assert.True(point.IsActivated);
            Assert.Contains("sound: s_checkpoint", Log);
            Assert.True(Playing("flag_stars"));
            Assert.Equal("flag2", point.Mat.mainTexture.name);
            Assert.True(crate.transform.position.z > 17.1f, "knocked: " + crate.transform.position);
            Run("key space", "wait 0.1");
            Assert.Equal(15f, Ball.transform.position.z, 1);
            Assert.Equal(new Vector3(0, 0.5f, 17), crate.transform.position);
            // The return also clears the crate's velocity, not only its position.
            Assert.Equal(Vector3.zero, crate.GetComponent<Rigidbody>().velocity);
        }

        [Fact]
        public void Job40_BuffsSetTheSpinCap()
        {
            StartLevel();
            float cap = Ball.DataPref.MaxAngular;
            // DownSpeedUp: a fast ball may spin faster while Moving, not while bouncing off a cloud.
            Place<BouncyCloud>("BouncyCloud", 0, 0.25f, 10, new Vector3(6, 0.5f, 10), false, c => c.Magnitude = 10);
            Ball.transform.position = new Vector3(0, 2, 1);
            Roll(20, 0.1f);
            // Rolling at 20, the ball's cap is raised to cap times AccVelocityFactor.
            Assert.Equal(cap * Ball.DataPref.AccVelocityFactor, Ball.Rigid.maxAngularVelocity, 3);
            Run("wait 0.4");
            Assert.Equal(EState.Bouncing, Ball.State);
            Assert.True(Ball.Rigid.velocity.magnitude > Ball.DataPref.AccVelocityThreshold, "fast: " + Ball.Rigid.velocity);
            // Although the ball is fast while bouncing, the cap falls back to the base value.
            Assert.Equal(cap, Ball.Rigid.maxAngularVelocity);
            // Space puts the ball back at the start, ending the bounce before the buffs are tried.
            Run("key space", "wait 0.5");
            // The others set the cap, with their effect, for their time; a second of a kind is refused.
            BaseBuff[] buffs = { new SpeedUpBuff(Ball, 0.2f, 2), new SlowDownBuff(Ball, 0.2f, 2), new FireBallBuff(Ball, 0.2f, 3) };
            float[] caps = { 2 * cap, cap / 2, 3 * cap };
            string[] effects = { "dust", null, "fireball" };
            for (int i = 0; i < buffs.Length; i++)
            {
                Ball.AddBuff(buffs[i]);
                // Each buff is added twice; the second add is refused with a warning, which gives
                // the 3 counted below.
                Ball.AddBuff(buffs[i]);
                Run("wait 0.1");
                // With 0.2 s buffs, the cap holds at 0.1 s and is back to base by 0.25 s.
                Assert.Equal(caps[i], Ball.Rigid.maxAngularVelocity, 3);
                Assert.True(effects[i] == null || Playing(effects[i]), effects[i]);
                Run("wait 0.15");
                Assert.Equal(cap, Ball.Rigid.maxAngularVelocity);
            }
            Assert.Equal(3, Count(Log, "warning: can't add duplicated buff!"));
            // A removed buff leaves on the next update.
            Ball.AddBuff(new SlowDownBuff(Ball, -1, 2));
            Run("wait 0.5");
            Assert.Equal(cap / 2, Ball.Rigid.maxAngularVelocity);
            Ball.RemoveBuff(BaseBuff.EType.SlowDown);
            // A single short wait is enough for the removal to show.
            Run("wait 0.016");
            Assert.Equal(cap, Ball.Rigid.maxAngularVelocity);
            // DownSpeedUp ending while the ball is fast and Moving puts the base cap back.
            Roll(20, 0.1f);
            Assert.Equal(cap * Ball.DataPref.AccVelocityFactor, Ball.Rigid.maxAngularVelocity, 3);
            Ball.RemoveBuff(BaseBuff.EType.DownSpeedUp);
            Run("wait 0.016");
            Assert.Equal(cap, Ball.Rigid.maxAngularVelocity);
        }
    }
}
