// The start: there is no engine here, so this does Unity's part. It builds the scene that the
// scripts expect, runs frames on the stand-in engine and presses the screen as a player would.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.SampleScene;
using Assets.Scripts.PursuitZombieCommon;
using Assets.Scripts.PursuitZombieGame.Battle;
using Assets.Scripts.PursuitZombieGame.Battle.Bullet;
using Assets.Scripts.PursuitZombieGame.Battle.People;
using Assets.Scripts.PursuitZombieGame.Battle.Soldier;
using Assets.Scripts.PursuitZombieGame.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public class Scene
    {
        public const int Ammo = 100;

        public Ads Ads;
        public Text About, StartText;
        public Language Language;
        public FireProgress FireProgress;
        public PursuitZombiePlayer Player;
        public readonly List<PeopleAI> Civilians = new List<PeopleAI>();

        /// <summary>
        /// Prefabs are blank objects kept under an inactive holder, as Unity keeps assets out of
        /// the scene; the inspector values are set here.
        /// </summary>
        public static Scene Build()
        {
            var scene = new Scene();
            new GameObject("Timers").AddComponent<PursuitZombieTimers>();

            // Menu side
            scene.Ads = new GameObject("Ads").AddComponent<Ads>();
            new GameObject("UMeng").AddComponent<UMeng>();
            scene.About = new GameObject("About").AddComponent<Text>();
            scene.About.gameObject.AddComponent<AboutUI>();
            scene.StartText = new GameObject("StartButton").AddComponent<Text>();
            scene.StartText.text = "Start";
            scene.Language = scene.StartText.gameObject.AddComponent<Language>();
            new GameObject("IdleAds").AddComponent<IdleAds>();

            // Battle side
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var assets = new GameObject("Assets");
            assets.SetActive(false);
            var list = new GameObject("PursuitZombieList").AddComponent<PursuitZombieList>();
            string[] kinds = {"Ranger", "Lightning", "Shotgun", "Crack", "Commander"};
            list.Soldiers = kinds.Select(kind => Soldier(kind, assets)).ToArray();
            list.Bullets = kinds.Select(kind => Child(kind + " bullet", assets).AddComponent<SoldierBullet>().gameObject).ToArray();
            var flash = Child("flash", assets).AddComponent<SoldierFireFx>();
            flash.ShowTime = 0.1f;
            list.FireFx = flash.gameObject;
            new GameObject("SoldierFires").AddComponent<SoldierFires>();
            new GameObject("SoldierBullets").AddComponent<SoldierBullets>();
            scene.FireProgress = new GameObject("FireProgress").AddComponent<FireProgress>();
            scene.FireProgress.BulletCount = Ammo;

            var player = new GameObject("Player");
            Child("Shoot", player);
            Child("Soldiers", player);
            Child("Camera", player, new Vector3(0, 10, 0)).AddComponent<Camera>();
            scene.Player = player.AddComponent<PursuitZombiePlayer>();

            // Civilians ahead on the road, walking toward the player.
            for (var i = 0; i < 3; i++)
            {
                var civilian = Child("people" + i, null, new Vector3(0, 0, 2.5f + 1.5f * i));
                civilian.AddComponent<Collider>();
                var ai = civilian.AddComponent<PeopleAI>();
                ai.Speed = 0.5f;
                scene.Civilians.Add(ai);
            }

            return scene;
        }

        private static GameObject Soldier(string kind, GameObject assets)
        {
            var soldier = Child("soldier " + kind, assets);
            soldier.AddComponent<Collider>();
            var ai = soldier.AddComponent<SoldierAI>();
            ai.LeftFirePoint = Child("left gun", soldier, new Vector3(-0.2f, 1, 0.5f)).transform;
            ai.RightFirePoint = Child("right gun", soldier, new Vector3(0.2f, 1, 0.5f)).transform;
            return soldier;
        }

        private static GameObject Child(string name, GameObject parent, Vector3 localPosition = default)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent?.transform);
            go.transform.localPosition = localPosition;
            return go;
        }

        public static List<GameObject> ActiveBullets()
        {
            return SoldierBullets.Inst.transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.activeSelf).ToList();
        }
    }

    public static class Program
    {
        public static void Main()
        {
            PlayerPrefs.SetInt("kill", 500);
            PlayerPrefs.SetInt("language", (int) SystemLanguage.English);
            var scene = Scene.Build();

            // About 11 s with no press: the idle ad shows and the squad reaches the civilians.
            Engine.Frame(550);

            // Three seconds of a press ahead of the squad. A bullet is fired when it turns active.
            Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height * 0.75f, 0);
            Input.mouseHeld = true;
            var fired = 0;
            for (var i = 0; i < 150; i++)
            {
                var before = Scene.ActiveBullets();
                Engine.Frame();
                fired += Scene.ActiveBullets().Count(b => !before.Contains(b));
            }

            Input.mouseHeld = false;

            // The menu's language button.
            scene.Language.ChangeLanguage((int) SystemLanguage.Chinese);
            Engine.Frame();

            Console.WriteLine();
            Console.WriteLine($"After {Time.time:F1} s of game time:");
            Console.WriteLine($"Squad: {scene.Player.GetSoldierCount} soldiers, aiming at {scene.Player.transform.Find("Shoot").position}");
            foreach (Transform soldier in scene.Player.transform.Find("Soldiers"))
                Console.WriteLine($"  {soldier.name}: kind {soldier.GetComponent<SoldierAI>().RoleType}, place {soldier.localPosition}");
            Console.WriteLine($"Bullets fired: {fired}, ammo left: {scene.FireProgress.BulletCount} of {Scene.Ammo}");
            Console.WriteLine($"Civilians picked up: {scene.Civilians.Count(c => c == null)} of {scene.Civilians.Count}");
            Console.WriteLine($"About text: {scene.About.text.Split('\n')[0]}");
            Console.WriteLine($"Start button: {scene.StartText.text}");
            Console.WriteLine($"Log overlay, last line: {GUI.lastLabel.Split('\n').Last()}");
        }
    }
}
