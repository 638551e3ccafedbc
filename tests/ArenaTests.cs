/*
 * Plays the arena scene through Engine one frame at a time and checks game state after chosen
 * inputs. The constructor sends Console output into a StringWriter so that tests can search logged
 * text, gives PlayerPrefs a fresh file, seeds Random, resets time and mouse input, installs
 * Arena.Build as the builder, loads the scene and runs one frame. Press puts a button or key into
 * Input.down and runs one frame, while Frames advances several. Because Console, Input, Time,
 * PlayerPrefs and Engine hold static state, the assembly attribute turns off parallel test runs.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's arena scene through the engine stand-in's loop, with input set a frame at a time.
/// </summary>
public class ArenaTests
{
    /// <summary>
    /// Holds everything written to Console from the setup frame on; the checks for "HitBall!" or
    /// "Time: 9" search this text.
    /// </summary>
    private readonly StringWriter log = new StringWriter();

    public ArenaTests()
    {
        System.Console.SetOut(log);
        // GetTempFileName creates an empty file, so PlayerPrefs.Read finds it and returns an empty
        // dictionary, and high scores saved by another test never carry over.
        PlayerPrefs.path = Path.GetTempFileName();
        UnityEngine.Random.InitState(1);
        // A hit can leave timeScale at 0 (see HitFreezesTimeForStopFrameFrames), and the field is
        // static, so it is reset here.
        Time.timeScale = 1;
        Input.mouseDelta = new Vector2(0, 0);
        // 960,540 is the centre of the default 1920x1080 Screen; PointerFollowsTheMouse computes
        // its expected point from this centre.
        Input.mousePosition = new Vector3(960, 540, 0);
        // Load builds the scene through Builder, so Builder must be assigned first.
        Engine.Builder = Arena.Build;
        Engine.Load();
        Engine.Frame();
    }

    /// <summary>
    /// Read again on each use, because reloading the scene replaces the manager (LosingEveryHeart
    /// asserts a new instance after R).
    /// </summary>
    private static GameManager Game => GameManager.Instance;

    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
        }
    }

    private static void Press(object buttonOrKey)
    {
        // Per Input, a press counts only for the frame that follows.
        Input.down.Add(buttonOrKey);
        Engine.Frame();
    }

    private static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();

    private static T Field<T>(object target, string name)
    {
        // GetField returns null for an unknown name, which then throws on GetValue; unboxing an
        // int or float field needs T to match the field type exactly.
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    private static Bullet Fire(Vector3 position, Vector3 direction)
    {
        // Copies the bullet prefab from the gun of the first enemy in wave 0, so the test bullets
        // match what enemies fire.
        var prefab = Game.LevelInfo.waves[0].enemies[0].enemy.GetComponent<EnemyGun>().bullet;
        var bullet = UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity);
        // The 8 fits the bounce test, where velocity.x reads -8 after a bullet moving right turns,
        // and TurnBack later gives 24, three times as much.
        bullet.Init(true, direction, 8, 10);
        return bullet;
    }

    [Fact]
    public void FirstClickStartsTheRound()
    {
        Assert.Equal(new Vector3(0, 0, -8), Game.Player.transform.position);
        Assert.Equal(Game.Player.BallPoint.position, Game.CurrentBall.transform.position);
        Assert.Equal(5, All<BillBoard>().Length);
        Assert.Contains(Game.Player.transform, ProCamera2D.Instance.CameraTargets);
        Assert.Equal(gameStates.ready, Game.GameState);

        // The click starts the round; the one frame after it lets the enemies appear before they
        // are counted.
        Press(0);
        Frames(1);
        Assert.False(Game.intro.activeSelf);
        Assert.Equal(gameStates.playering, Game.GameState);
        Assert.Equal(2, All<Enemy>().Length);
        Assert.Equal(1, Field<Canvas>(Game, "canvasHUD").GetComponent<CanvasGroup>().alpha);
        Assert.Contains("Time: 9", log.ToString());
    }

    [Fact]
    public void MouseMovesThePlayerUntilAWallStops()
    {
        var player = Game.Player;
        Input.mouseDelta = new Vector2(-5, 0);
        Frames(100);
        // 100 frames of -5 mouse movement would carry the player far past -14.5, so the position
        // shows a stop. The last argument rounds to one decimal place.
        Assert.Equal(-14.5f, player.transform.position.x, 1);
        Assert.Equal(1, Field<Animator>(player, "racketAnimator").GetFloat("LR"));

        Input.mouseDelta = new Vector2(1, 0);
        Frames(15);
        // Expects 14 of the 15 frames to move the player right, each by deltaTime 0.02 times
        // Game.speed.
        Assert.Equal(-14.5f + 14 * 0.02f * Game.speed, player.transform.position.x, 1);
        Assert.Equal(0, Field<Animator>(player, "racketAnimator").GetFloat("LR"));
    }

    [Fact]
    public void SwingHitsTheBallAlongTheSwing()
    {
        // Saved before the swing, so the camera movement after the hit can be seen.
        var camera = Camera.main.transform.position;
        Press(0);
        var player = Game.Player;
        var ball = Game.CurrentBall.GetComponent<Rigidbody>();
        Assert.Contains("HitBall!", log.ToString());
        Assert.True(Field<Animator>(player, "racketAnimator").GetBool("Wave"));
        Assert.True(Field<TrailRenderer>(player, "racketTrail").enabled);
        Assert.True(Field<AudioSource>(player, "waveAudioSource").isPlaying);
        Assert.Equal(new Vector3(0, 9, Game.ballShootSpeed), ball.velocity);
        Assert.Single(All<ParticleSystem>(), p => p.gameObject.name == "WaveHit(Clone)");
        Assert.NotEqual(camera, Camera.main.transform.position);
    }

    [Fact]
    public void SwingMissesABallBeyondRacketSize()
    {
        // A racket size of 1 cannot reach the ball at BallPoint, while 2.5 can; the 30 frames pass
        // before the second swing.
        Game.racketSize = 1;
        Press(0);
        Assert.DoesNotContain("HitBall!", log.ToString());
        Frames(30);
        Game.racketSize = 2.5f;
        Press(0);
        Assert.Contains("HitBall!", log.ToString());
    }

    [Fact]
    public void BallFlightKeepsItsSpeedAndTheBackWallCostsAHeart()
    {
        Press(0);
        var ball = Game.CurrentBall.GetComponent<Rigidbody>();
        ball.velocity = new Vector3(0, 0, 40);
        Frames(5);
        var horizontal = new Vector3(ball.velocity.x, 0, ball.velocity.z).magnitude;
        // Between ballMaxSpeed and the set 40 after 5 frames, so an overspeed is pulled down over
        // several frames rather than cut at once.
        Assert.True(horizontal < 40 && horizontal > Game.ballMaxSpeed);
        Frames(20);
        Assert.Contains(All<ParticleSystem>(), p => p.gameObject.name == "HitWall(Clone)");

        // Puts the ball behind the player at z -10, heading further back at ballMinSpeed, so it
        // reaches the back wall and health drops from 5 to 4.
        ball.transform.position = new Vector3(0, 1, -10);
        ball.velocity = new Vector3(0, 0, -Game.ballMinSpeed);
        Frames(20);
        Assert.Equal(4, Field<int>(Game, "health"));
    }

    [Fact]
    public void EnemiesFallLandAimFireFlashAndDie()
    {
        Press(0);
        // Invincibility stops enemy bullets from ending the round during the 300 frames, and
        // hiding the ball keeps it from killing enemies early.
        Game.invincibleTime = 100;
        Game.CurrentBall.gameObject.SetActive(false);
        var enemies = All<Enemy>();
        foreach (var enemy in enemies)
        {
            var p = enemy.transform.position;
            // Spawn box: x in [-12, 12], z in [2, 12], y in [25, 65).
            Assert.True(p.x >= -12 && p.x <= 12 && p.z >= 2 && p.z <= 12 && p.y >= 25 && p.y < 65);
        }
        Frames(300);
        Assert.All(enemies, e => Assert.True(e.transform.position.y < 0.4f));
        foreach (var aim in All<EnemyAim>().Where(a => a.enabled))
        {
            var toPlayer = (Game.Player.transform.position - aim.transform.position).normalized;
            // A dot product above 0.99 means the aim points within about 8 degrees of the player.
            Assert.True(Vector3.Dot(aim.transform.forward, toPlayer) > 0.99f);
        }
        Assert.NotEmpty(All<Bullet>());

        var ball = Game.CurrentBall;
        ball.gameObject.SetActive(true);
        ball.transform.position = enemies[0].transform.position + new Vector3(0, 3, 0);
        ball.GetComponent<Rigidbody>().velocity = new Vector3(0, -10, 0);
        Frames(20);
        Assert.True(enemies[0] == null);
        // One kill adds 10 at multiplier X2, giving 20.
        Assert.Equal(20, Game.score);

        // With 20 health, a 10 hit leaves the enemy alive, so the emission flash can be watched
        // rise and then fade over 20 frames.
        enemies[1].health = 20;
        enemies[1].Damage(10);
        Frames(1);
        var material = Field<Renderer>(enemies[1], "renderer").materials[0];
        Assert.True(material.GetColor("_EmissionColor").r > 0);
        Frames(20);
        Assert.Equal(0, material.GetColor("_EmissionColor").r);
    }

    [Fact]
    public void BulletsHurtThePlayerOrAreTurnedBackByTheRacket()
    {
        Press(0);
        Frames(30);
        // Fired from z -4 toward the player at z -8 after the swing has had 30 frames, so it hits
        // the body rather than the racket.
        Fire(new Vector3(0, 0.5f, -4), Vector3.forward * -1);
        Frames(40);
        Assert.Equal(4, Field<int>(Game, "health"));

        // At z -6.5 the bullet is within reach of the next swing; turning it back triples the
        // speed from 8 to 24 and flips z to positive.
        var bullet = Fire(new Vector3(0, 0.5f, -6.5f), Vector3.forward * -1);
        Press(0);
        Assert.Equal(LayerMask.NameToLayer("BackedBullet"), bullet.gameObject.layer);
        Assert.Equal(24, Field<float>(bullet, "speed"));
        Frames(1);
        Assert.True(bullet.GetComponent<Rigidbody>().velocity.z > 0);
    }

    [Fact]
    public void BulletBouncesOffTheFirstWallAndDiesOnTheSecond()
    {
        // Moving right at 8 per second, the bullet travels 8 units in 50 frames (1 s), has turned
        // by then, and is gone after 200 more frames.
        var bullet = Fire(new Vector3(10, 0.5f, 0), Vector3.right);
        Frames(50);
        Assert.True(bullet != null);
        Assert.Equal(-8, bullet.GetComponent<Rigidbody>().velocity.x, 3);
        Frames(200);
        Assert.True(bullet == null);
    }

    [Fact]
    public void BackedBulletIsNotTurnedTwiceAndCanBeDestroyedInstead()
    {
        var bullet = Fire(new Vector3(0, 0.5f, 0), Vector3.forward * -1);
        bullet.TurnBack(Vector3.forward, true);
        // A second TurnBack leaves the speed at 24 rather than 72.
        bullet.TurnBack(Vector3.forward, true);
        Assert.Equal(24, Field<float>(bullet, "speed"));

        Game.canBackBullet = false;
        Game.canDestroyBullet = true;
        var doomed = Fire(new Vector3(0, 0.5f, -6.5f), Vector3.forward * -1);
        Press(0);
        Assert.True(doomed == null);
    }

    [Fact]
    public void LosingEveryHeartEndsTheRoundAndRAndEscapeWork()
    {
        Press(0);
        // Damage is ignored while invincible, so most of the frames in this loop change nothing;
        // it runs until the fifth heart is gone.
        while (Game.GameState == gameStates.playering)
        {
            Game.Damage(1);
            Frames(1);
        }
        Assert.False(Game.Player.gameObject.activeSelf);
        Assert.Equal(gameStates.over, Game.GameState);
        Assert.Equal(1, Field<Canvas>(Game, "canvasOver").GetComponent<CanvasGroup>().alpha);
        // Equal to the score because the fresh prefs file holds no earlier high score.
        Assert.Equal(Game.score.ToString(), Game.overHighScoreText.text);

        var old = Game;
        Press(KeyCode.R);
        Assert.NotSame(old, Game);
        Assert.Equal(gameStates.ready, Game.GameState);
        Press(KeyCode.Escape);
        Assert.False(Application.isPlaying);
    }

    [Fact]
    public void DamageIsIgnoredWhileInvincibleOrOutsideTheRound()
    {
        Game.Damage(1);
        Assert.Equal(5, Field<int>(Game, "health"));
        Game.TransToPlayingState();
        Game.Damage(1);
        Game.Damage(1);
        Assert.Equal(4, Field<int>(Game, "health"));
        // 51 frames is 1.02 s, long enough for the invincibility from the first hit to end.
        Frames(51);
        Game.Damage(1);
        Assert.Equal(3, Field<int>(Game, "health"));
    }

    [Fact]
    public void HighScoreKeepsTheBestRound()
    {
        PlayerPrefs.SetInt("HighScore", 50);
        Game.TransToPlayingState();
        // 10 at X2 gives 20, below the stored 50, so 50 stays the high score.
        Game.AddScore(10);
        Game.TransToOverState();
        Assert.Equal("20", Game.overScoreText.text);
        Assert.Equal("50", Game.overHighScoreText.text);

        // Rebuilds the scene while the prefs file stays; 10×2 + 10×3 + 10×4 = 90 beats 50 and is
        // saved.
        Engine.Load();
        Game.TransToPlayingState();
        Game.AddScore(10);
        Game.AddScore(10);
        Game.AddScore(10);
        Game.TransToOverState();
        Assert.Equal("90", Game.overHighScoreText.text);
        Assert.Equal(90, PlayerPrefs.GetInt("HighScore"));
    }

    [Fact]
    public void KillsAndTheCountdownBringTheWaves()
    {
        Game.TransToPlayingState();
        Frames(1);
        // Killing one of the first two enemies brings the next wave, giving 4 alive and EnemyCount
        // 4.
        All<Enemy>()[0].Damage(10);
        Frames(3);
        Assert.Equal(4, All<Enemy>().Length);
        Assert.Equal(4, Field<int>(Game.LevelInfo, "EnemyCount"));

        // One frame's deltaTime, so the countdown runs out on the next frame and a wave arrives
        // without a kill, giving 8.
        Game.timer = 0.02f;
        Frames(2);
        Assert.Equal(8, All<Enemy>().Length);
        foreach (var enemy in All<Enemy>())
        {
            enemy.Damage(10);
        }
        Assert.Equal(gameStates.over, Game.GameState);
    }

    [Fact]
    public void WavesWaitForMinCountAndTheLastWaveEndsTheRound()
    {
        Game.TransToPlayingState();
        Frames(1);
        All<Enemy>()[0].Damage(10);
        Frames(3);
        All<Enemy>()[0].Damage(10);
        All<Enemy>()[1].Damage(10);
        Frames(3);
        // Killing two of four leaves 2 alive and brings no wave, since too few are left for the
        // wave to start.
        Assert.Equal(2, All<Enemy>().Length);
        while (Game.GameState == gameStates.playering)
        {
            All<Enemy>().First(e => e.health > 0).Damage(10);
            Frames(3);
        }
        Assert.Equal(0, Field<int>(Game.LevelInfo, "EnemyCount"));
        // A timer still above 0 shows that the last wave, not the countdown, ended the round; the
        // extra KillOneEnemy keeps the count at 0.
        Assert.True(Game.timer > 0);
        Game.LevelInfo.KillOneEnemy();
        Assert.Equal(0, Field<int>(Game.LevelInfo, "EnemyCount"));
    }

    [Fact]
    public void KillsRaiseTheMultiplierUntilItRunsOut()
    {
        Game.TransToPlayingState();
        Frames(1);
        All<Enemy>()[0].Damage(10);
        Frames(1);
        Assert.Equal(20, Game.score);
        Assert.Equal("X2", Game.scoreMultiText.text);
        // After one frame the ring shows (T - 0.02) / T of the multiplier time T still left.
        Assert.Equal((Game.scoreMultiTime - 0.02f) / Game.scoreMultiTime, Game.multiRing.material.GetFloat("_CutValue"), 3);
        // After 3.2 s with no kill, the multiplier is back to X1 and the ring is empty.
        Frames(160);
        Assert.Equal("X1", Game.scoreMultiText.text);
        Assert.Equal(0, Game.multiRing.material.GetFloat("_CutValue"));
    }

    [Fact]
    public void MultiplierStopsAt32()
    {
        Game.TransToPlayingState();
        for (int i = 0; i < 40; i++)
        {
            Game.AddScore(1);
        }
        // Calls 1 to 31 score multipliers 2 to 32 (sum 527) and the other 9 stay at 32 (288), for
        // 815.
        Assert.Equal(Enumerable.Range(2, 31).Sum() + 9 * 32, Game.score);
    }

    [Fact]
    public void PointerFollowsTheMouseAndRightClickSetsTheTarget()
    {
        // The ground point under the screen centre: z = -26 + 20 / tan 50° ≈ -9.22, x = 0.
        var centre = new Vector3(0, 0, -26 + 20 / (float)System.Math.Tan(50 * System.Math.PI / 180));
        Assert.True((centre - Game.PointerPosition).magnitude < 0.001f);
        Input.mousePosition = new Vector3(1500, 700, 0);
        Press(1);
        // A mouse right of and above the centre moves the point to x > 0 and further than -9.22
        // along z.
        Assert.True(Game.PointerPosition.x > 0 && Game.PointerPosition.z > -9);
        Assert.Equal(Game.PointerPosition, Field<GameObject>(Game, "pointer").transform.position);
        Assert.Equal(Game.PointerPosition, Field<Vector3>(Game.Player, "targetPosition"));
    }

    [Fact]
    public void HitFreezesTimeForStopFrameFrames()
    {
        Press(0);
        var scales = Enumerable.Range(0, 10).Select(_ =>
        {
            Engine.Frame();
            return Time.timeScale;
        }).ToArray();
        // The hit frame is followed by five frames at scale 1, then two frozen frames, then normal
        // speed again.
        Assert.Equal(new float[] { 1, 1, 1, 1, 1, 0, 0, 1, 1, 1 }, scales);
    }

    [Fact]
    public void HelpersFaceFollowAndExpire()
    {
        Frames(2);
        Assert.Equal(Camera.main.transform.rotation, All<BillBoard>()[0].transform.rotation);
        Assert.False(Cursor.visible);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        var hair = All<Jiggle>()[0];
        Input.mouseDelta = new Vector2(3, 0);
        Frames(10);
        var offset = hair.transform.position - Game.Player.transform.position;
        // Moving right, the hair trails on the -x side of the player but no further than
        // maxDistance.
        Assert.True(offset.x < 0 && offset.magnitude <= hair.maxDistance);

        var particle = UnityEngine.Object.Instantiate(Field<GameObject>(Game, "heartBreakParticle"));
        // The particle still exists after 20 frames (0.4 s) and is destroyed by 30 (0.6 s).
        Frames(20);
        Assert.True(particle != null);
        Frames(10);
        Assert.True(particle == null);
    }

    [Fact]
    public void TimelineAddsThenRemovesTheIntroAsCameraTarget()
    {
        var director = All<PlayableDirector>()[0];
        var clips = ((TimelineAsset)director.playableAsset).tracks[0].GetClips().Select(c => c.displayName);
        Assert.Equal(new[] { "Add Camera Target", "Remove Camera Target" }, clips);
        var camera = Camera.main.transform.position;
        // By frame 51 the first clip has added the intro as a camera target, pulling the camera 4
        // along z; 100 frames later the second clip has removed it and the camera is back.
        Frames(51);
        Assert.Contains(Game.intro.transform, ProCamera2D.Instance.CameraTargets);
        Assert.Equal(camera + new Vector3(0, 0, 4), Camera.main.transform.position);
        Frames(100);
        Assert.DoesNotContain(Game.intro.transform, ProCamera2D.Instance.CameraTargets);
        Assert.Equal(camera, Camera.main.transform.position);
    }
}
