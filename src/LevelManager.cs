/*
 * Runs one endless driving session. It lays road tiles ahead of the player and fills them with
 * obstacles and bonus items, with a finish line on every twentieth tile. Speed rises with level,
 * difficulty and time played. Each frame, Update handles ads, pause and input, then spawns a tile
 * once the last one is within reach, refreshes the HUD and bumps speed. Timed boosts (luck, speed,
 * shield, coin wall) set fields that the tile spawner and SetSpeed read, and each one expires
 * through a named Invoke. Reward videos and revives share the playingVideo, playerDead and
 * waitingOnInput flags: TryReward pauses and starts a video, Update notices when it stops, and a
 * realtime countdown ends in ResumeGame2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{
    [SerializeField]
    private RoadTile floorUnit;
    [SerializeField]
    private int numberObstacles = 2;
    [SerializeField]
    private GameObject[] obstaclesTypes;
    [SerializeField]
    private GameObject[] boostItems;
    private GameAds gameAds;
    private int MAX_OBSTACLES = 4;
    /// <summary>
    /// Static so the other field initializers can use it, since C# field initializers cannot read
    /// instance fields. Each tile is this many units long along z.
    /// </summary>
    private static int floorSize = 8;
    /// <summary>
    /// Z at which the next tile is placed. It starts one tile ahead of the origin and grows by
    /// floorSize for each spawned tile.
    /// </summary>
    private float zPositionLastFloorUnit = floorSize;
    /// <summary>
    /// A new tile is spawned whenever the next placement point is less than 64 units, eight tiles,
    /// ahead of the player.
    /// </summary>
    private float distanceToNewFloorUnit = floorSize * 8;

    private float timePerLevel = 20;
    private bool canLevelUp = true;
    /// <summary>
    /// Level and difficulty factor used by SetSpeed. Start sets it to 1.05 and DoLevelUp replaces
    /// it.
    /// </summary>
    private float levelModifier = 1;
    private float baseModifierMultiplier = 1.05f;
    private float speedModifier = 1;
    private float MAX_SPEED = 50f;
    /// <summary>
    /// Base chance, scaled by luckModifier, that a bonus roll picks a boost item from index 2 up
    /// instead of item 0.
    /// </summary>
    private float bonusItemChance = 0.04f;
    private float luckModifier = 1;
    private int currentCoins = 0;
    private PlayerMovement player;
    private float timePlayed;

    private int currentLevel = 0;
    private float movementSpeed;
    private float speedTimer;
    [SerializeField]
    private Image levelTimerGauge;
    [SerializeField]
    private Text levelTimerText;
    [SerializeField]
    private Text currentLevelText;
    [SerializeField]
    private Text currentCoinCount;
    [SerializeField]
    private Text totalDistance;
    [SerializeField]
    private Text scoreDisplay;
    [SerializeField]
    private Text highScoreDisplay;
    [SerializeField]
    private Image boostTimer;
    [SerializeField]
    private Image ShieldBoostTimer;
    [SerializeField]
    private Image TurboBoostTimer;
    [SerializeField]
    private GameObject coinWallFlash;
    private GameObject currentCoinWallFlash;

    /// <summary>
    /// Z units per level as used by DoLevelUp and GetLevelDistance. Tile-based progress uses
    /// TILES_PER_LEVEL * floorSize instead.
    /// </summary>
    private int LEVEL_DISTANCE = 300;


    private int TILES_PER_LEVEL = 20;
    /// <summary>
    /// Index of the next tile within a level, from 0 to TILES_PER_LEVEL - 1. Tile 19 carries the
    /// finish line.
    /// </summary>
    private int tileNumber = 0;
    /// <summary>
    /// True only while Start lays the first tiles, so the opening road has no obstacles.
    /// </summary>
    private bool safeZone = true;

    private float difficultyModifier = 1.0f;
    /// <summary>
    /// Starts at 1 and rises by one every five seconds of unpaused play. SetSpeed uses its square
    /// root.
    /// </summary>
    private float runningSpeedTimer = 1;

    private float percentDone = 0;
    private int score = 0;
    private int highScore = 0;

    /// <summary>
    /// Local z rows inside a tile: obstacles on row 3, bonus items on row 6 or 7, finish markers on
    /// row 0.
    /// </summary>
    private int ROW_OBSTACLE0 = 3;
    private int ROW_BOOST0 = 6;
    private int ROW_BOOST1 = 7;
    private int ROW_FINISHLINE = 0;

    /// <summary>
    /// Coin-wall rows still to spawn. While this is positive, obstacle slots get boostItems[0]
    /// instead of an obstacle.
    /// </summary>
    private int coinWall = 0;
    private bool ShieldWall = false;

    [SerializeField]
    private Button rewardButton;
    private Text rewardText;

    [SerializeField]
    private Button pauseButton;
    [SerializeField]
    private Sprite imagePaused;
    [SerializeField]
    private Sprite imageUnPaused;
    [SerializeField]
    private Text pauseText;

    private bool noRewardVideos = false;

    bool isFire = false;

    [SerializeField]
    bool menuScreen;

    private bool isDay = true;



    bool playingVideo = false;
    [SerializeField]
    GameObject VideoLoadingWindow;

    [SerializeField]
    GameObject ReviveWindow;

    [SerializeField]
    GameObject FinishLineMarker;

    bool waitingOnInput = false;
    bool playerDead = false;

    private int boostCount = 0;

    /// <summary>
    /// Farthest z of any obstacle turned into coins. The coin-wall countdown and the flash removal
    /// both wait until tiles or the player pass it.
    /// </summary>
    private int maxCoinWallEdge = 0;

    [SerializeField]
    Material dayTimeSky;
    [SerializeField]
    Material nightTimeSky;
    [SerializeField]
    Light dayTimeLight;
    [SerializeField]
    Light nightTimeLight;


    /// <summary>
    /// Seconds left on the resume countdown. Zero means no countdown is running, which ResumeGame
    /// and the coroutine both test.
    /// </summary>
    float resumeGameCountdown = 0;
    float maxResumeTime = 3f;
    /// <summary>
    /// Length in seconds of each countdown tick, so a 3 second countdown takes 60 ticks.
    /// </summary>
    float resumeHeartbeat = 0.05f;
    [SerializeField]
    Image resumeTimerGauge;
    [SerializeField]
    Text resumeText;

    [SerializeField]
    private Text debugTEXT;

    [SerializeField]
    private Sprite useRewardImage;
    [SerializeField]
    private Sprite earnRewardImage;
    // Use this for initialization
    void Start()
    {
        // The ad component is set up before the menu check, so the start menu gets it too.
        gameAds = FindObjectOfType<GameAds>();
        if (gameAds)
        {
            gameAds.SetRoadRally();
        }

        if (menuScreen) return;





        player = FindObjectOfType<PlayerMovement>();
        if (VideoLoadingWindow)
        {
            VideoLoadingWindow.SetActive(false);
        }
        if (ReviveWindow)
        {
            ReviveWindow.SetActive(false);
        }

        // Lays five opening tiles at z 8 through 40. They have no obstacles because safeZone is
        // still true, and a chance of 1.0 gives each a bonus roll.
        for (int i = 0; i < 5; i++)
        {
            AddNewFloorUnit(0, 1.0f);
        }
        // Level one speed uses 1.05 before any level-up has run.
        levelModifier = baseModifierMultiplier;
        difficultyModifier = PlayerPrefsManager.GetDifficulty();
        SetSpeed();
        SetVolume();
        player.StartEngineSound();

        // Cleared only after the opening tiles, so every tile spawned by Update may carry
        // obstacles.
        safeZone = false;

        highScore = PlayerPrefsManager.GetHighScore();
        if (highScoreDisplay) highScoreDisplay.text = highScore.ToString();

        if (rewardButton)
        {
            // Uses the first Text found under the button as its label, which SetRewardButtonStatus
            // writes to.
            Text myText = null;
            Text[] texts = rewardButton.GetComponentsInChildren<Text>();
            foreach (Text text in texts)
            {
                myText = text;
                break;
            }
            rewardText = myText;
            SetRewardButtonStatus();
        }

    }

    // Update is called once per frame
    void Update()
    {
        //do ad checks first to see if video is playing
        if (GameManager.QueryAdShowing())
        {



            // While an ad shows, nothing else runs. Once the interstitial is done, the game is
            // ended.
            if (gameAds.QueryInterstitialStarted())
            {
                return;
            }
            if (gameAds.QueryInterstitialDone())
            {
                GameManager.EndGame();
                return;
            }

            return;
        }


        if (!player) return;

        // Escape goes through EndGame, which may show an end-game ad before leaving.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            EndGame();
            return;
        }


        if (menuScreen) return;

        // When a reward video has stopped, the resume countdown starts. ResumeGame ignores calls
        // while a countdown runs, so later frames do not restart it.
        if (playingVideo)
        {
            if (!gameAds.QueryVideoPlaying())
            {
                ResumeGame();
                return;
            }


        }


        // Paused frames spawn no tiles and add no play time or speed bumps.
        if (GameManager.IsGamePaused())
        {
            return;
        }
        // Example: with the next tile due at z 48 and the player at z 0, the gap of 48 is under
        // 64, so a tile is added. At most one tile is added per frame.
        if (zPositionLastFloorUnit - player.transform.position.z < distanceToNewFloorUnit)
        {
            AddNewFloorUnit(numberObstacles, 1);
        }
        timePlayed += Time.deltaTime;

        //check if coinWall needs to be removed
        if (currentCoinWallFlash)
        {
            // The flash is removed once the player drives past the farthest converted obstacle, or
            // else by its 10 second Destroy timer.
            if (player.transform.position.z > maxCoinWallEdge)
            {
                Destroy(currentCoinWallFlash);
            }
        }


        UpdateScoreDisplay();
        BumpSpeed();
    }


    /// <summary>
    /// Waits with WaitForSecondsRealtime, which ignores Time.timeScale. Each tick lowers the
    /// countdown by 0.05 and fills the gauge with the fraction left, then starts a fresh coroutine
    /// for the next tick. At zero it calls ResumeGame2, and if the countdown was already zero the
    /// chain stops.
    /// </summary>
    IEnumerator ResumeGamePlayTimer()
    {
        bool timerFinished = false;
        if (resumeGameCountdown == 0) yield break;
        resumeGameCountdown -= resumeHeartbeat;
        if (resumeGameCountdown <= 0)
        {
            resumeGameCountdown = 0;
            timerFinished = true;
        }
        if (resumeTimerGauge)
        {
            resumeTimerGauge.fillAmount = resumeGameCountdown / maxResumeTime;
        }

        if (timerFinished)
        {
            ResumeGame2();
            yield break;
        }

        yield return new WaitForSecondsRealtime(resumeHeartbeat);
        StartCoroutine(ResumeGamePlayTimer());
    }


    public void UpdateScoreDisplay()
    {
        if (levelTimerGauge) levelTimerGauge.fillAmount = GetPercentageDone();
        if (levelTimerText)
        {
            // Minutes, then seconds with two decimals: 75.5 seconds shows as 1:15.50.
            string s = string.Format("{0}:{1:00.00}", (int)timePlayed / 60, timePlayed % 60);
            levelTimerText.text = s;
        }
        if (currentCoinCount) currentCoinCount.text = currentCoins.ToString();

        if (totalDistance)
        {
            int f = (int)GetDistance();
            totalDistance.text = f.ToString();
        }
        if (scoreDisplay)
        {
            // Score is distance times difficulty. The high score label tracks it live, but the
            // score is stored only in SetGameOver.
            score = (int)(GetDistance() * difficultyModifier);
            scoreDisplay.text = score.ToString();
            if (score > highScore)
                if (highScoreDisplay) highScoreDisplay.text = score.ToString();


        }
    }
    private float GetDistance()
    {
        // Ten z units count as one unit of distance for display and score.
        return player.transform.position.z / 10.0f;
    }
    public float GetLevelDistance()
    {
        if (!player) return 0;
        // Progress within the current 300-unit level.
        return player.transform.position.z % LEVEL_DISTANCE;
    }

    public float GetPercentageDone()
    {
        if (!player) return 0;
        // Fraction of the current 160-unit tile level covered: at z 200, 40 / 160 gives 0.25.
        percentDone = player.transform.position.z % (TILES_PER_LEVEL * floorSize);
        percentDone = percentDone / (TILES_PER_LEVEL * floorSize);
        return percentDone;
    }

    public int QueryLevel()
    {
        return currentLevel;
    }

    public void DoLevelUp()
    {
        float s = 0;
        // Level is one plus the whole 300-unit spans covered: z 650 gives 3.
        currentLevel = 1 + (int)((player.transform.position.z) / LEVEL_DISTANCE);

        if (currentLevelText)
        {
            currentLevelText.text = currentLevel.ToString();
        }

        // Speed is set from the factor for the level after this one.
        levelModifier = QueryNextLevelModifier(currentLevel + 1);
        // Obstacles per tile come from level plus difficulty: s of 2 to 4 gives 2, 5 to 9 gives 3,
        // and 10 or more gives 4, capped by MAX_OBSTACLES.
        s = currentLevel + PlayerPrefsManager.GetDifficulty();
        numberObstacles = 1;
        if (s >= 2) numberObstacles++;
        if (s >= 5) numberObstacles++;
        if (s >= 10) numberObstacles++;
        if (numberObstacles > MAX_OBSTACLES) numberObstacles = MAX_OBSTACLES;

        // Each level gets a fresh guaranteed boost once it is more than half done.
        boostCount = 0;

        SetSpeed();
        canLevelUp = false;
        // Only one clear is scheduled at a time, so canLevelUp stays false for eight seconds after
        // a level-up.
        if (!IsInvoking("ClearCanLevelUpFlag"))
            Invoke("ClearCanLevelUpFlag", 8);	//don't want two levelups overlapping
        percentDone = 0;

    }
    /// <summary>
    /// Returns 1.05 to the power lev times the square root of difficulty: lev 3 with difficulty 4
    /// gives about 1.158 * 2 = 2.315.
    /// </summary>
    public float QueryNextLevelModifier(int lev)     //calculates what the next levelModifier will be
    {
        float f = 1f;
        f = Mathf.Pow(baseModifierMultiplier, lev);
        f *= Mathf.Sqrt(difficultyModifier);

        return f;
    }

    public float QueryLevelModifier()
    {
        return levelModifier;
    }


    /// <summary>
    /// Multiplies base speed by the boost, level and running factors. The running factor rises one
    /// 2.5% step per whole square root of runningSpeedTimer: at 17 the root floors to 4, giving
    /// about 1.104. The result is capped at 50, then passed to GameManager and the player.
    /// </summary>
    void SetSpeed()
    {
        movementSpeed = GameManager.QueryBaseMovementSpeed();
        movementSpeed *= speedModifier;
        movementSpeed *= levelModifier;

        movementSpeed *= Mathf.Pow(1.025f, (int)Mathf.Sqrt(runningSpeedTimer));

        if (movementSpeed > MAX_SPEED)
            movementSpeed = MAX_SPEED;

        GameManager.SetMovementSpeed(movementSpeed);
        player.SetSpeed();
    }
    void BumpSpeed()
    {
        // Time.deltaTime only builds up on unpaused frames, since Update returns earlier when
        // paused.
        speedTimer += Time.deltaTime;
        if (speedTimer > 5) { speedTimer = 0; runningSpeedTimer++; SetSpeed(); }       //run faster the longer you play
    }
    /// <summary>
    /// Stores distance, level and score, then marks the game over, pauses and stops the engine
    /// sound.
    /// </summary>
    public void SetGameOver()
    {
        PlayerPrefsManager.SetMaxDistance(GetDistance());
        PlayerPrefsManager.SetMaxLevel(currentLevel);
        PlayerPrefsManager.SetHighScore(score);

        GameManager.SetGameOver();
        GameManager.PauseGame();

        if (player)
            player.StopEngineSound();

        Crashed();
    }
    IEnumerator DisplayAd()
    {
        yield return new WaitForSeconds(5);
        gameAds.DisplayAd();

    }
    public void RestartGame()
    {
        GameManager.StartGame();
    }

    public void Crashed()
    {
        GameManager.PauseGame();
    }

    public void EndLevel()
    {

        Crashed();
    }
    /// <summary>
    /// Requests the end-game ad. If one is showing, Update ends the game after the interstitial
    /// finishes; otherwise the game ends here.
    /// </summary>
    public void EndGame()
    {
        GameManager.SetGameOver();
        GameManager.DisplayEndGameAd();
        if (!GameManager.QueryAdShowing())
        {
            GameManager.EndGame();
        }
    }
    public void StartMenu()
    {
        GameManager.LoadStartMenu();
    }
    /// <summary>
    /// Stops steering, then switches between PauseGame and UnPauseGame based on the GameManager
    /// pause flag.
    /// </summary>
    public void TogglePause()
    {
        if (player)
            player.StopSteering();
        if (GameManager.IsGamePaused())
        {
            UnPauseGame();

        }
        else
        {
            PauseGame();
        }

    }
    public void PauseGame()
    {
        // Only toggles when not already paused, so repeated calls keep the game paused.
        if (!GameManager.IsGamePaused())
            GameManager.TogglePause();
        player.PauseGame();

        if (pauseButton)
        {
            pauseButton.Select();
            pauseButton.GetComponent<Image>().sprite = imagePaused;
        }
        if (pauseText) pauseText.text = "Resume";


        player.StopEngineSound();
    }
    public void UnPauseGame()
    {
        // A reward video keeps the game paused until ResumeGame2 clears playingVideo.
        if (playingVideo) return;

        if (GameManager.IsGamePaused())
            GameManager.TogglePause();
        // The pause flag is cleared first. When the game is over, the button keeps its paused look
        // and the engine stays silent.
        if (GameManager.QueryGameOver()) return;

        if (pauseButton) pauseButton.GetComponent<Image>().sprite = imageUnPaused;
        if (pauseText) pauseText.text = "Pause";
        player.StartEngineSound();

    }
    //Timed Action
    void ClearCanLevelUpFlag()
    {
        canLevelUp = true;
    }

    /// <summary>
    /// Builds one tile at zPositionLastFloorUnit with obstacles in distinct lanes on row 3 and
    /// possibly one bonus item on row 6 or 7. The last tile of a level also gets finish markers. It
    /// then advances the placement point and refreshes speed.
    /// </summary>
    public void AddNewFloorUnit(int numObstacles, float percentChanceOfBonus)
    {

        bool addFinishLine = false;

        bool bonusRow = false;

        RoadTile f = Instantiate(floorUnit, new Vector3(0, 0, zPositionLastFloorUnit), Quaternion.identity);

        f.SetTileNumber(tileNumber);

        List<int> xList = new List<int>();
        int numObs = 0;

        if (safeZone)
        {
            numObstacles = 0;
        }

        // The last tile of each level has no obstacles, a sure bonus roll and a finish line, and
        // it sets coinWall to one.
        if (tileNumber == TILES_PER_LEVEL - 1)
        {
            numObstacles = 0;
            percentChanceOfBonus = 1;
            numObs = 0;
            addFinishLine = true;
            canLevelUp = false;
            coinWall = 1;
        }
        tileNumber++;

        // Wraps from 19 back to 0, so tiles count 0 to 19 in each level.
        tileNumber = tileNumber % TILES_PER_LEVEL;

        if (player)
        {
            //percent done
            percentDone = (player.transform.position.z % (TILES_PER_LEVEL * floorSize)) / (TILES_PER_LEVEL * floorSize);
        }



        if (numObstacles > 0)
        {
            // Unity's integer Random.Range excludes its upper bound: with numObstacles 3, a tile
            // gets 1 or 2 obstacles.
            numObs = Random.Range(1, numObstacles);
        }

        int m;
        Vector3 pos;
        for (; numObs > 0; numObs--)
        {
            //random double-roll
            do
            {
                // Lanes run from -maxLanes to maxLanes. Lane 0 keeps its sign, so with two lanes
                // per side it comes up one time in three and each other lane one time in six.
                m = Random.Range(0, 1 + GameManager.QueryMaxLanes());
                //random again
                if (Random.value < 0.5f)
                    m = -m;
                // loop if we have this number already
                if (!xList.Contains(m)) break;
            }
            while (xList.Contains(m));

            // Recorded so later obstacles on this tile take other lanes.
            xList.Add(m);

            int n = ROW_OBSTACLE0;          // no row 1 yet

            pos = new Vector3(m, 0f, n);
            int type = Random.Range(0, obstaclesTypes.Length);

            // numObs counts down, so with three obstacles the plain-barrel chance is 30%, then
            // 20%, then 10%.
            if (Random.value < 0.10f * numObs) type = 0;  // 10%+ chance of just plain barrels

            // The last obstacle type is kept only when a roll of 0 to 100 is at most five times
            // difficulty: 5% at difficulty 1.
            if (type == obstaclesTypes.Length - 1)     // last in the list
            {
                if ((100f * Random.value) > (5f * difficultyModifier))      // to easy
                    type = 0;
            }

            GameObject g;
            // While a coin wall is active, the obstacle slots get boostItems[0] at the same
            // positions.
            if (coinWall > 0)
            {
                g = Instantiate(boostItems[0], f.transform);
            }
            else
            {
                g = Instantiate(obstaclesTypes[type], f.transform);
            }
            Obstacle o = g.GetComponent<Obstacle>();
            if (o)
            {
                o.SetObstacle();
                o.SetIsDay(GameManager.QueryIsDay());
                //get pit
                if (o)
                {
                    // A pit is linked to the tile child at its lane and row, found by matching
                    // local x and z.
                    if (o.QueryIsPit())
                    {
                        Transform[] children = f.GetComponentsInChildren<Transform>();
                        foreach (Transform child in children)
                        {
                            if (child.localPosition.x == pos.x && child.localPosition.z == pos.z)
                            {
                                o.SetPit(child.gameObject);
                                break;
                            }
                        }
                    }
                }
            }
            g.transform.localPosition = pos;
        }

        bonusRow = false;

        // Picks row 6 or row 7 at random for this tile's bonus item.
        if (Random.value < 0.5f)
            bonusRow = !bonusRow;        // change sides

        m = Random.Range(0, 1 + GameManager.QueryMaxLanes());
        if (Random.value < 0.5f)
            m = -m;

        // With luckModifier above 1 the roll passes more often. In Start and on finish tiles, the
        // chance of 1 always passes because Random.value never exceeds 1.
        if (Random.value <= (percentChanceOfBonus * luckModifier))
        {

            int b = 0;
            // A boost from index 2 up is picked on a 4% roll (40% with luck 10), or on the first
            // bonus roll past the halfway point of a level with no boost yet. Otherwise item 0 is
            // picked.
            if ((Random.value > (1 - (bonusItemChance * luckModifier))) || ((percentDone > 0.50f) && boostCount == 0))
            {
                b = Random.Range(2, boostItems.Length);
                boostCount++;
            }
            else b = 0;
            if (b >= boostItems.Length) b = boostItems.Length - 1;      // don't go past [X]

            // While luck is boosted, any pick without a CoinCost component becomes item 1.
            if (luckModifier > 1 && !boostItems[b].GetComponent<CoinCost>()) b = 1;     // select coin if not costed



            GameObject g;
            int n = ROW_BOOST0;
            if (!bonusRow) n = ROW_BOOST1;
            bonusRow = !bonusRow;        // do every other
            g = Instantiate(boostItems[b], f.transform);
            pos = new Vector3(m, 0f, n);
            g.transform.localPosition = pos;

        }



        if (addFinishLine)
        {
            // Places one marker at x 0 and a mirrored pair for each lane out to maxLanes, so two
            // lanes per side give five markers.
            for (int i = GameManager.QueryMaxLanes(); i >= 0; i--)
            {
                GameObject g = Instantiate(FinishLineMarker, f.transform);
                pos = new Vector3(i, 0f, ROW_FINISHLINE);
                g.transform.localPosition = pos;

                if (i != 0)
                {
                    g = Instantiate(FinishLineMarker, f.transform);
                    pos = new Vector3(-i, 0f, ROW_FINISHLINE);
                    g.transform.localPosition = pos;

                }
            }

        }


        // Advanced after all items are placed, so they sit on the tile built at the old z.
        zPositionLastFloorUnit += floorSize;

        if (coinWall > 0)
        {
            // A coin wall only counts down once new tiles reach the farthest converted obstacle.
            if (zPositionLastFloorUnit >= maxCoinWallEdge)
            {
                coinWall--;
            }
        }

        SetSpeed();
    }

    public void AddCoin(int c)
    {
        currentCoins += c;
        // Negative amounts spend coins, and the total never goes below zero.
        if (currentCoins < 0) currentCoins = 0;
    }
    public int QueryCoins()
    {
        return currentCoins;
    }

    public void SetBoostTimerPercentage(float f)
    {
    }
    public void SetShieldBoostTimerPercentage(float f)
    {
        if (!ShieldBoostTimer) return;
        ShieldBoostTimer.fillAmount = f;
    }
    public void SetTurboBoostTimerPercentage(float f)
    {
        if (!TurboBoostTimer) return;
        TurboBoostTimer.fillAmount = f;
    }
    /// <summary>
    /// A repeated shield restarts the timer instead of stacking, and ShieldWall stays true for f
    /// seconds.
    /// </summary>
    public void SetShieldBoost(float f)
    {
        ShieldWall = true;
        if (IsInvoking("ClearShield")) CancelInvoke("ClearShield");
        Invoke("ClearShield", f);

    }
    void ClearShield()
    {
        ShieldWall = false;
    }
    public bool QueryShieldBoost()
    {
        return ShieldWall;
    }

    /// <summary>
    /// Places a flash at the player's position, which ChangeFieldToCoins then moves to the coin
    /// edge and which is destroyed after 10 seconds. Every existing obstacle becomes coins, and up
    /// to five coin rows are set for the next tiles.
    /// </summary>
    public void SetCoinWall(float f)
    {
        if (player && coinWallFlash)
        {
            Vector3 pos = player.transform.position;
            pos.x = 0;
            currentCoinWallFlash = Instantiate(coinWallFlash);
            currentCoinWallFlash.transform.position = pos;
            Destroy(currentCoinWallFlash, 10);
        }

        ChangeFieldToCoins();
        if (f > 0)
        {
            if (f > 5) f = 5;           // limit to 5 rows
            // Fractions are dropped: 2.7 gives two rows.
            coinWall = (int)f;                // number of rows
        }
    }
    void ClearCoinWall()
    {
    }


    public void LuckTest()
    {
        SetLuckModifier(10f, 30.0f);
    }

    /// <summary>
    /// A factor below 1 changes nothing. Otherwise the new factor replaces the old one and expires
    /// after t seconds, replacing any pending expiry.
    /// </summary>
    public void SetLuckModifier(float f, float t)
    {
        if (f < 1) { f = 1; return; }
        if (IsInvoking("ClearLuckModifier")) CancelInvoke("ClearLuckModifier");
        luckModifier = f;
        Invoke("ClearLuckModifier", t);
    }
    public void ClearLuckModifier()
    {
        luckModifier = 1;
    }
    /// <summary>
    /// Applies at once through SetSpeed and expires after t seconds. A new call replaces both the
    /// factor and the timer.
    /// </summary>
    public void SetSpeedModifier(float f, float t)
    {

        speedModifier = f;
        SetSpeed();
        if (IsInvoking("ClearSpeedModifier")) CancelInvoke("ClearSpeedModifier");
        Invoke("ClearSpeedModifier", t);
    }

    void ClearSpeedModifier()
    {
        speedModifier = 1;
        SetSpeed();
    }

    /// <summary>
    /// Pits are repaired before their obstacle is destroyed. Each obstacle becomes a boostItems[1]
    /// copy at its world position, and maxCoinWallEdge only grows to the farthest z seen.
    /// </summary>
    void ChangeFieldToCoins()
    {

        Obstacle[] obs = FindObjectsOfType<Obstacle>();
        foreach (Obstacle o in obs)
        {

            Vector3 pos = o.transform.position;

            if (o.QueryIsPit())
            {
                o.FixPit();
            }
            if (pos.z > maxCoinWallEdge) maxCoinWallEdge = (int)pos.z;
            GameObject g = Instantiate(boostItems[1]);
            g.transform.position = pos;
            Destroy(o.gameObject);
        }


        if (currentCoinWallFlash)
        {
            Vector3 pos = player.transform.position;
            pos.x = 0;
            pos.z = maxCoinWallEdge;
            currentCoinWallFlash.transform.position = pos;
        }

    }

    /// <summary>
    /// Brings obstacles already on the road in line with the lighting. New ones read
    /// GameManager.QueryIsDay when spawned.
    /// </summary>
    public void SetObstaclesIsDay(bool isDay)
    {
        Obstacle[] obs = FindObjectsOfType<Obstacle>();
        foreach (Obstacle o in obs)
        {
            o.SetIsDay(isDay);
        }
    }
    public void SetVolume()
    {
        // Settings are checked before the master volume is read into AudioListener.volume.
        PlayerPrefsManager.CheckSettings();
        AudioListener.volume = PlayerPrefsManager.GetMasterVolume();
    }

    public void UseRewardBoost()
    {
        if (!player) return;
        player.SetRewardBoost(5);
    }

    public void SetNoRewardVideos()
    {
        noRewardVideos = true;
        if (rewardButton) rewardButton.enabled = false;

    }
    /// <summary>
    /// True only when GameAds holds stored rewards, and false wherever ads are unavailable.
    /// </summary>
    public bool hasReward()
    {
        if (IsInvalidAdDevice()) return false;
        if (!gameAds) return false;
        return (gameAds.QueryTotalRewards() > 0);
    }

    public bool UseReward()
    {
        if (!hasReward()) { return false; }

        // One stored reward is spent before the boost is given, and any revive prompt stops
        // waiting.
        gameAds.AddRewards(-1);      // use one
        UseRewardBoost();

        waitingOnInput = false;

        SetRewardButtonStatus();

        return true;

    }

    /// <summary>
    /// Invalid when rewards are turned off, on the menu screen, with no GameAds, or when GameAds
    /// reports it cannot show ads.
    /// </summary>
    bool IsInvalidAdDevice()
    {
        if (noRewardVideos) return true;
        if (menuScreen) return true;
        if (!gameAds) return true;
        if (!gameAds.QueryCanShowAds()) return true;
        return false;
    }

    /// <summary>
    /// Returns true when a reward is pending, spent or a video is started, and false when ads
    /// cannot be used or the game is over. A pending reward is left for ResumeGame2 to grant.
    /// </summary>
    public bool TryReward()
    {
        SetDebugText("Calling Try Reward");
        if (!gameAds)
        {
            VideoLoadingWindow.SetActive(true);
            SetDebugText("ERROR: Game Ads NOT SET!!!");
            ResumeGame();
            return false;
        }
        SetDebugText("Checking Invalid Device");
        if (IsInvalidAdDevice()) return false;

        SetDebugText("Checking Game Over Status");
        if (GameManager.QueryGameOver()) return false;
        SetDebugText("Checking Game Query Pending Rewards");
        if (gameAds.QueryPendingReward()) return true;

        SetDebugText("Checking has reward");
        // While paused with a stored reward, it is spent and the game goes on at once.
        if (hasReward() && GameManager.IsGamePaused())
        {
            playerDead = false;
            UseReward();
            UnPauseGame();
            return true;
        }
        // Reached when not paused: a stored reward is spent at once without a video.
        if (UseReward())         // consumes reward
        {
            SetRewardButtonStatus();
            return true;
        }


        // No stored reward, so a video is needed, and this flag holds the game paused until
        // ResumeGame2.
        playingVideo = true;
        if (VideoLoadingWindow)
        {
            VideoLoadingWindow.SetActive(true);

            // Falls back to a horizontal-fill image in the loading window; if there are several,
            // the last one found is used.
            if (!resumeTimerGauge)
            {
                Image[] images = VideoLoadingWindow.GetComponentsInChildren<Image>();
                foreach (Image i in images)
                {
                    if (i.fillMethod == Image.FillMethod.Horizontal)
                    {
                        resumeTimerGauge = i;
                    }
                }
            }
        }

        if (!resumeText)
        {
            SetDebugText("RESUME TEXT FIELD NOT FOUND");
        }
        SetResumeText("Searching for Reward Video...");
        SetDebugText("DEBUG: DEFAULT MESSAGE");
        if (gameAds.DisplayRewardVideo())
        {
            SetResumeText("Now Playing Reward Video...");
            SetDebugText("DEBUG!!! PLAYING VIDEO NOW");
            // If the video has not started within 10 seconds, CheckVideoStarted begins the resume
            // countdown.
            Invoke("CheckVideoStarted", 10);
            PauseGame();
        }
        else
        {
            playingVideo = false;
            SetResumeText("Error Starting Video.");
            // Pauses and then starts the resume countdown, so the error shows during the countdown
            // before play goes on.
            PauseGame();
            ResumeGame();
        }


        return true;
    }
    void CheckVideoStarted()
    {
        if (gameAds.QueryVideoPlaying()) return;
        SetResumeText("Error Starting Video.");
        ResumeGame();
    }

    /// <summary>
    /// Cancels the start watchdog and starts the 3 second countdown unless one is already running.
    /// The text says whether a reward is waiting.
    /// </summary>
    public void ResumeGame()
    {
        if (IsInvoking("CheckVideoStarted")) CancelInvoke("CheckVideoStarted");

        if (resumeGameCountdown > 0) return;        // no change, already at 3/2/1 mode

        resumeGameCountdown = maxResumeTime;

        if (gameAds && gameAds.QueryPendingReward())
        {
            SetResumeText("Reward Earned, Resuming Game...");
        }
        else
        {
            SetResumeText("Preparing To Resume Game...");
        }


        StartCoroutine(ResumeGamePlayTimer());
    }



    /// <summary>
    /// A pending reward is added to the stored rewards, and if a revive prompt was waiting one is
    /// spent at once to revive. Without a reward, a dead player gets game over; otherwise play
    /// resumes.
    /// </summary>
    public void ResumeGame2()               // finishes, called by resumeTimer
    {
        float f = 0;
        playingVideo = false;
        resumeGameCountdown = 0;
        SetResumeText("Now Playing Reward Video...");
        if (VideoLoadingWindow)
            VideoLoadingWindow.SetActive(false);
        if (gameAds && gameAds.QueryPendingReward())
        {
            f = gameAds.QueryPendingRewardAmount();
            gameAds.AddRewards(f);
            GameManager.SetWatchedAd();
            SetRewardButtonStatus();
            UnPauseGame();
            player.StartEngineSound();

            if (waitingOnInput)
            {
                waitingOnInput = false;
                playerDead = false;
                UseReward();
            }


        }
        else
        {
            if (playerDead)
            {
                SetGameOver();
                return;
            }

            SetRewardButtonStatus();
            player.StartEngineSound();
            UnPauseGame();
        }
    }
    /// <summary>
    /// Ignored where ads are unavailable or after game over.
    /// </summary>
    public void RewardButton()
    {
        if (IsInvalidAdDevice()) return;
        if (GameManager.gameOver) return;
        TryReward();

    }
    /// <summary>
    /// Shows green "USE REWARD" when a reward is stored, otherwise a prompt to watch a video.
    /// Sprites change only if assigned.
    /// </summary>
    public void SetRewardButtonStatus()
    {
        if (!rewardButton) return;

        ColorBlock cb = rewardButton.colors;
        if (hasReward())
        {
            cb.normalColor = new Color(0.0f, 0.75f, 0.0f, 1.0f);
            cb.highlightedColor = new Color(0.0f, 1.0f, 0.0f, 1.0f);
            rewardText.text = "USE\n\rREWARD";
            if (useRewardImage)
            {
                rewardButton.image.sprite = useRewardImage;
            }
        }
        else
        {
            cb.normalColor = new Color(0.75f, 0.75f, 1.0f, 1.0f);
            cb.highlightedColor = new Color(53f / 255f, 191f / 255f, 183f / 255f);   // 53,191,183
            rewardText.text = "View\n\r3rd Party Video\n\rEarn Reward";

            if (earnRewardImage)
            {
                rewardButton.image.sprite = earnRewardImage;
            }
        }

        rewardButton.colors = cb;

    }

    /// <summary>
    /// Pauses and marks the player dead. Without a revive window it goes straight to game over;
    /// otherwise it waits for TryRevive.
    /// </summary>
    public void PromptForRevive()
    {
        PauseGame();
        playerDead = true;
        if (!ReviveWindow)
        {
            SetGameOver();
            return;
        }
        waitingOnInput = true;
        ReviveWindow.SetActive(true);
    }

    /// <summary>
    /// Declining ends the game. Accepting tries a reward and ends the game if TryReward returns
    /// false; a started video leaves ResumeGame2 to revive or end the game.
    /// </summary>
    public void TryRevive(bool yes_no)
    {
        if (ReviveWindow) ReviveWindow.SetActive(false);
        if (!yes_no)
        {
            waitingOnInput = false;

            SetGameOver();
            return;
        }
        if (!TryReward())
        {
            SetGameOver();
        }
    }


    /// <summary>
    /// Each light is switched only when the light for the new mode is assigned. The skybox,
    /// obstacle lighting and headlights follow.
    /// </summary>
    public void SetIsDay(bool is_day)
    {
        isDay = is_day;

        GameManager.SetIsDay(isDay);

        if (isDay)
        {
            if (dayTimeLight)
            {
                dayTimeLight.enabled = true;
                if (nightTimeLight)
                {
                    nightTimeLight.enabled = false;
                }
            }


            if (dayTimeSky)
            {
                RenderSettings.skybox = dayTimeSky;
            }
        }
        else
        {
            if (nightTimeLight)
            {
                nightTimeLight.enabled = true;
                if (dayTimeLight)
                {
                    dayTimeLight.enabled = false;
                }
            }
            if (nightTimeSky)
            {
                RenderSettings.skybox = nightTimeSky;
            }
        }
        SetObstaclesIsDay(isDay);
        if (player)
        {
            player.SetHeadLightsOn(!isDay);
        }
    }
    public void ToggleDayNight()
    {
        SetIsDay(!isDay);
    }

    public void GotoWebSite()
    {
        Application.OpenURL("http://www.rally-demo-studio.example/game-demos/road-rally-demo/");
    }

    void SetResumeText(string txt)
    {
        if (resumeText)
        {
            resumeText.text = txt;
        }
    }
    public void SetDebugText(string txt)
    {
        if (debugTEXT)
        {
            debugTEXT.text = txt;
        }
    }
}
