using UnityEngine.SceneManagement;
using UnityEngine;


//our static class for shared info
//used as a pseduo-global for quick lookup by any other class
//give fixed single values just for quick lookup, like other classes hitting this, but can't be bothered with singletons
public static class GameManager
{

    //how fast our base movement speed is
    static float baseMovementSpeed = 12f;

    //set the current speed
    static float currentMovementSpeed = 3f;



    //the maximum number of lanes permitted down
    static int maxLanes = 2;

    //for setting velocty shoot
    public static float verticalVelocity;



    //for use only in the main car control UI or by pickups
    //if we can move or not, if game is done, if we've watched ad, and if ad is showing
    public static bool gamePaused = false;
    /// <summary>
    /// These fields are static, so they outlive scene loads; StartGame resets gameOver, day, speed
    /// and pause, but not watchedAd or adShowing. TogglePause is ignored once gameOver is set, so a
    /// game paused at that moment stays paused until StartGame.
    /// </summary>
    public static bool gameOver = false;
    /// <summary>
    /// Set before GameAds is looked up, so even when none is found the end-game ad is used up;
    /// nothing in this class clears it, so it runs at most once per app run.
    /// </summary>
    static bool watchedAd = false;
    /// <summary>
    /// Set true with watchedAd in DisplayEndGameAd, and back to false there when no GameAds is
    /// found to show the ad.
    /// </summary>
    static bool adShowing = false;



    //holds if it's day currently
    static bool isDay = true;



    //for showing and removing ads
    static GameAds gameAds;



    //return the base movement speed
    public static float QueryBaseMovementSpeed() { return baseMovementSpeed; }


    //sets the movement speed
    public static void SetMovementSpeed(float f) { currentMovementSpeed = f; }


    //query movement speed from this function
    public static float QueryMovementSpeed() { return currentMovementSpeed; }



    //return maximum lanes
    public static int QueryMaxLanes() { return maxLanes; }



    //sets the control back to the field, meaning start the game!
    public static void StartGame()
    {

        //set that the game is not over
        gameOver = false;

        //set that it's day
        isDay = true;

        //reset movement speed
        currentMovementSpeed = baseMovementSpeed;

        //reset the pause check
        UnpauseGame();

        //load the game (because we have to load it again by name anyway to restart)
        //hardcoded for easy alter due to Unity automatically changing it
        SceneManager.LoadScene("Level1");

    }


    //loads the instructions
    public static void LoadInstructions()
    {

        //loads it up
        SceneManager.LoadScene("Instructions");

    }


    //loads the options menu
    public static void LoadOptions()
    {

        //load it
        SceneManager.LoadScene("Options");

    }

    
    //if the player wants to go back to the menu
    public static void LoadStartMenu()
    {

        //load the menu
        SceneManager.LoadScene("Start");

    }


    //call to pause or unpause the game
    public static void TogglePause()
    {

        //ignore if locked
        if (gameOver) { return; }

        //if paused, unpase
        if (gamePaused) { UnpauseGame(); }

        //else it's not paused, so pause
        else { PauseGame(); }

    }


    //sets the game as paused and sets the timer's speed to 0 so nothing can move.
    //Physics objects can technically still pick up momentum unless we kill that too, not an issue so far.
    public static void PauseGame()
    {

        //confirm game is paused
        gamePaused = true;

        //kill time
        Time.timeScale = 0f;

    }


    //undoes the above
    public static void UnpauseGame()
    {

        //confirm game is unpaused
        gamePaused = false;

        //resume time
        Time.timeScale = 1f;

    }


    //shortcut for other, more critical objects
    public static bool IsGamePaused()
    {
        // Pausing only sets Time.timeScale to 0: Update still runs, but Time.deltaTime is 0, so
        // time-based motion such as Blink freezes. Movement not scaled by deltaTime keeps going
        // unless it checks this flag.
        return gamePaused;
    }



    //called when the game is finished, locks most of the game elements
    public static void SetGameOver()
    {

        //stop the game
        gameOver = true;

    }


    //call to check monetisation
    public static void DisplayEndGameAd()
    {

        //only run if we've not started the ad process before
        if (!watchedAd)
        {

            //set that we've started watching
            watchedAd = true;

            //set it's showing
            adShowing = true;

            //if not present, try to find it
            if (!gameAds) { gameAds = Object.FindObjectOfType<GameAds>(); if (!gameAds) { adShowing = false; return; } }

            //show an ad
            gameAds.DisplayAd();

        }

    }


    //allow any class to query if the ad is currently showing
    public static bool QueryAdShowing() { return adShowing; }
    

    //if the game is over
    public static bool QueryGameOver()
    {

        //return it
        return gameOver;

    }


    //call to end the game (only use from menu screens)
    public static void EndGame()
    {

        //make 100% sure game is over
        gameOver = true;

        //kill any banner ad
        if (gameAds) { gameAds.DestroyAd(); }

        //then close the game
        Application.Quit();

    }


    //so that clicking out of an ad doesn't mean they get to watch another ad later
    public static void SetWatchedAd()
    {

        //set that we've watched an ad, even if not undoing a near miss
        watchedAd = true;

    }


    //build a function for setting and getting day levels to make it easier later and provide easier adjust
    public static void SetIsDay(bool is_day) { isDay = is_day; }


    //allow us to check if it's day or not
    public static bool QueryIsDay() { return isDay; }


}
