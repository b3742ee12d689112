/*
 * Drives the player car: its Rigidbody keeps a forward speed taken from GameManager, while
 * sideways steering moves it with MovePosition and clamps x to ±maxPosition. Steering can come
 * from the keyboard axis, the on-screen virtual keys or a touch drag. Update counts down the
 * shield and turbo timers and reports their remaining fraction to LevelManager before it handles
 * input, and FixedUpdate reapplies GameManager's vertical velocity. Contacts go through
 * HitObstacle, which reads a CoinCost from the hit object's parent: a negative cost is a crash
 * that charges coins and may end the run, and other values grant coins, boosts, luck, coin walls
 * or a level-up. Start caches the Rigidbody, AudioSource and LevelManager that these paths use.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerMovement : MonoBehaviour
{
    /// <summary>
    /// Set by a begin-drag and cleared by an end-drag; touch positions are ignored while it is
    /// false.
    /// </summary>
    private bool isMoving;
    /// <summary>
    /// Units per second at full axis: axis 1 with a frame of 0.02 s moves the car 0.04, so crossing
    /// from -2 to 2 takes about 2 s.
    /// </summary>
    private float sideMovementMultiplier = 2f;

    [SerializeField] private float sideAccelerationMultiplier = 60f;

    private Rigidbody myrb;

    private AudioSource myAudio;

    /// <summary>
    /// Speed modifier handed to LevelManager by SetRewardBoost for the reward's duration.
    /// </summary>
    private float autoBrake = 0.65f;

    private float forwardMovementSpeed;

    private int maxLanes;

    /// <summary>
    /// Half-width of the road; CapMovement keeps the car's x within [-2, 2].
    /// </summary>
    private float maxPosition = 2f;

    LevelManager levelManager;

    private float boostTimer;
    private float ShieldBoostTimer;
    private float ShieldMaxBoostTime;
    private float TurboBoostTimer;
    private float TurboMaxBoostTime;
    private Transform pivotTransform;

    [SerializeField] private AudioClip carCrash;
    [SerializeField] private AudioClip carTurn;
    [SerializeField] private AudioClip carDrive;
    [SerializeField] private AudioClip coinHit;
    [SerializeField] private AudioClip boostHit;
    [SerializeField] private GameObject explosionCloud;
    [SerializeField] private GameObject rewardCloud;
    [SerializeField] private Blink carTurbo, carShield, carSlow;
    [SerializeField] private GameObject reviveCloud;

    private float difficultyModifier = 1f;
    private float coinModifier = 1f;

    private Blink turboObject;
    private Blink shieldObject;

    // Touch variables
    private Vector3 touchOffset;
    private int layerMask;

    private float horizontalAxis;
    private float deltaPosition;

    private bool vkeyLeft = false;
    private bool vkeyRight = false;

    // HeadLight stuff
    [SerializeField]
    private GameObject headLights;
    private bool GOD_MODE;

    // Start is called before the first frame update
    void Start()
    {
        // Cached here for SetSpeed, FixedUpdate, CapMovement and HitObstacle. SetSpeed returns
        // early while myrb is null, so only calls made from here on set a velocity.
        myrb = GetComponent<Rigidbody>();
        myAudio = GetComponent<AudioSource>();
        levelManager = FindObjectOfType<LevelManager>();
        SetSpeed();
        myrb.velocity = new Vector3(0,0,forwardMovementSpeed);        
        maxLanes = GameManager.QueryMaxLanes();

        pivotTransform = transform.GetChild(0);

        difficultyModifier = PlayerPrefsManager.GetDifficulty();
        // Crash costs are not scaled by this value. Examples: difficulty 4 gives 2; difficulty 0.5
        // gives about 0.71, which the check below raises to 1.
        coinModifier = Mathf.Sqrt(difficultyModifier);
        if(coinModifier < 1)
        {
            coinModifier = 1;
        }

        LayerMask lm = LayerMask.GetMask("Player");

        layerMask = lm.value;
        // Expects an EventTrigger on the same object. Each entry casts the generic event data to
        // PointerEventData before forwarding it.
        EventTrigger trigger = GetComponent<EventTrigger>();

        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.Drag;
        entry.callback.AddListener((data) => { OnDragDelegate((PointerEventData)data); });
        trigger.triggers.Add(entry);

        entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.BeginDrag;
        entry.callback.AddListener((data) => { OnBeginDragDelegate((PointerEventData)data); });
        trigger.triggers.Add(entry);

        entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.EndDrag;
        entry.callback.AddListener((data) => { OnEndDragDelegate((PointerEventData)data); });
        trigger.triggers.Add(entry);

        StartEngineSound();
    }

    public void SetSpeed()
    {
        if (myrb == null)
        {
            return;
        }
        Vector3 speed = Vector3.zero;
        forwardMovementSpeed = GameManager.QueryMovementSpeed();
        // Only y and z are set, so a speed change also drops any sideways velocity.
        speed.y = GameManager.verticalVelocity;
        speed.z = forwardMovementSpeed;
        myrb.velocity = speed;
    }

    void FixedUpdate()
    {
        // Before starting the game, things are frozen.
        if (GameManager.IsGamePaused()) { return; }

        if (myrb != null)
        {
            Vector3 speed = myrb.velocity;
            // Replaces only y on each physics step; the x and z set elsewhere are kept.
            speed.y = GameManager.verticalVelocity;
            myrb.velocity = speed;
        }
    }

    void Update()
    {
        if (GameManager.QueryGameOver()) { return; }

        // Before starting the game, things are frozen.
        if (GameManager.IsGamePaused()) { return; }

        // Update/Countdown boosts
        if (ShieldBoostTimer > 0f)
        {
            ShieldBoostTimer -= Time.deltaTime;
            if (ShieldBoostTimer < 0f) { ShieldBoostTimer = 0f; }

            // StartBlink is called on every frame while under 2 s remain. The Unity null check is
            // false once the icon's timed Destroy has run.
            if (ShieldBoostTimer < 2f && shieldObject) { shieldObject.StartBlink(); }

            // Reported as remaining over total: 5 s left of 10 gives 0.5. ShieldMaxBoostTime is
            // set along with the timer, so it is positive while this branch runs.
            levelManager.SetShieldBoostTimerPercentage(ShieldBoostTimer / ShieldMaxBoostTime);
        }

        // Gated on the max time, not on the remaining time. Once a turbo has been set, its
        // percentage is still reported every frame and stays at 0 after it runs out.
        if (TurboMaxBoostTime > 0f)
        {
            TurboBoostTimer -= Time.deltaTime;
            if (TurboBoostTimer < 0f) { TurboBoostTimer = 0f; }

            if (TurboBoostTimer < 2f && turboObject) { turboObject.StartBlink(); }

            levelManager.SetTurboBoostTimerPercentage(TurboBoostTimer / TurboMaxBoostTime);
        }

        ProcessInput();
        ProcessMovement();
    }

    public void PressVKeyRight()
    {
        // Switching straight from left to right first runs one input and movement step with both
        // keys released, so that step moves only by the keyboard axis. The new key then takes
        // effect on the next Update.
        if (vkeyLeft)
        {
            ReleaseVKey();
            ProcessInput();
            ProcessMovement();
        }

        vkeyRight = true;
        vkeyLeft = false;
    }

    public void PressVKeyLeft()
    {
        if (vkeyRight)
        {
            ReleaseVKey();
            ProcessInput();
            ProcessMovement();
        }

        vkeyLeft = true;
        vkeyRight = false;
    }

    public void ReleaseVKey()
    {
        vkeyLeft = false;
        vkeyRight = false;
    }

    private void ProcessInput()
    {
        horizontalAxis = Input.GetAxis("Horizontal");
        // Virtual keys override the keyboard axis. The press methods keep them exclusive, but if
        // both were set, right would win because it is checked last.
        if (vkeyLeft) { horizontalAxis = -1f; }
        if (vkeyRight) { horizontalAxis = 1f; }
    }

    public void OnDragDelegate(PointerEventData data)
    {
        HandleTouchControls(data.position);
    }

    public void OnBeginDragDelegate(PointerEventData data)
    {
        levelManager.UnPauseGame();
        StartSteering();
    }

    public void OnEndDragDelegate(PointerEventData data)
    {
        if (isMoving == false) { return; }
        StopSteering();
    }

    public void OnDragOld(PointerEventData eventData)
    {
    }

    public void HandleTouchControls(Vector3 touchPos)
    {
        if (isMoving == false) { return; }

        // ScreenToWorldPoint treats z as the distance from the camera.
        touchPos.z -= 5f;

        Vector3 newPos = Camera.main.ScreenToWorldPoint(touchPos);

        // The world x is mirrored before it is compared with the car. Example: a touch mapping to
        // -1.2 gives 1.2, and with the car at 0.5 the delta is 0.7, moving the car to 1.2.
        newPos.x = -newPos.x;

        newPos.z = transform.position.z - 3f;
        newPos.y = transform.position.y;

        deltaPosition = newPos.x - transform.position.x;

        // Only x feeds the delta, so the car jumps to the touch position in one step, still
        // clamped by CapMovement.
        CapMovement(deltaPosition, false);
    }

    public void StartSteering()
    {
        isMoving = true;
    }

    public void StopSteering()
    {
        isMoving = false;
    }

    public void ProcessDragEvent(float xDelta)
    {
    }

    private void ProcessMovement()
    {
        // Frame-scaled, unlike touch steering, which moves straight to the target.
        if (horizontalAxis != 0f) { CapMovement(horizontalAxis * sideMovementMultiplier * Time.deltaTime, false); }
    }

    /// <summary>
    /// xOffset moves the car sideways. The target x is clamped to ±maxPosition.
    /// Example: a car at 1.5 with an offset of 1 ends at 2, not 2.5.
    /// </summary>
    private void CapMovement(float xOffset, bool braking)
    {
        // The velocity is read before MovePosition; its x is kept, and y and z are reset to the
        // game's vertical and forward speeds.
        Vector3 speed = myrb.velocity;

        Vector3 newPos = Vector3.zero;
        newPos.x = xOffset;

        newPos = newPos + transform.position;
        if (newPos.x > maxPosition)
        {
            newPos.x = maxPosition;
        }
        else if (newPos.x < -maxPosition)
        {
            newPos.x = -maxPosition;
        }
        myrb.MovePosition(newPos);

        speed.y = GameManager.verticalVelocity;
        speed.z = forwardMovementSpeed;

        myrb.velocity = speed;
    }

    private void OnTriggerEnter(Collider other)
    {
        HitObstacle(other.gameObject);
    }

    private void OnCollisionEnter(Collision other)
    {
        HitObstacle(other.gameObject);
    }

    private void HitObstacle(GameObject other)
    {
        if(other == null) { return; }
        if (GameManager.IsGamePaused()) { return; }

        // Background contacts clear sideways velocity and return before any CoinCost lookup, so
        // background objects need no CoinCost.
        if (other.tag == "Background")
        {
            myrb.isKinematic = true;
			Vector3 speed = myrb.velocity;
			speed.x = 0f;
			myrb.velocity = speed;
			
            myrb.isKinematic = false;
            return;
        }

        // Get coin cost and determine action
        CoinCost cost = other.transform.parent.GetComponent<CoinCost>();
        // Contacts without a CoinCost on the parent are ignored.
        if (cost == null)
        {
 			return;
        }

        int n = cost.QueryCoinCost();

        if (n < 0)
        {
            Obstacle obstacle = other.gameObject.transform.parent.GetComponentInChildren<Obstacle>();
            // Marking the obstacle dead makes a second trigger or collision with it return here,
            // so one obstacle is charged only once.
            if (obstacle == null || obstacle.QueryIsDead()) { return; }

            // Every obstacle hit is marked dead; pits are kept in the scene, other obstacles are
            // removed.
            if (!obstacle.QueryIsPit())
            {
                obstacle.SetIsDead();
                Destroy(other.gameObject);
            }
            else
            {
                obstacle.SetIsDead();
            }

            // Is there a boost active that is preventing the subtract?
            if (levelManager.QueryShieldBoost()) { return; }

            // See if level is high enough that we add extra cost
            if (levelManager.QueryLevel() >= 2)
            {
                // From level 2 the cost grows by half of itself per level, truncated toward zero.
                // Example: -10 at level 3 gives -10 + (int)(-15) = -25.
                n = n + (int)(n * 0.5*levelManager.QueryLevel());
            }

            if (levelManager.QueryLevelModifier() > 1)
            {
                // Applied only above 1 and truncated. Example: -25 × 1.5 = -37.5 becomes -37.
                n = (int)(n * levelManager.QueryLevelModifier());
            }

            // Override scoring if GOD MODE
            if (GOD_MODE) { n = 0; }

            levelManager.AddCoin(n);

            if (myAudio != null && carCrash != null)
            {
                myAudio.PlayOneShot(carCrash, 1F);
            }

            if (explosionCloud != null)
            {
                Vector3 cPos = transform.position;
                cPos.z += 0.75f;

                Instantiate(explosionCloud, cPos, Quaternion.identity);
            }
						
			// See if game is over
			if (levelManager.QueryCoins() <= 0)
			{
				// The car is stopped before the revive decision. If UseReward returns true, the
				// method returns early and the engine sound keeps running.
				myrb.velocity = Vector3.zero;
				levelManager.UpdateScoreDisplay();
                
                // Let's see if player wants a free revive for viewing ad
                if (levelManager.UseReward())
                {
                    // Don't let them die if they did that.
                    return;
                }
				
				StopEngineSound();
                levelManager.PromptForRevive();
			}
            return;
        }
		else if (other.tag == "Boost")
        {
            // In Unity, Destroy takes effect after the current update, so cost can still be read
            // below.
            Destroy(other.gameObject);
        }
        

        float bt = cost.QueryBoostTime();

        // Boosts and coin walls get the boost sound and a reward cloud; everything else gets the
        // coin sound.
        if (bt > 0 || cost.QueryCoinWall())
        {           
            if (boostHit != null && myAudio != null)
            {
                myAudio.PlayOneShot(boostHit, 1F);
            }

            ShowRewardCloud();
        }
        else if(coinHit != null && myAudio != null)
        {
            myAudio.PlayOneShot(coinHit, 1F);
        }

        if (cost.QueryShield())
        {
            // Restarts the shield timer and icon at the full bt, replacing any shield still
            // running.
            SetShieldMaxBoostTime(bt);

            levelManager.SetShieldBoost(bt);
        }

        float slowZone = cost.QuerySlowZone();

        if (slowZone != 0f)
        {
            // A factor below 1 shows the slow icon and 1 or above shows the turbo icon. For
            // example, 0.5 shows slow and 1.5 shows turbo. LevelManager receives the factor and
            // the duration.
            SetTurboMaxBoostTime(bt, slowZone < 1f);
            levelManager.SetSpeedModifier(slowZone, bt);
        }

        if (cost.QueryCoinWall())
        {
            levelManager.SetCoinWall(0);
        }

        // Zero costs add nothing; negative costs returned earlier.
        if (n > 0)
        {
            levelManager.AddCoin(n);
        }

        float luckBoost = cost.QueryLuckBoost();

        if (luckBoost != 0f)
        {
            // For player pick ups, multiply bonus by difficultyModifier to give player a better score
            if (luckBoost < 0)
            {
                // Negative luck values mark player pickups: -2 at difficulty 1.5 becomes 3.
                // Positive values pass through unscaled.
                luckBoost = -luckBoost * difficultyModifier;
            }
            levelManager.SetLuckModifier(luckBoost, bt);
        }

        if (cost.QueryFinishLine())
        {
            levelManager.DoLevelUp();
        }

        Destroy(other.gameObject);		
    }

    public void ShowRewardCloud()
    {
        if (rewardCloud != null)
        {
            Vector3 cldPos = transform.position;
            cldPos.z += 1.25f;
            Instantiate(rewardCloud, cldPos, Quaternion.identity);
        }
    }

    public void SetRewardBoost(float f)
    {
        // Example f = 5: the car is slowed by autoBrake for 5 s, shielded for 10 s, given a coin
        // wall value of 5 and 25 coins. The revive cloud follows the car for 5 s.
        SetTurboMaxBoostTime(f, true);
        levelManager.SetSpeedModifier(autoBrake, f);

        SetShieldMaxBoostTime(2f*f);
        levelManager.SetShieldBoost(2f*f);

        levelManager.SetCoinWall(f);
        levelManager.AddCoin(25);

        if (reviveCloud != null)
        {
            // Parented to the car so it moves with it, then placed on the car's position.
            GameObject rCloud = Instantiate(reviveCloud, transform);
            rCloud.transform.position = transform.position;
            
            Destroy(rCloud, f);
        }
    }

    private void NewShieldObject(float t)
    {
        // The previous icon is removed first so only one shield icon exists. The new icon destroys
        // itself after t, matching the timer set by SetShieldMaxBoostTime.
        if (shieldObject) { Destroy(shieldObject.gameObject); }

        shieldObject = Instantiate(carShield, transform);
        Destroy(shieldObject.gameObject, t);
    }

    private void NewTurboObject(float t, bool isSlow)
    {
        // Same single-icon rule as the shield: the old turbo or slow icon goes before the new one
        // appears.
        if (turboObject) { Destroy(turboObject.gameObject); }

        if (isSlow)
        {
            turboObject = Instantiate(carSlow, transform);
        }
        else
        {
            turboObject = Instantiate(carTurbo, transform);
        }
        
        Destroy(turboObject.gameObject, t);
    }

    public void SetMaxBoostTime(float f)
    {
        SetShieldMaxBoostTime(f);
        // Both timers get the same length, and the turbo side always shows the slow icon.
        SetTurboMaxBoostTime(f, true);
    }

    public void SetShieldMaxBoostTime(float f)
    {
        ShieldMaxBoostTime = f;
        ShieldBoostTimer = f;

        // Null-checked because this can run before Start has found the LevelManager. The bar
        // starts full at the new maximum.
        if(levelManager != null) { levelManager.SetShieldBoostTimerPercentage(1f); }
        NewShieldObject(f);

    }

    public void SetTurboMaxBoostTime(float f, bool isSlow)
    {
        TurboMaxBoostTime = f;
        TurboBoostTimer = f;

        if (levelManager != null) { levelManager.SetTurboBoostTimerPercentage(1f); }
        NewTurboObject(f, isSlow);
    }
    
    public void PauseGame()
    {

    }

    public void StartEngineSound()
    {
        if (myAudio != null)
        {
            // Replaces the clip every time, so any other clip that was playing on this source
            // stops.
            myAudio.clip = carDrive;
            myAudio.Play();
        }
    }

    public void StopEngineSound()
    {
        if (myAudio != null)
        {
            // Used on a final crash. PlayOneShot sounds already started are not tied to the clip
            // this stops.
            myAudio.Stop();
        }
    }

    void ReloadGame()
    {
        GameManager.StartGame();
    }

    public void SetHeadLightsOn(bool on_off)
    {
        // Does nothing if no headlight object is assigned.
        if (headLights == null) { return; }
        headLights.SetActive(on_off);
    }
}
