/*
 * Runs the game's scene through xUnit facts that step time frame by frame with Engine.Frame and
 * then check the player, squad, bullets, civilians, texts, ads, log overlay, sound, timers and
 * object pool. Every fact begins with NewScene, which empties the engine and saved prefs, seeds
 * the kill count and language, releases the mouse and builds a new Scene, so no fact sees objects
 * left by another. Run turns seconds into whole frames, Squad reads the soldiers under the player,
 * and Press holds the mouse at one screen point. Logs gathers every logged message so facts can
 * look for markers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Assets.Scripts.Common;
using Assets.Scripts.PursuitZombieCommon;
using Assets.Scripts.PursuitZombieGame.Battle;
using Assets.Scripts.PursuitZombieGame.Battle.Bullet;
using Assets.Scripts.PursuitZombieGame.Battle.Soldier;
using Assets.SampleScene;
using Example;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The game keeps static state (each singleton's Inst, PlayerPrefs, the frame clock).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class GameTests
    {
        /// <summary>
        /// Shared by every fact; NewScene clears it, so a fact only sees messages logged after its
        /// own scene was built.
        /// </summary>
        private static readonly List<string> Logs = new List<string>();

        static GameTests()
        {
            // Subscribed once for the whole test run; the stack trace and log type are dropped and
            // only the message text is kept.
            Application.logMessageReceived += (message, stackTrace, type) => Logs.Add(message);
        }

        /// <summary>
        /// Defaults to zero saved kills and English. The engine is cleared before the prefs are
        /// wiped and the scene is built, so objects from an earlier fact are gone.
        /// Advertisement.result is reset to Finished so each fact starts from a completed ad.
        /// </summary>
        private static Scene NewScene(int kills = 0, int language = (int) SystemLanguage.English)
        {
            Engine.Clear();
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt("kill", kills);
            PlayerPrefs.SetInt("language", language);
            Input.mouseHeld = false;
            Advertisement.result = ShowResult.Finished;
            Logs.Clear();
            return Scene.Build();
        }

        private static void Run(float seconds)
        {
            // Rounds to the nearest whole frame count: if deltaTime were 0.02, Run(0.5f) would
            // step 25 frames. Facts that split a wait as 0.9 then 0.2 seconds depend on this
            // rounding to land on each side of a one-second limit.
            Engine.Frame((int) Math.Round(seconds / Time.deltaTime));
        }

        private static List<SoldierAI> Squad(Scene scene)
        {
            // The list follows the child order under Soldiers, so the index of a soldier matches
            // its place among those children.
            return scene.Player.transform.Find("Soldiers").Cast<Transform>().Select(t => t.GetComponent<SoldierAI>()).ToList();
        }

        private static void Press()
        {
            // One fixed screen point; the firing fact expects the aim to land in line with the
            // camera and five units farther along z.
            Input.mousePosition = new Vector3(540, 1460, 0);
            Input.mouseHeld = true;
        }

        [Fact]
        public void SavedKillsPickTheSquadAtStart()
        {
            // With 500 saved kills the starting squad is three soldiers of kinds 0, 1 and 2,
            // placed at x 0, -1 and 1 on the same z row.
            var scene = NewScene(500);
            Engine.Frame();

            var squad = Squad(scene);
            Assert.Equal(new[] {0, 1, 2}, squad.Select(s => s.RoleType));
            Assert.Equal(new[] {0f, -1f, 1f}, squad.Select(s => s.transform.localPosition.x));
            Assert.All(squad, s => Assert.Equal(0, s.transform.localPosition.z));
        }

        [Fact]
        public void APressAimsAndTheSquadFires()
        {
            var scene = NewScene(500);
            // Hits every civilian first, then waits 1.2 seconds before the press.
            scene.Civilians.ForEach(c => c.Hit());
            Run(1.2f);
            var squad = Squad(scene);
            Press();
            Engine.Frame();

            var shoot = scene.Player.transform.Find("Shoot").position;
            var camera = Camera.main.transform.position;
            Assert.True(scene.Player.Fire);
            Assert.Equal(camera.x, shoot.x, 3);
            Assert.Equal(camera.z + 5, shoot.z, 3);
            // Every soldier fires both guns; only the first of every three spends ammo.
            var bullets = Scene.ActiveBullets();
            // Three soldiers with two guns each make six bullets, while ammo drops by only two.
            Assert.Equal(6, bullets.Count);
            Assert.Equal(squad[0].LeftFirePoint.position, bullets[0].transform.position);
            Assert.Equal(Scene.Ammo - 2, scene.FireProgress.BulletCount);
            Assert.Equal(6, SoldierFires.Inst.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));

            // One frame later there is still no new volley; after half a second a second volley
            // brings the count to 12, spends two more ammo, and the first bullet has moved more
            // than 3 units forward.
            Engine.Frame();
            Assert.Equal(6, Scene.ActiveBullets().Count);
            Run(0.5f);
            Assert.Equal(12, Scene.ActiveBullets().Count);
            Assert.Equal(Scene.Ammo - 4, scene.FireProgress.BulletCount);
            Assert.True(bullets[0].transform.position.z > squad[0].LeftFirePoint.position.z + 3);

            // Releasing the mouse stops firing; 2.5 seconds later every bullet and muzzle flash is
            // inactive. The next press reuses pooled bullets, so SoldierBullets still holds 12
            // children rather than 18.
            Input.mouseHeld = false;
            Run(2.5f);
            Assert.Empty(Scene.ActiveBullets());
            Assert.DoesNotContain(SoldierFires.Inst.transform.Cast<Transform>(), t => t.gameObject.activeSelf);
            Press();
            Engine.Frame();
            Assert.Equal(6, Scene.ActiveBullets().Count);
            Assert.Equal(12, SoldierBullets.Inst.transform.childCount);

            // With the ammo count at zero, holding the press produces no new bullets.
            scene.FireProgress.BulletCount = 0;
            Run(2.5f);
            Assert.Empty(Scene.ActiveBullets());
        }

        [Fact]
        public void APressOnASelectedItemDoesNotAim()
        {
            var scene = NewScene();
            Engine.Frame();
            // A selected UI object named as an item makes the press count as an item tap, so Fire
            // stays off and Shoot stays at the player's origin.
            EventSystem.current.currentSelectedGameObject = new GameObject("item bullet");
            Press();
            Engine.Frame();

            Assert.False(scene.Player.Fire);
            Assert.Equal(Vector3.zero, scene.Player.transform.Find("Shoot").localPosition);
        }

        [Fact]
        public void CiviliansJoinTheSquadUpToTheCap()
        {
            var scene = NewScene(250);
            Engine.Frame();
            // Civilians face toward -z and move that way each frame; a hit civilian is destroyed
            // by the next frame.
            Assert.All(scene.Civilians, c => Assert.Equal(-1, (c.transform.rotation * Vector3.forward).z, 3));
            var z = scene.Civilians[0].transform.position.z;
            Engine.Frame();
            Assert.True(scene.Civilians[0].transform.position.z < z);
            scene.Civilians[2].Hit();
            Engine.Frame();
            Assert.True(scene.Civilians[2] == null);

            Run(10);
            Assert.All(scene.Civilians, c => Assert.True(c == null));
            // After ten seconds no civilian is left, and the squad holds its two starting soldiers
            // plus two that joined.
            Assert.Equal(2 + 2, scene.Player.GetSoldierCount);

            // CreateSoldier returns 0 while it still adds a soldier and 1 once the cap is reached;
            // the loop stops at the first refusal or after 40 tries.
            for (var i = 0; i < 40 && scene.Player.CreateSoldier() == 0; i++)
            {
            }

            Assert.Equal(PursuitZombiePlayer.MaxSoldier + 1, scene.Player.GetSoldierCount);
            Assert.Equal(1, scene.Player.CreateSoldier());
            // Picked kinds reach the highest unlocked one, and no further.
            var picked = Squad(scene).Skip(2).Select(s => s.RoleType).ToList();
            Assert.Contains(1, picked);
            Assert.All(picked, kind => Assert.InRange(kind, 0, 1));
        }

        [Fact]
        public void SetInvincibleEndsAfterItsTime()
        {
            var scene = NewScene();
            Engine.Frame();
            // One second of invincibility: still on after 0.9 seconds, off after 1.1.
            scene.Player.SetInvincible(1);

            Assert.True(scene.Player.Invincible);
            Run(0.9f);
            Assert.True(scene.Player.Invincible);
            Run(0.2f);
            Assert.False(scene.Player.Invincible);
        }

        [Fact]
        public void AboutShowsTheSavedLanguage()
        {
            var scene = NewScene();
            Assert.StartsWith("How to play", scene.About.text);

            // A fresh install on an English device.
            PlayerPrefs.DeleteAll();
            // With no saved language the text follows the UI culture; turning the object off and
            // on makes it read the language again.
            CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
            scene.About.gameObject.SetActive(false);
            scene.About.gameObject.SetActive(true);
            Assert.StartsWith("How to play", scene.About.text);

            PlayerPrefs.SetInt("language", (int) SystemLanguage.Chinese);
            scene.About.gameObject.SetActive(false);
            scene.About.gameObject.SetActive(true);
            Assert.StartsWith("游戏怎么玩", scene.About.text);
        }

        [Fact]
        public void LanguageTranslatesBothWaysAndRefreshesEnabledTexts()
        {
            var scene = NewScene();
            var hidden = new GameObject("hidden");
            hidden.AddComponent<Text>().text = "Buy";
            hidden.AddComponent<Language>();
            hidden.SetActive(false);
            // With no saved language, Chinese text is turned into English with its trailing number
            // kept, and unknown text comes back unchanged.
            Assert.Equal("Buy 3", Language.GetStr("购买 3"));
            Assert.Equal("Hello", Language.GetStr("Hello"));
            PlayerPrefs.SetInt("language", (int) SystemLanguage.Chinese);
            // With the flag set, the key start gives the Chinese text while Buy 3 comes back
            // unchanged; without it, the English text is translated.
            Assert.Equal("开始游戏", Language.GetStr("start", true));
            Assert.Equal("Buy 3", Language.GetStr("Buy 3", true));
            Assert.Equal("购买 3", Language.GetStr("Buy 3"));
            Assert.Equal("重新开始", Language.GetStr("Restart"));

            // ChangeLanguage refreshes enabled texts only, so the hidden object keeps its English
            // word.
            scene.Language.ChangeLanguage((int) SystemLanguage.Chinese);
            Assert.Equal("开始游戏", scene.StartText.text);
            Assert.Equal("Buy", hidden.GetComponent<Text>().text);
        }

        [Fact]
        public void AdsShowOnEveryThirdCountedCallAndReportRewards()
        {
            var ads = NewScene().Ads;
            // Every third counted call returns true, and ShowAd(true) returns true at once.
            Assert.Equal(new[] {false, false, true}, new[] {ads.ShowAd(), ads.ShowAd(), ads.ShowAd()});
            Assert.True(ads.ShowAd(true));
            // With AdsTime at 5, calls after a shown ad return false until five seconds pass; then
            // the count of three starts again.
            ads.AdsTime = 5;
            Assert.Equal(new[] {false, false, true, false, false, false}, Enumerable.Range(0, 6).Select(_ => ads.ShowAd()).ToArray());
            Run(5);
            Assert.Equal(new[] {false, false, true}, Enumerable.Range(0, 3).Select(_ => ads.ShowAd()).ToArray());

            var calls = new List<string>();
            // Finished runs the done callback; Skipped and Failed both run the close callback.
            foreach (var result in new[] {ShowResult.Finished, ShowResult.Skipped, ShowResult.Failed})
            {
                Advertisement.result = result;
                ads.ShowRewarded(() => calls.Add("done"), () => calls.Add("close"));
            }

            Assert.Equal(new[] {"done", "close", "close"}, calls);
        }

        [Fact]
        public void IdleAdShowsAfterTenSecondsWithoutAPress()
        {
            NewScene();
            // The idle ad is logged once ten seconds pass without a press; a touch at five seconds
            // restarts that wait, so six more seconds show nothing.
            Run(9.9f);
            Assert.DoesNotContain("ShowUnityAd", Logs);
            Run(0.2f);
            Assert.Contains("ShowUnityAd", Logs);

            NewScene();
            Run(5);
            Input.touchCount = 1;
            Engine.Frame();
            Input.touchCount = 0;
            Run(6);
            Assert.DoesNotContain("ShowUnityAd", Logs);
        }

        [Fact]
        public void LogOverlayKeepsTheLastEntries()
        {
            var ads = NewScene().Ads;
            Engine.Frame();
            Debug.Log("first");
            Engine.Frame();
            // Each overlay entry is written as its type in brackets, a colon and the message, and
            // the label ends with the newest entry.
            Assert.EndsWith("[Log] : first", GUI.lastLabel);

            for (var i = 0; i < 30; i++)
                Debug.Log("entry " + i);
            Engine.Frame();
            // After 31 messages the label holds 21 entry separators, so older entries have been
            // dropped.
            Assert.Equal(21, GUI.lastLabel.Split("\n [").Length - 1);
            Assert.EndsWith("[Log] : entry 29", GUI.lastLabel);

            // An exception entry carries its stack trace on the following line.
            ads.HandleLog("boom", "at Trace()", LogType.Exception);
            Engine.Frame();
            Assert.EndsWith("[Exception] : boom\nat Trace()", GUI.lastLabel);
        }

        [Fact]
        public void PlaySoundPlaysAClipFromResources()
        {
            NewScene();
            // Writes an empty wav under Resources/Sounds; the finally block deletes the folder
            // even when an assert fails.
            Directory.CreateDirectory("Resources/Sounds");
            File.WriteAllText("Resources/Sounds/shot.wav", "");
            try
            {
                var sound = new GameObject("sound").AddComponent<PlaySound>();
                // A clip that cannot be loaded adds no AudioSource and logs the path that was
                // tried.
                sound.Play("missing");
                Assert.Null(sound.GetComponent<AudioSource>());
                Assert.Contains("Sounds/missing", Logs);

                sound.Play("shot");
                var audio = sound.GetComponent<AudioSource>();
                Assert.Equal("shot", audio.clip.name);
                Assert.True(audio.isPlaying);
            }
            finally
            {
                Directory.Delete("Resources", true);
            }
        }

        [Fact]
        public void ExistTimeRemovesItsObjectAfterItsTime()
        {
            NewScene();
            var fx = new GameObject("fx");
            // The object is destroyed once one second has passed: still present after 0.9 seconds,
            // gone after 1.1.
            fx.AddComponent<ExistTime>().Time = 1;

            Run(0.9f);
            Assert.True(fx != null);
            Run(0.2f);
            Assert.True(fx == null);
        }

        [Fact]
        public void UMengLogsItsMarkerAtStart()
        {
            NewScene();
            // The marker is logged on the first frame, not while the scene is built.
            Assert.DoesNotContain("UMeng", Logs);
            Engine.Frame();
            Assert.Contains("UMeng", Logs);
        }

        [Fact]
        public void ContainsHandlesNullAndUndefinedComparisons()
        {
            Assert.True(StringExtensions.Contains("Buy 3", "buy", StringComparison.OrdinalIgnoreCase));
            Assert.False(StringExtensions.Contains("Buy 3", "sell", StringComparison.OrdinalIgnoreCase));
            // A null search string and an undefined comparison value both give false.
            Assert.False(StringExtensions.Contains("Buy 3", null, StringComparison.OrdinalIgnoreCase));
            Assert.False(StringExtensions.Contains("Buy 3", "Buy", (StringComparison) 99));
        }

        [Fact]
        public void TimersRepeatAndCanBeRemovedOrChained()
        {
            NewScene();
            var timers = PursuitZombieTimers.Inst;
            var calls = new List<string>();
            // A 0.5-second timer that repeats three times fires at 0.5, 1.0 and 1.5 seconds. The
            // removed callback never runs, and the one-second timer adds a 0.5-second timer that
            // fires once at 1.5 seconds.
            timers.Add(0.5f, 3, _ => calls.Add("repeat"));
            Action<object> removed = _ => calls.Add("removed");
            timers.Add(0.5f, 1, removed);
            timers.Remove(removed);
            timers.Add(1, 1, _ => timers.Add(0.5f, 1, __ => calls.Add("chained")));

            Run(0.4f);
            Assert.Empty(calls);
            Run(0.2f);
            Assert.Equal(new[] {"repeat"}, calls);
            Run(2);
            Assert.Equal(new[] {"repeat", "repeat", "repeat", "chained"}, calls);
        }

        [Fact]
        public void PoolReusesDespawnedCopies()
        {
            NewScene();
            var prefab = new GameObject("prefab");
            var parent = new GameObject("parent").transform;
            // Preload makes two inactive copies under the parent. Spawn hands those out first and
            // creates a third, and a despawned copy is deactivated and returned by the next Spawn.
            BattlePool.Preload(prefab, 2, parent);
            var copies = parent.Cast<Transform>().Select(t => t.gameObject).ToList();
            Assert.Equal(2, copies.Count);
            Assert.All(copies, c => Assert.False(c.activeSelf));

            var spawned = new[] {BattlePool.Spawn(prefab), BattlePool.Spawn(prefab), BattlePool.Spawn(prefab)};
            Assert.Equal(copies, spawned.Take(2));
            Assert.DoesNotContain(spawned[2], copies);
            Assert.All(spawned, s => Assert.True(s.activeSelf));
            BattlePool.Despawn(spawned[1]);
            Assert.False(spawned[1].activeSelf);
            Assert.Same(spawned[1], BattlePool.Spawn(prefab));
        }
    }
}
