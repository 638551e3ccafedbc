/*
 * Runs the match as a singleton that other scripts reach through Instance for tuning values, layer
 * masks, the player and the level. Awake sets the instance, takes LayerManager and TimeManager
 * from the same object, spawns the player and an optional held ball, and builds one heart per
 * health point. A left click moves the state from ready to playering, and reaching zero health
 * moves it to over, where R reloads scene 0. Each frame it also runs the wave countdown, decays
 * the score multiplier, tracks the mouse pointer and handles right-click moves. SetLevelInfo must
 * be called before the first click, because starting play creates the first wave.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so scripts that read Instance in Start find it set.
    /// </summary>
    private static GameManager instance;

    [SerializeField] private Transform spawnPoint;
    [SerializeField] private Ball ballPfb;
    [SerializeField] private ProCamera2D camera2d;
    public bool canDestroyBullet;
    public bool canBackBullet;
    public bool startCreateBall;
    [SerializeField] private GameObject heartPfb;
    [SerializeField] private GameObject heartBreakParticle;
    [SerializeField] private Transform heartsPoint;
    private List<GameObject> hearts;

    private gameStates gameState;
    private Ball currentBall;

    public float speed;
    public float acceleration;
    public float attackSpeed;
    public float racketSize;
    public float ballShootSpeed;
    public float ballMaxSpeed;
    public float ballMinSpeed;
    public float ballAcc;
    public int maxHealth;
    public float invincibleTime;
    public float chargePowerTime;

    private float invincibleTimer;
    private int health;

    [SerializeField] private Player playerPfb;
    private Player player;
    private LayerManager layerManager;
    private TimeManager timeManager;

    [SerializeField] private GameObject pointer;
    [SerializeField] private GameObject playerDamageParticle;

    private LevelInfo levelInfo;

    [SerializeField] private Canvas canvas;
    [SerializeField] private Canvas canvasHUD;
    [SerializeField] private Canvas canvasOver;
    [SerializeField] private Text timeText;

    private Vector3 pointerPosition;

    [HideInInspector] public int score;
    public Text scoreText;
    /// <summary>
    /// Starts at 1; each AddScore raises it by one up to 32, and it falls back to 1 when
    /// scoreMultiTimer runs out.
    /// </summary>
    private int ScoreMulti = 1;
    private float scoreMultiTimer;
    public float scoreMultiTime;
    public Text scoreMultiText;
    public Image multiRing;

    public Text overScoreText;
    public Text overHighScoreText;

    public GameObject intro;
    public GameObject introParticle;
    /// <summary>
    /// Seconds of play before LevelInfo switches to the final wave.
    /// </summary>
    public float timer = 10f;

    public static GameManager Instance
    {
        get
        {
            return instance;
        }
    }

    [SerializeField]
    public ProCamera2D Camera2d { get => camera2d; }
    public gameStates GameState { get => gameState;}
    public Ball CurrentBall { get => currentBall;}
    public Player Player { get => player;}
    public LayerManager LayerManager { get => layerManager;}
    public TimeManager TimeManager { get => timeManager;}    
    public Vector3 PointerPosition { get => pointerPosition;}
    public LevelInfo LevelInfo { get => levelInfo; }

    private void Awake()
    {
        instance = this;
        layerManager = GetComponent<LayerManager>();
        timeManager = GetComponent<TimeManager>();
        // The camera, player and held ball are parented under this object.
        camera2d.transform.SetParent(transform);
        canvas.worldCamera = camera2d.GetComponent<Camera>();
        canvasHUD.worldCamera = camera2d.GetComponent<Camera>();
        canvasOver.worldCamera = camera2d.GetComponent<Camera>();

        SpawnPlayer(spawnPoint);
        score = 0;
        scoreText.text = score.ToString();
        if (startCreateBall)
        {
            SpawnBall().StartFollowPlayer();
            currentBall.transform.SetParent(transform);
        }
        camera2d.AddCameraTarget(player.transform);

        player.transform.SetParent( transform);

        health = maxHealth;
        hearts = new List<GameObject>();
        // Hearts sit 3.8 units apart, so with maxHealth 3 they are offset by 0, 3.8 and 7.6;
        // hearts[i] stands for health i + 1.
        for (int i = 0; i < maxHealth; ++i)
        {
            hearts.Add(Instantiate(heartPfb,heartsPoint.position + Vector3.right * 3.8f * i, heartsPoint.transform.rotation));
            hearts[i].transform.SetParent(heartsPoint);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
        // A left click starts play only from the ready state.
        if ((gameState == gameStates.ready) && Input.GetMouseButtonDown(0))
        {
            TransToPlayingState();
        }

        if (gameState == gameStates.playering)
        {
            if (timer > 0)
            {
                timer = Mathf.MoveTowards(timer, 0, Time.deltaTime);
                // The display drops the fraction, so 9.7 seconds shows as 9.
                timeText.text = ((int)timer).ToString();
                // The timer > 0 guard stops the countdown at zero, so the final wave is triggered
                // once.
                if (timer == 0)
                {
                    levelInfo.ToFinalWave();
                }
            }
        }

        if (gameState == gameStates.over)
        {
            if (Input.GetKeyDown(KeyCode.R))
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene(0);
            }
        }

        // This runs in every state. The ring gets the fraction of time left, so 1.5 of 3 seconds
        // gives 0.5.
        scoreMultiTimer = Mathf.MoveTowards(scoreMultiTimer, 0, Time.deltaTime);
        if (scoreMultiTimer == 0)
        {
            ScoreMulti = 1;
        }
        scoreMultiText.text = "X" +  ScoreMulti.ToString();
        multiRing.material.SetFloat("_CutValue", scoreMultiTimer / scoreMultiTime);

        UpdatePointerPosition();
        pointer.transform.position = pointerPosition;

        if (Input.GetMouseButtonDown(1))
        {
            RaycastHit hit = new RaycastHit();
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // A right click casts up to 400 units against the ground mask and sends the player to
            // the hit point; a miss does nothing.
            if (Physics.Raycast(ray, out hit, 400f, LayerManager.GroundLayer))
            {
                player.SetTargetPosition(hit.point);
            }

        }

        if (invincibleTimer > 0)
        {
            invincibleTimer = Mathf.MoveTowards(invincibleTimer, 0, Time.deltaTime);
        }
    }

    private Player SpawnPlayer(Transform _spawnPoint)
    {
        player = Instantiate(playerPfb, _spawnPoint.position, _spawnPoint.rotation);

        return player;
    }

    /// <summary>
    /// Any existing ball is destroyed first, so only one currentBall exists.
    /// </summary>
    private Ball SpawnBall()
    {
        if (currentBall != null)
        {
            Destroy(currentBall.gameObject);
        }
        currentBall = Instantiate(ballPfb);

        return currentBall;
    }

    private void GiveBallToPlayer()
    {
        currentBall.StartFollowPlayer();
    }

    private void UpdatePointerPosition()
    {
        RaycastHit hit = new RaycastHit();
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // When the ray misses the Grid mask, pointerPosition keeps its last value.
        if (Physics.Raycast(ray, out hit, 400f, LayerManager.Grid))
        {
            pointerPosition = hit.point;
        }

    }

    /// <summary>
    /// Damage is ignored when health is already zero, during invincibility, or outside playering;
    /// an accepted hit starts invincibleTime again.
    /// </summary>
    public void Damage(int _damage)
    {
        if (health > 0)
        {
            if (invincibleTimer <= 0)
            {
                if (gameState == gameStates.playering)
                {
                    invincibleTimer = invincibleTime;
                    health -= _damage;
                    // Health is decreased before indexing, so with 3 hearts a hit of 1 leaves
                    // health 2 and removes hearts[2], the rightmost heart.
                    Instantiate(heartBreakParticle, hearts[health].transform.position, hearts[health].transform.rotation);
                    Destroy(hearts[health]);
                    Instantiate(playerDamageParticle, player.transform.position + Vector3.up * 0.5f, player.transform.rotation);
                    Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.Shake("HitShake");
                    if (health <= 0)
                    {
                        player.Dead();
                        TransToOverState();
                    }
                }
            }
        }
    }

    public void SetLevelInfo(LevelInfo _levelInfo)
    {
        levelInfo = _levelInfo;
    }

    /// <summary>
    /// Hides the intro, starts the first wave through LevelInfo and shows the HUD.
    /// </summary>
    public void TransToPlayingState()
    {
        intro.SetActive(false);
        Instantiate(introParticle, intro.transform.position, transform.rotation);
        levelInfo.CreateNewWave();
        gameState = gameStates.playering;
        canvasHUD.GetComponent<CanvasGroup>().alpha = 1;
    }

    public void TransToOverState()
    {
        gameState = gameStates.over;
        overScoreText.text = score.ToString();
        // SaveData runs before the high score is read, so a beaten record shows the new score.
        SaveData();
        overScoreText.text = score.ToString();
        overHighScoreText.text = GetHighScore().ToString();
        canvasOver.GetComponent<CanvasGroup>().alpha = 1;
        canvasHUD.GetComponent<CanvasGroup>().alpha = 0;
    }

    public void AddScore(int baseScore)
    {
        if (gameState == gameStates.playering)
        {
            AddMulti();
            // The multiplier rises before it is applied, so base 10 gives 20 on the first kill and
            // 30 on the next kill within the window.
            score += baseScore * ScoreMulti;
            scoreText.text = score.ToString();
        }
    }

    private void AddMulti()
    {
        ScoreMulti++;
        if (ScoreMulti > 32)
        {
            ScoreMulti = 32;
        }
        scoreMultiTimer = scoreMultiTime;
    }

    private void SaveData()
    {
        int highScore = 0;
        if (PlayerPrefs.HasKey("HighScore"))
        {
            highScore = PlayerPrefs.GetInt("HighScore");
        }

        // The stored record is overwritten only when the score beats it.
        if (score > highScore)
        {
            PlayerPrefs.SetInt("HighScore", score);
        }
    }

    private int GetHighScore()
    {
        // GetInt returns 0 when no record was ever saved.
        return PlayerPrefs.GetInt("HighScore");
    }
}
