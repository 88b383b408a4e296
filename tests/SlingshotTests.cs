using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Stage;

// The stand-in engine is one static world, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SlingshotTests
{
    static Stage Started()
    {
        var s = Build();
        Run(0.1f);
        return s;
    }

    /// <summary>Loads the bird of the given slot alone and shoots it: upward, or level with y -1.</summary>
    static GameObject Shoot(Stage s, int slot, float y = -2)
    {
        s.sling.birds = new[] { s.sling.birds[slot] };
        s.Press();
        s.Release(-8, y);
        Run(0.1f);
        return s.sling.birds[0];
    }

    static void Hit(GameObject target, float speed)
    {
        var rock = new GameObject("Rock");
        rock.AddComponent<Rigidbody2D>().velocity = Velocity(target) + new Vector2(speed, 0);
        Contact(rock, target);
    }

    /// <summary>A body with a collider on layer 0, which no blast's mask takes.</summary>
    static GameObject Stone(Vector3 at)
    {
        var stone = new GameObject("Stone");
        stone.transform.position = at;
        stone.AddComponent<Collider2D>();
        stone.AddComponent<Rigidbody2D>();
        return stone;
    }

    static void LastsFor(GameObject effect, float seconds)
    {
        Run(seconds - 0.1f);
        Assert.True(effect != null);
        Run(0.1f);
        Assert.True(effect == null);
    }

    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, $"{expected} != {actual}");

    [Fact]
    public void PressLoadsDragAimsWithinReachAndReleaseLaunches()
    {
        var s = Started();
        var bird = s.sling.birds[0];
        var t = bird.transform;
        s.Press();
        Assert.True(bird.GetComponent<Rigidbody2D>().isKinematic);
        Assert.Equal("load", bird.GetComponent<AudioSource>().clip.name);
        Assert.True(s.sling.audioSource.isPlaying && s.sling.audioSource.clip == s.sling.slingshouAD);

        Point(-9, -3);
        Run(2 * Frame);
        Vector3 aim = s.sling.aimPos.position, hand = s.sling.hander.position;
        Assert.Equal(1.5f, (hand - aim).magnitude, 3);
        Near((aim - hand).normalized, t.right);
        Near(hand + t.right * 0.3f + t.up * 0.3f, t.position);
        Near(hand, s.sling.lineRenderers[1].GetPosition(1));

        float speed = (t.position - aim).magnitude / 1.5f * 12;
        s.sling.gameObject.SendMessage("OnMouseUp");
        Assert.False(bird.GetComponent<Rigidbody2D>().isKinematic);
        Near(t.right * speed, Velocity(bird));
        Assert.Equal("shoot", bird.GetComponent<AudioSource>().clip.name);
        Near(aim, s.sling.hander.position);
    }

    [Fact]
    public void EveryPressUsesASlotAndAReleaseWithoutABirdLaunchesNothing()
    {
        var s = Started();
        var bird = s.sling.birds[0];
        s.sling.birds = new[] { null, bird };
        s.Press();
        s.Release(-8, -1);
        Near(new Vector3(-9, -3), bird.transform.position);
        Assert.Equal(0, s.path.transform.childCount);

        s.Press();
        s.Release(-8, -1);
        var launched = Velocity(bird);
        Assert.True(launched.x > 9);

        s.Press();
        Point(-7, -1);
        Run(Frame);
        Near(new Vector3(-7, -1), s.sling.hander.position);
        s.sling.gameObject.SendMessage("OnMouseUp");
        Near(launched, Velocity(bird));
        Near(s.sling.aimPos.position, s.sling.hander.position);
    }

    [Fact]
    public void AShotBirdDropsCyclingDotsUntilItsFirstHit()
    {
        var s = Started();
        var bird = s.sling.birds[0];
        var trail = s.path.transform;
        s.Press();
        s.Release(-8, -1);
        Assert.Equal(1, trail.childCount);
        Run(0.4f);
        Assert.Equal(new[] { "Dot(Clone)", "SmallDot(Clone)", "Dot(Clone)", "SmallDot(Clone)", "Dot(Clone)" },
            Enumerable.Range(0, trail.childCount).Select(i => trail.GetChild(i).gameObject.name));

        Contact(bird, s.pigs[0].gameObject);
        Assert.Equal(13, bird.layer);
        Assert.Equal("die", bird.GetComponent<AudioSource>().clip.name);
        Run(0.5f);
        Assert.Equal(5, trail.childCount);
        bird.GetComponent<AudioSource>().clip = null;
        Contact(bird, s.pigs[1].gameObject);
        Assert.Null(bird.GetComponent<AudioSource>().clip);

        s.Press();
        s.Release(-8, -1);
        Run(Frame);
        Assert.Equal(1, trail.childCount);
        Assert.Equal("Dot(Clone)", trail.GetChild(0).gameObject.name);
    }

    [Fact]
    public void ContactsWearATargetDownSpriteBySpriteUntilItBreaks()
    {
        var s = Started();
        var pig = s.pigs[0];
        var look = pig.GetComponent<SpriteRenderer>();
        Assert.Equal(10, pig.currentBlood);
        Hit(pig.gameObject, 4);
        Assert.Equal(10, pig.currentBlood);
        Assert.Null(look.sprite);
        foreach (var step in new[] { 1, 2, 3 })
        {
            Hit(pig.gameObject, 4.5f);
            Assert.Equal(10 - 2.5f * step, pig.currentBlood);
            Assert.Same(pig.sprites[step], look.sprite);
        }
        Hit(pig.gameObject, 4.5f);
        Assert.False(pig.gameObject.activeSelf);
        LastsFor(Find("Feathers(Clone)").Single(), 5);
    }

    [Fact]
    public void WithFewerThanFourSpritesATargetBreaksOnlyBelowZero()
    {
        var s = Build();
        var pig = s.pigs[0];
        pig.sprites = new Sprite[3];
        Run(Frame);
        Hit(pig.gameObject, 12);
        Assert.Equal(0, pig.currentBlood);
        Assert.True(pig.gameObject.activeSelf);
        Hit(pig.gameObject, 4.5f);
        Assert.False(pig.gameObject.activeSelf);
        Assert.Single(Find("Feathers(Clone)"));
    }

    [Fact]
    public void TheCrateBlastsWhatItsMaskTakesWithinReachOnItsFirstContact()
    {
        var s = Started();
        Damage near = s.pigs[1], far = s.pigs[0];
        var stone = Stone(near.transform.position);

        Contact(new GameObject("Rock"), s.crate.gameObject);
        Near(new Vector2(0, 8), Velocity(near.gameObject));
        Assert.Equal(6, near.currentBlood, 3);
        Assert.Equal(10, far.currentBlood);
        Near(Vector2.zero, Velocity(far.gameObject));
        Near(Vector2.zero, Velocity(stone));
        Assert.False(s.crate.gameObject.activeSelf);

        Assert.Null(near.GetComponent<SpriteRenderer>().sprite);
        Hit(near.gameObject, 0);
        Assert.Same(near.sprites[1], near.GetComponent<SpriteRenderer>().sprite);
        LastsFor(Find("Blast(Clone)").Single(), 4);
    }

    [Fact]
    public void ABlockVanishesUnderAPlayerAndStaysForOthers()
    {
        var s = Started();
        var block = s.block.gameObject;
        Contact(s.pigs[0].gameObject, block, true);
        Assert.True(block.activeSelf);
        Contact(s.sling.birds[0], block, true);
        Assert.False(block.activeSelf);
    }

    [Fact]
    public void ATapIsReadForOneFrameFromTheButtonOrABeginningTouch()
    {
        var input = Started().music;
        Tap();
        Assert.True(input.buttomDown);
        Run(Frame);
        Assert.False(input.buttomDown);

        input.isMobile = true;
        Tap();
        Assert.False(input.buttomDown);
        foreach (var phase in new[] { TouchPhase.Moved, TouchPhase.Began })
        {
            Input.touches = new[] { new Touch { phase = phase } };
            Run(Frame);
            Assert.Equal(phase == TouchPhase.Began, input.buttomDown);
        }
        Run(Frame);
        Assert.False(input.buttomDown);
    }

    [Fact]
    public void BengBengBlastsOnceOnATapThenStops()
    {
        var s = Started();
        var bird = Shoot(s, 1, -1);
        var trail = s.path.transform;
        FlyTo(bird, 1.5f);
        Damage pig = s.pigs[0], far = s.pigs[1];
        var stone = Stone(pig.transform.position);
        Vector2 dir = pig.transform.position - bird.transform.position;
        float falloff = (2 - dir.magnitude + 0.1f) / 2;

        Tap();
        Assert.Equal(10 - falloff * 5, pig.currentBlood, 3);
        Near(dir.normalized * 10 * falloff, Velocity(pig.gameObject));
        Assert.Equal(10, far.currentBlood);
        Near(Vector2.zero, Velocity(stone));
        Assert.Equal("boom", bird.GetComponent<AudioSource>().clip.name);
        Near(Vector2.zero, Velocity(bird));
        Assert.True(bird.GetComponent<Rigidbody2D>().isKinematic);
        Assert.False(bird.GetComponent<Collider2D>().enabled || bird.GetComponent<SpriteRenderer>().enabled);
        Assert.True(bird.activeSelf);

        int dots = trail.childCount;
        Tap();
        Run(4);
        Assert.Equal(dots, trail.childCount);
        Assert.Equal(10 - falloff * 5, pig.currentBlood, 3);
        Assert.Empty(Find("Smoke(Clone)"));
    }

    [Fact]
    public void ABengBengThatLandedNoLongerBlasts()
    {
        var s = Started();
        var bird = Shoot(s, 1, -1);
        FlyTo(bird, 1.5f);
        Contact(bird, s.pigs[0].gameObject);
        float blood = s.pigs[0].currentBlood;
        Tap();
        Assert.Equal(blood, s.pigs[0].currentBlood);
        Assert.True(bird.GetComponent<SpriteRenderer>().enabled);
        Assert.Empty(Find("Smoke(Clone)"));
    }

    static Vector2 Turn(Vector2 v, float degrees)
    {
        float r = degrees * Mathf.PI / 180;
        return new Vector2(v.x * Mathf.Cos(r) - v.y * Mathf.Sin(r), v.x * Mathf.Sin(r) + v.y * Mathf.Cos(r));
    }

    [Fact]
    public void BilibiliSplitsOnceIntoAFanAtItsSpeed()
    {
        var s = Started();
        var bird = Shoot(s, 2);
        var v = Velocity(bird);
        Tap();
        Tap();
        var copies = Find("SmallBird(Clone)");
        Assert.Equal(3, copies.Length);
        for (int i = 0; i < 3; i++)
        {
            var expected = Turn(v, -15 + 15 * i);
            Near(expected, Velocity(copies[i]));
            Near(expected.normalized, copies[i].transform.right);
            Assert.Equal("shoot", copies[i].GetComponent<AudioSource>().clip.name);
        }
        Assert.Single(Find("Sparks(Clone)"));
        Near(Vector2.zero, Velocity(bird));
        Assert.False(bird.GetComponent<Collider2D>().enabled || bird.GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void ASingleCopyKeepsTheHeadingAndNoCopyStillFreezesTheParent()
    {
        foreach (int count in new[] { 1, 0 })
        {
            var s = Started();
            var split = s.sling.birds[2].GetComponent<Bilibili>();
            split.splitBirds = split.splitBirds.Take(count).ToArray();
            var bird = Shoot(s, 2);
            var v = Velocity(bird);
            Tap();
            var copies = Find("SmallBird(Clone)");
            Assert.Equal(count, copies.Length);
            if (count == 1)
            {
                Near(v.normalized, copies[0].transform.right);
                Near(Vector2.zero, Velocity(copies[0]));
                Assert.Null(copies[0].GetComponent<AudioSource>().clip);
            }
            Near(Vector2.zero, Velocity(bird));
            Assert.True(bird.GetComponent<Rigidbody2D>().isKinematic);
            Assert.False(bird.GetComponent<SpriteRenderer>().enabled);
        }
    }

    [Fact]
    public void KaiyaDismountsOnceAndSendsTheHorseDown()
    {
        var s = Started();
        var bird = Shoot(s, 3);
        var kaiya = bird.GetComponent<Kaiya>();
        var v = Velocity(bird);
        var at = bird.transform.position;
        Tap();
        Assert.Same(kaiya.spriteWuMa, bird.GetComponent<SpriteRenderer>().sprite);
        Assert.True(kaiya.second.enabled && !kaiya.first.enabled);
        Near(new Vector2(v.x, 5), Velocity(bird));
        var horse = Find("Horse(Clone)").Single();
        Near(at + Vector3.down * (0.1f + 5 * Frame), horse.transform.position);
        Near(Vector3.down * 5, Velocity(horse));
        Assert.Equal("neigh", bird.GetComponent<AudioSource>().clip.name);

        bird.GetComponent<Rigidbody2D>().velocity = v;
        Tap();
        Near(v, Velocity(bird));
        Assert.Single(Find("Horse(Clone)"));
    }

    [Fact]
    public void ZhongliRaisesOnePillarForThreeSeconds()
    {
        var s = Started();
        var bird = Shoot(s, 4);
        float x = bird.transform.position.x;
        Tap();
        Tap();
        var pillar = Find("Pillar(Clone)").Single();
        Near(new Vector3(x, -1.5f, -0.1f), pillar.transform.position);
        Assert.Equal("rumble", bird.GetComponent<AudioSource>().clip.name);
        LastsFor(pillar, 3);
    }

    [Fact]
    public void TheExamplePlaysThroughAndStopsOnQuit()
    {
        Program.Main();
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        Assert.False(Run(1));
    }

    [Fact]
    public void ReloadLoadsItsSceneUnlessNone()
    {
        var s = Started();
        s.buttons.reload = Level.None;
        s.buttons.ReLoad();
        Assert.True(s.sling != null);
        s.buttons.reload = Level.Level3;
        s.buttons.ReLoad();
        Assert.Equal("Level3", SceneManager.GetActiveScene().name);
        Assert.True(s.sling == null && s.music != null);
    }

    [Fact]
    public void NextMovesOnOnlyOnceEveryTargetIsDown()
    {
        var s = Started();
        s.pigs[0].currentBlood = 0;
        s.buttons.NextScence();
        Assert.False(s.buttons.frame.activeSelf);
        Assert.True(s.sling != null);

        s.buttons.daweige = new[] { s.pigs[0], null };
        s.buttons.nextScene = Level.None;
        s.buttons.NextScence();
        Assert.True(s.buttons.frame.activeSelf);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);

        s.buttons.daweige = new Damage[0];
        s.buttons.nextScene = Level.Level2;
        s.buttons.NextScence();
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void OneMusicObjectOutlivesTheLoadAndKeepsReadingTaps()
    {
        var s = Started();
        SceneManager.LoadScene("Level2");
        var another = new GameObject("Music") { tag = "Music" };
        another.AddComponent<InputSystem>();
        Tap();
        Assert.True(another == null);
        Assert.Single(GameObject.FindGameObjectsWithTag("Music"));
        Assert.Same(s.music, InputSystem.inputSys);
        Assert.True(s.music.buttomDown);
    }
}
