// Does the engine's part for one level: builds Level1 in code, steps the frames, feeds the
// pointer and the contacts, and prints each event and its result.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Stage;

/// <summary>Level1, made in code where the engine would load it from its scene.</summary>
public class Stage
{
    public const float Frame = 0.02f;
    public InputSystem music;
    public PathPoint path;
    public DanGong sling;
    public Damage[] pigs;
    public Boom crate;
    public Test1 block;
    public ButtonManager buttons;

    public static Stage Build()
    {
        Engine.Reset();
        SceneManager.LoadScene("Level1");
        var s = new Stage();
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);
        var view = camera.AddComponent<Camera>();
        view.pixelWidth = 800;
        view.pixelHeight = 600;

        var music = new GameObject("Music") { tag = "Music" };
        music.AddComponent<AudioSource>();
        s.music = music.AddComponent<InputSystem>();
        s.music.audioSource = music.GetComponent<AudioSource>();

        s.path = new GameObject("PathPoint").AddComponent<PathPoint>();
        s.path.yuandian = new[] { Engine.Prefab("Dot"), Engine.Prefab("SmallDot") };
        s.path.timeInterval = 0.1f;

        s.pigs = new[] { Pig("Pig1", 2), Pig("Pig2", 5) };
        s.crate = new GameObject("Crate").AddComponent<Boom>();
        s.crate.transform.position = new Vector3(5, -1.5f);
        s.crate.gameObject.AddComponent<Rigidbody2D>();
        s.crate.layerMask = 1 << 8;
        s.crate.radous = 2;
        s.crate.forcePower = 10;
        s.crate.damaePower = 5;
        s.crate.participt = Engine.Prefab("Blast");
        s.block = new GameObject("Block").AddComponent<Test1>();

        var sling = new GameObject("DanGong");
        sling.AddComponent<AudioSource>();
        s.sling = sling.AddComponent<DanGong>();
        s.sling.lineRenderers = new[] { new GameObject("LeftBand").AddComponent<LineRenderer>(), new GameObject("RightBand").AddComponent<LineRenderer>() };
        s.sling.leftPoint = Spot("Left", -6.2f);
        s.sling.rightPoint = Spot("Right", -5.8f);
        s.sling.aimPos = Spot("Aim", -6);
        s.sling.hander = Spot("Hander", -6);
        s.sling.maxDistance = 1.5f;
        s.sling.veocityScale = 12;
        s.sling.slingshouAD = new AudioClip { name = "stretch" };

        var bird = Dress<Bird>(new GameObject("Bird"));
        bird.gameObject.tag = "Player";
        var bengBeng = Dress<BengBeng>(new GameObject("BengBeng"));
        bengBeng.layerMask = 1 << 8;
        bengBeng.radous = 2;
        bengBeng.forcePower = 10;
        bengBeng.damaePower = 5;
        bengBeng.participt = Engine.Prefab("Smoke");
        bengBeng.whenBoom = new AudioClip { name = "boom" };
        var bilibili = Dress<Bilibili>(new GameObject("Bilibili"));
        bilibili.splitBirds = Enumerable.Range(0, 3).Select(_ => Dress<Bird>(Engine.Prefab("SmallBird")).gameObject).ToArray();
        bilibili.angle = 30;
        bilibili.particupt = Engine.Prefab("Sparks");
        var kaiya = Dress<Kaiya>(new GameObject("Kaiya"));
        kaiya.spriteWuMa = new Sprite { name = "on foot" };
        kaiya.first = kaiya.GetComponent<PolygonCollider2D>();
        kaiya.second = kaiya.gameObject.AddComponent<PolygonCollider2D>();
        kaiya.second.enabled = false;
        kaiya.horse = Engine.Prefab("Horse");
        kaiya.horse.AddComponent<Rigidbody2D>();
        kaiya.upSpeed = 5;
        kaiya.whenXiaMa = new AudioClip { name = "neigh" };
        var zhongli = Dress<Zhongli>(new GameObject("Zhongli"));
        zhongli.zhuObj = Engine.Prefab("Pillar");
        zhongli.height = -1.5f;
        zhongli.whenZhu = new AudioClip { name = "rumble" };
        s.sling.birds = new[] { bird, bengBeng, bilibili, kaiya, zhongli }.Select(b => b.gameObject).ToArray();

        s.buttons = new GameObject("Buttons").AddComponent<ButtonManager>();
        s.buttons.daweige = s.pigs;
        s.buttons.reload = Level.Level1;
        s.buttons.nextScene = Level.Level2;
        s.buttons.frame = new GameObject("Frame");
        s.buttons.frame.SetActive(false);
        return s;
    }

    static Transform Spot(string name, float x)
    {
        var spot = new GameObject(name).transform;
        spot.position = new Vector3(x, -1);
        return spot;
    }

    static T Dress<T>(GameObject g) where T : Bird, new()
    {
        g.transform.position = new Vector3(-9, -3);
        g.AddComponent<AudioSource>();
        g.AddComponent<Rigidbody2D>();
        g.AddComponent<PolygonCollider2D>();
        g.AddComponent<SpriteRenderer>();
        var bird = g.AddComponent<T>();
        bird.whenLoad = new AudioClip { name = "load" };
        bird.whenShoot = new AudioClip { name = "shoot" };
        bird.whenDie = new AudioClip { name = "die" };
        return bird;
    }

    static Damage Pig(string name, float x)
    {
        var pig = new GameObject(name) { layer = 8 };
        pig.transform.position = new Vector3(x, -1);
        pig.AddComponent<PolygonCollider2D>();
        pig.AddComponent<Rigidbody2D>();
        pig.AddComponent<SpriteRenderer>();
        var damage = pig.AddComponent<Damage>();
        damage.blood = 10;
        damage.minVeocity = 4;
        damage.sprites = new[] { "whole", "cracked", "broken", "shattered" }.Select(n => new Sprite { name = n }).ToArray();
        damage.particle = Engine.Prefab("Feathers");
        return damage;
    }

    /// <summary>Steps frames for the given time; false, with no frame, once the game has asked to quit.</summary>
    public static bool Run(float seconds)
    {
        for (float t = 0; t < seconds - 1e-4f && !Application.quitRequested; t += Frame) Engine.Step(Frame);
        return !Application.quitRequested;
    }

    /// <summary>Puts the pointer on a world point: the camera shows 60 pixels a unit around (0, 0).</summary>
    public static void Point(float x, float y) => Input.mousePosition = new Vector3(400 + x * 60, 300 + y * 60);

    public static void Tap()
    {
        Input.pressedButton = 0;
        Run(Frame);
    }

    public void Press()
    {
        Point(-6, -1);
        Input.pressedButton = 0;
        sling.gameObject.SendMessage("OnMouseDown");
        Run(Frame);
    }

    /// <summary>Drags the band to a world point and lets go.</summary>
    public void Release(float x, float y)
    {
        Point(x, y);
        Run(Frame);
        sling.gameObject.SendMessage("OnMouseUp");
    }

    public static void FlyTo(GameObject bird, float x)
    {
        for (int i = 0; i < 500 && bird.transform.position.x < x; i++) Run(Frame);
    }

    public static Vector2 Velocity(GameObject g) => g.GetComponent<Rigidbody2D>()?.velocity ?? Vector2.zero;

    public static GameObject[] Find(string name) => GameObject.FindGameObjectsWithTag("Untagged").Where(g => g.name == name).ToArray();

    /// <summary>Delivers one contact to both objects, with their relative velocity.</summary>
    public static void Contact(GameObject a, GameObject b, bool stay = false)
    {
        Vector2 va = Velocity(a), vb = Velocity(b);
        string message = stay ? "OnCollisionStay2D" : "OnCollisionEnter2D";
        a.SendMessage(message, new Collision2D(b, va - vb));
        b.SendMessage(message, new Collision2D(a, vb - va));
    }
}

public static class Program
{
    static string Show(Damage pig) =>
        $"{pig.gameObject.name} health {pig.currentBlood:F2}, sprite {pig.GetComponent<SpriteRenderer>().sprite?.name ?? "-"}, standing {pig.gameObject.activeSelf}";

    static GameObject Launch(Stage s, int slot)
    {
        var bird = s.sling.birds[slot];
        s.Press();
        Console.WriteLine($"loaded {bird.name}: kinematic {bird.GetComponent<Rigidbody2D>().isKinematic}, " +
            $"sounds {bird.GetComponent<AudioSource>().clip.name} and {s.sling.audioSource.clip.name}");
        s.Release(-8, -1);
        var velocity = Velocity(bird);
        Console.WriteLine($"launched {bird.name} at {velocity}, speed {velocity.magnitude:F2}, sound {bird.GetComponent<AudioSource>().clip.name}");
        return bird;
    }

    public static void Main()
    {
        var s = Build();
        Run(0.1f);
        Damage pig1 = s.pigs[0], pig2 = s.pigs[1];

        var bird = Launch(s, 0);
        FlyTo(bird, 1.5f);
        var dots = Enumerable.Range(0, s.path.transform.childCount).Select(i => s.path.transform.GetChild(i).gameObject.name);
        Console.WriteLine($"{s.path.transform.childCount} trail dots: {string.Join(", ", dots.Take(3))}, ...");
        Contact(bird, pig1.gameObject);
        Console.WriteLine($"{bird.name} hit {Show(pig1)}; bird on layer {bird.layer}, sound {bird.GetComponent<AudioSource>().clip.name}");

        Contact(pig2.gameObject, s.block.gameObject, true);
        Console.WriteLine($"{pig2.gameObject.name} touches the block: block standing {s.block.gameObject.activeSelf}");
        Contact(bird, s.block.gameObject, true);
        Console.WriteLine($"{bird.name} (tag {bird.tag}) rests on the block: block standing {s.block.gameObject.activeSelf}");

        pig2.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -5);
        Contact(pig2.gameObject, s.crate.gameObject);
        Console.WriteLine($"{pig2.gameObject.name} falls on the crate: crate standing {s.crate.gameObject.activeSelf}; " +
            $"{Show(pig2)}, pushed to {Velocity(pig2.gameObject)}; {Show(pig1)} (out of reach)");

        var bengBeng = Launch(s, 1);
        FlyTo(bengBeng, 1.5f);
        Tap();
        Console.WriteLine($"tap: {bengBeng.name} blasts at {bengBeng.transform.position}, sound {bengBeng.GetComponent<AudioSource>().clip.name}; {Show(pig1)}; " +
            $"bird velocity {Velocity(bengBeng)}, sprite shown {bengBeng.GetComponent<SpriteRenderer>().enabled}");

        var bilibili = Launch(s, 2);
        FlyTo(bilibili, -3);
        Tap();
        var copies = Find("SmallBird(Clone)").Select(Velocity);
        Console.WriteLine($"tap: {bilibili.name} splits into {string.Join(", ", copies)}; itself shown {bilibili.GetComponent<SpriteRenderer>().enabled}");

        var kaiya = Launch(s, 3);
        FlyTo(kaiya, -3);
        Tap();
        var horse = Find("Horse(Clone)")[0];
        Console.WriteLine($"tap: {kaiya.name} is {kaiya.GetComponent<SpriteRenderer>().sprite.name}, velocity {Velocity(kaiya)}; " +
            $"horse at {horse.transform.position} moving {Velocity(horse)}");
        Contact(horse, pig2.gameObject);
        Console.WriteLine($"the horse lands on {Show(pig2)}");

        var zhongli = Launch(s, 4);
        FlyTo(zhongli, 0);
        Tap();
        var pillar = Find("Pillar(Clone)")[0];
        Console.WriteLine($"tap: {zhongli.name} raises a pillar at {pillar.transform.position}, sound {zhongli.GetComponent<AudioSource>().clip.name}");
        Contact(pillar, pig1.gameObject);
        Console.WriteLine($"the pillar strikes {Show(pig1)}");

        s.buttons.NextScence();
        Console.WriteLine($"Next: moved on to {SceneManager.GetActiveScene().name}; music kept {s.music != null}");
        var another = new GameObject("Music") { tag = "Music" };
        another.AddComponent<InputSystem>();
        Tap();
        Console.WriteLine($"{another.name} of Level2 removed itself {another == null}; " +
            $"{GameObject.FindGameObjectsWithTag("Music").Length} music object; taps read by the first {InputSystem.inputSys == s.music && InputSystem.inputSys.buttomDown}");

        new GameObject("Buttons").AddComponent<ButtonManager>().GameQuit();
        while (Run(Frame)) { }
        Console.WriteLine("Quit: the frame loop has stopped");
    }
}
