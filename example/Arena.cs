/*
 * Sets up the whole playable scene in code; Program hands Build to Engine.Builder, so Engine.Load
 * runs it. It first names layers from slot 8 up and switches off collision for every layer pair
 * not listed in Touching. Then it creates the manager object, the camera, the level bounds and
 * waves, the arena boxes, the canvases and HUD parts, and it hands them to GameManager, Player and
 * Enemy fields, partly through the reflection helper Set. The prefabs for particles, ball, player,
 * enemy and bullet come from Engine.Prefab, so they stay outside the scene. A timeline that binds
 * the intro point as a camera target comes last.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

/// <summary>
/// Builds scene 0 in code, as the Unity scene and the project settings would hold it: the layers and collision
/// matrix, the arena, the managers, the camera, the canvases, the timeline and the prefabs.
/// </summary>
public static class Arena
{
    /// <summary>
    /// The nine names go into layer slots 8 to 16 in this order, so Player is 8, Ball 9, Enemy 10
    /// and BackedBullet 16; slots below 8 keep whatever names they already had.
    /// </summary>
    private static readonly string[] Layers = { "Player", "Ball", "Enemy", "Ground", "Grid", "Wall", "BackWall", "Bullet", "BackedBullet" };

    /// <summary>
    /// The pairs of layers that touch; the collision matrix ignores every other pair.
    /// </summary>
    private static readonly string[] Touching =
    {
        "Player Ground", "Player Wall", "Player BackWall", "Player Enemy", "Player Bullet",
        "Ball Ground", "Ball Wall", "Ball BackWall", "Ball Enemy",
        "Enemy Ground", "Enemy Wall", "Enemy BackWall", "Enemy Enemy", "Enemy BackedBullet",
        "Bullet Wall", "Bullet BackWall", "BackedBullet Wall", "BackedBullet BackWall"
    };

    public static void Build()
    {
        for (int i = 0; i < Layers.Length; i++)
        {
            // The names must be written before anything below, because the collision matrix, Mask
            // and NameToLayer all look layers up by these names.
            LayerMask.layerNames[8 + i] = Layers[i];
        }
        var names = LayerMask.layerNames;
        for (int a = 0; a < 32; a++)
        {
            for (int b = 0; b < 32; b++)
            {
                // Each pair is tested in both orders, so one Touching entry covers both. For
                // example, Player (8) with Enemy (10) matches "Player Enemy" and collides, while
                // Player with Ball matches neither order, so those two pass through each other.
                Physics.IgnoreLayerCollision(a, b, !Touching.Contains(names[a] + " " + names[b]) && !Touching.Contains(names[b] + " " + names[a]));
            }
        }

        var managers = new GameObject("GameManager");
        var game = managers.AddComponent<GameManager>();
        // Each LayerManager field gets a mask with one layer's bit; the field names go to Set
        // exactly as written, "enemylayer" included, so they have to match letter for letter.
        Set(managers.AddComponent<LayerManager>(), "ballLayer", Mask("Ball"), "playerLayer", Mask("Player"), "enemylayer", Mask("Enemy"),
            "groundLayer", Mask("Ground"), "grid", Mask("Grid"), "wallLayer", Mask("Wall"), "backWallLayer", Mask("BackWall"), "bulletLayer", Mask("Bullet"));
        managers.AddComponent<TimeManager>();
        managers.AddComponent<Settings>();
        // These tuning values are assigned directly, unlike the fields that go through Set.
        game.canBackBullet = true;
        game.startCreateBall = true;
        game.speed = 8;
        game.acceleration = 40;
        game.attackSpeed = 2;
        game.racketSize = 2.5f;
        game.ballShootSpeed = 20;
        game.ballMaxSpeed = 25;
        game.ballMinSpeed = 10;
        game.ballAcc = 20;
        game.maxHealth = 5;
        game.invincibleTime = 1;
        game.chargePowerTime = 1;
        game.scoreMultiTime = 3;

        var view = new GameObject("Camera");
        // The camera sits 20 up and 26 behind the origin and is pitched 50 degrees down toward the
        // floor.
        view.transform.position = new Vector3(0, 20, -26);
        view.transform.rotation = Quaternion.Euler(new Vector3(50, 0, 0));
        view.AddComponent<Camera>();
        var camera2d = view.AddComponent<ProCamera2D>();
        // The preset is found by its name, so "HitShake" has to match the name that callers pass.
        view.AddComponent<ProCamera2DShake>().ShakePresets.Add(new ShakePreset { Name = "HitShake", Duration = 0.2f, Strength = 0.3f });

        var level = new GameObject("LevelInfo").AddComponent<LevelInfo>();
        // The two corners bound a floor area from x −12 to 12 and z 2 to 12, 24 by 10, in front of
        // the spawn point at z −8.
        level.leftBack = Point("LeftBack", -12, 0, 2);
        level.rightForward = Point("RightForward", 12, 0, 12);
        var enemy = EnemyPrefab();
        // The three waves share one enemy prefab and ask for 2, 3 and 4 of it, with minCount 1, 1
        // and 0.
        level.waves = new List<LevelInfo.Wave> { Wave(enemy, 2, 1), Wave(enemy, 3, 1), Wave(enemy, 4, 0) };

        // Boxes are placed by their centre, so the ground (centre y −2, height 4) and the grid
        // (centre −0.5, height 1) both have their top face at y 0. The walls' inner faces are at x
        // −15 and 15, z 15 in front and z −12 behind, enclosing both the level area and the spawn
        // point.
        Block("Ground", "Ground", new Vector3(0, -2, 0), new Vector3(40, 4, 40));
        Block("Grid", "Grid", new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
        Block("LeftWall", "Wall", new Vector3(-17, 20, 0), new Vector3(4, 40, 40));
        Block("RightWall", "Wall", new Vector3(17, 20, 0), new Vector3(4, 40, 40));
        Block("FrontWall", "Wall", new Vector3(0, 20, 17), new Vector3(40, 40, 4));
        Block("BackWall", "BackWall", new Vector3(0, 20, -14), new Vector3(40, 40, 4));

        // The intro point, 2 above the centre, is also the transform that the timeline binds as
        // its camera target.
        game.intro = Point("Intro", 0, 2, 0).gameObject;
        game.introParticle = Particle("IntroParticle");
        // Only the main canvas starts visible; the HUD and game-over canvases get a CanvasGroup
        // alpha of 0.
        var canvas = Canvas("Canvas", 1);
        var hud = Canvas("CanvasHUD", 0);
        var over = Canvas("CanvasOver", 0);
        // The texts and the ring are children placed at their canvas's origin; no layout is set.
        game.scoreText = Child("Score", hud.gameObject, 0, 0, 0).AddComponent<Text>();
        game.scoreMultiText = Child("Multi", hud.gameObject, 0, 0, 0).AddComponent<Text>();
        game.multiRing = Child("Ring", hud.gameObject, 0, 0, 0).AddComponent<Image>();
        game.overScoreText = Child("OverScore", over.gameObject, 0, 0, 0).AddComponent<Text>();
        game.overHighScoreText = Child("HighScore", over.gameObject, 0, 0, 0).AddComponent<Text>();
        // Set reaches these GameManager fields by name whether or not they are public; every
        // prefab made in this call exists once, outside the scene.
        Set(game, "spawnPoint", Point("SpawnPoint", 0, 0, -8), "ballPfb", BallPrefab(), "camera2d", camera2d,
            "heartPfb", Engine.Prefab("Heart").AddComponent<BillBoard>().gameObject, "heartBreakParticle", Particle("HeartBreak"),
            "heartsPoint", Point("HeartsPoint", -10, 8, 12), "playerPfb", PlayerPrefab(), "pointer", new GameObject("Pointer"),
            "playerDamageParticle", Particle("PlayerDamage"), "canvas", canvas, "canvasHUD", hud, "canvasOver", over,
            "timeText", Child("Time", hud.gameObject, 0, 0, 0).AddComponent<Text>());

        // The intro timeline: the camera takes the intro in from the first to the third second.
        var director = new GameObject("Director").AddComponent<PlayableDirector>();
        var timeline = new UnityEngine.Timeline.TimelineAsset();
        var track = new PC2DAddOrRemoveCameraTargetTrack();
        timeline.tracks.Add(track);
        for (int i = 0; i < 2; i++)
        {
            var clip = track.CreateClip<PC2DAddOrRemoveCameraTargetClip>();
            // The loop with i = 0 gives a clip starting at 1 s and i = 1 one starting at 3 s.
            // Because i is cast to the action enum, the first clip takes the enum's first value
            // and the second clip its second.
            clip.start = 1 + 2 * i;
            var asset = (PC2DAddOrRemoveCameraTargetClip)clip.asset;
            // Both clips name the exposed reference "IntroTarget", which the director resolves
            // through SetReferenceValue below, so the two strings must stay equal.
            asset.cameraTarget.exposedName = "IntroTarget";
            asset.template.action = (PC2DAddOrRemoveCameraTarget)i;
        }
        director.playableAsset = timeline;
        // The exposed name is pointed at the intro point's transform.
        director.SetReferenceValue("IntroTarget", game.intro.transform);
    }

    /// <summary>
    /// Sets fields by name, private ones included, as loading a scene does.
    /// </summary>
    private static void Set(object target, params object[] fields)
    {
        // Arguments alternate name and value; an odd count makes fields[i + 1] throw
        // IndexOutOfRangeException.
        for (int i = 0; i < fields.Length; i += 2)
        {
            // GetField finds public and private fields of the target's own type and public ones it
            // inherits, but not private fields declared in a base class. A name it cannot find
            // gives null, and SetValue then throws.
            target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, fields[i + 1]);
        }
    }

    private static LayerMask Mask(string layer)
    {
        // For a single layer the mask has only that layer's bit; for example, Ball in slot 9 gives
        // 1 << 9 = 512.
        return LayerMask.GetMask(layer);
    }

    private static LevelInfo.Wave Wave(Enemy enemy, int count, int minCount)
    {
        var enemies = new List<LevelInfo.WaveEnemy> { new LevelInfo.WaveEnemy { enemy = enemy, count = count } };
        return new LevelInfo.Wave { enemies = enemies, minCount = minCount };
    }

    private static Transform Point(string name, float x, float y, float z)
    {
        var point = new GameObject(name);
        point.transform.position = new Vector3(x, y, z);
        return point.transform;
    }

    private static GameObject Child(string name, GameObject parent, float x, float y, float z)
    {
        var child = new GameObject(name);
        // With worldPositionStays false the child keeps a transform relative to its parent, so the
        // position set below is an offset from it.
        child.transform.SetParent(parent.transform, false);
        child.transform.localPosition = new Vector3(x, y, z);
        return child;
    }

    private static void Block(string name, string layer, Vector3 position, Vector3 size)
    {
        // The layer is looked up by name, so it must be one of the names in Layers.
        var block = new GameObject(name) { layer = LayerMask.NameToLayer(layer) };
        block.transform.position = position;
        block.AddComponent<BoxCollider>().size = size;
    }

    private static Canvas Canvas(string name, float alpha)
    {
        var canvas = new GameObject(name);
        // Visibility is set on the CanvasGroup, while the Canvas component is what the caller gets
        // back.
        canvas.AddComponent<CanvasGroup>().alpha = alpha;
        return canvas.AddComponent<Canvas>();
    }

    private static GameObject Particle(string name)
    {
        var particle = Engine.Prefab(name);
        particle.AddComponent<ParticleSystem>();
        // Every particle prefab gets a DestroyOverLife with life 0.5.
        particle.AddComponent<DestroyOverLife>().life = 0.5f;
        return particle;
    }

    /// <summary>
    /// A prefab with a body and a sphere collider, lifted by lift so that it stands on its lowest point.
    /// </summary>
    private static GameObject Body(string name, string layer, float radius, float lift, float bounciness, bool gravity = true)
    {
        var body = Engine.Prefab(name);
        body.layer = LayerMask.NameToLayer(layer);
        body.AddComponent<Rigidbody>().useGravity = gravity;
        var collider = body.AddComponent<SphereCollider>();
        collider.radius = radius;
        // The collider's centre is raised by lift. With lift equal to the radius, as for the
        // player and enemy (0.5 and 0.5), the sphere spans y 0 to 1, so its bottom rests at the
        // object's origin; the ball and bullet use lift 0 and are centred on it.
        collider.center = Vector3.up * lift;
        // Each body gets its own material, with bounciness 1 for the ball and bullet and 0 for the
        // player and enemy.
        collider.material = new PhysicMaterial { bounciness = bounciness };
        return body;
    }

    private static Player PlayerPrefab()
    {
        var body = Body("Player", "Player", 0.5f, 0.5f, 0);
        var player = body.AddComponent<Player>();
        // The racket sits 0.8 right and 0.5 up from the player's origin; its Animator and
        // TrailRenderer are handed to the Player below.
        var racket = Child("Racket", body, 0.8f, 0.5f, 0);
        var hair = Child("Hair", body, 0, 1.2f, -0.3f).AddComponent<Jiggle>();
        // The hair hangs from the player body, placed 1.2 up and 0.3 back from it.
        hair.parent = body.transform;
        hair.maxDistance = 2;
        hair.accByDistance = 0.2f;
        hair.velocityLose = 0.9f;
        Set(player, "ballPoint", Child("BallPoint", body, 0, 1, 1).transform, "racketAnimator", racket.AddComponent<Animator>(),
            "racketTrail", racket.AddComponent<TrailRenderer>(), "waveHitParticle", Particle("WaveHit"), "deadParticle", Particle("PlayerDead"),
            "readyParticle", Particle("Ready"), "chargeParticle", Child("Charge", body, 0, 0, 0).AddComponent<ParticleSystem>(),
            "waveAudioSource", body.AddComponent<AudioSource>(), "waveClips", new[] { new AudioClip { name = "Wave" } });
        return player;
    }

    private static Ball BallPrefab()
    {
        var ball = Body("Ball", "Ball", 0.3f, 0, 1).AddComponent<Ball>();
        ball.hitWallParticle = Particle("HitWall");
        return ball;
    }

    private static Enemy EnemyPrefab()
    {
        var body = Body("Enemy", "Enemy", 0.5f, 0.5f, 0);
        // Turning 180 degrees about y points the enemy's forward along −z, toward the spawn side,
        // so the muzzles at local z 0.8 lie in front of it.
        body.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
        var enemy = body.AddComponent<Enemy>();
        var renderer = body.AddComponent<Renderer>();
        renderer.sharedMaterials = new[] { new Material { name = "EnemyBody" } };
        // emiName is the material property the emission colour goes to; these values are passed by
        // name through Set.
        Set(enemy, "deadParticle", Particle("EnemyDead"), "damageParticle", Particle("EnemyDamage"), "renderer", renderer,
            "emiName", "_EmissionColor", "emiColor", new Color(1, 0.2f, 0.2f), "emiIntensity", 2f, "hitCoolSpeed", 5f);
        var move = body.AddComponent<EnemyMove>();
        move.moveSpeed = 2;
        move.moveMinTime = 1;
        move.moveMaxTime = 2;
        move.stopTime = 1;
        move.acc = 10;
        var aim = body.AddComponent<EnemyAim>();
        aim.randomAimOrNot = true;
        aim.AimSpeed = 90;
        var gun = body.AddComponent<EnemyGun>();
        gun.maxCharge = 3;
        gun.minChargeTime = 1;
        gun.maxChargeTime = 2;
        gun.shootTime = 0.3f;
        // The two muzzles mirror each other at x −0.3 and 0.3, each 0.5 up and 0.8 ahead.
        gun.muzzle = new[] { Child("MuzzleLeft", body, -0.3f, 0.5f, 0.8f).transform, Child("MuzzleRight", body, 0.3f, 0.5f, 0.8f).transform };
        // BulletPrefab runs once per enemy prefab, and Build makes only one enemy prefab, so all
        // the waves share one bullet prefab.
        gun.bullet = BulletPrefab();
        gun.bulletDamage = 10;
        gun.bulletSpeed = 8;
        return enemy;
    }

    private static Bullet BulletPrefab()
    {
        // Bullets have gravity off and bounciness 1, with a 0.2 radius centred on their origin.
        var bullet = Body("Bullet", "Bullet", 0.2f, 0, 1, false).AddComponent<Bullet>();
        bullet.maxSpeed = 30;
        bullet.deadParticle = Particle("BulletDead");
        return bullet;
    }
}
