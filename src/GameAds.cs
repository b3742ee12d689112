using System;
using UnityEngine;
using GoogleMobileAds.Api;

//this holds the information about all our ads
public class GameAds : MonoBehaviour
{

    //for performaing ads on google
    private static InterstitialAd interstitial;
    /// <summary>
    /// These fields are static, so every GameAds instance reads and writes the same ids and ad
    /// objects.
    /// </summary>
    private static RewardBasedVideoAd rewardBasedVideo;
    private static string adUnitId;
    private static string rewardAdUnitId;
    private static string UnityGameID;

    //how much we've earned so far
    private static float currentRewards = 0f;

    //if the last ended video was a reward video
    private static bool pendingReward = false;
    /// <summary>
    /// Only meaningful while pendingReward is true; both are cleared together by AddRewards and
    /// ResetRewards.
    /// </summary>
    private static float pendingRewardAmount = 0f;

    //if we're currently playing the reward video
    private static bool playingVideo = false;

    //if the player watched a reward video once
    private static bool watchedRewardVideo = false;

    //unity placement
    private static string rewardPlacementName = "rewardedVideo";
    private static string bannerPlacementName = "banner";

    //ads controls
    private static bool adsInitialized = false;
    /// <summary>
    /// Started is set when an interstitial is shown; done is set when it closes, fails to load or
    /// is destroyed.
    /// </summary>
    private static bool interstitialStarted = false;
    private static bool interstitialDone = false;

    //test load only
    private static bool TEST_MODE = false;

    //count number of ad load fails
    private int adFailed;

    //banner promotion stuff
    private float bannerTimeout = -1f;
    private float videoTimeout = -1f;
    private float adTimeout = 3f;


    //count of how many fails before giving on ads forever
    //any miss loads the end screens, which is way better than the final screen CRASHING :p
    private int failCount = 2;



    //if any new gameobject, make this a singleton
    void Awake()
    {
        //make sure we don't destroy on scene change
        DontDestroyOnLoad(gameObject);
    }


    //call to set the right res for games
    //cookie squash(Code Name: Salty Cake)
    public void SetCookieCrush()
    {

        //set id
        UnityGameID = "YOUR_UNITY_GAME_ID_COOKIE_CRUSH";

        //ad unit ids
        adUnitId = "YOUR_ADMOB_INTERSTITIAL_ID_COOKIE_CRUSH";
        rewardAdUnitId = "YOUR_ADMOB_REWARDED_ID_COOKIE_CRUSH";

        bannerPlacementName = "banner";

        InitAds();

    }


    //call to set the right res for games
    //pengu on fire (Code Name: Super Slapper )
    public void SetMonkeyMayhem()
    {

        //set id
        UnityGameID = "YOUR_UNITY_GAME_ID_MONKEY_MAYHEM";

        //ad unit ids
        adUnitId = "YOUR_ADMOB_INTERSTITIAL_ID_MONKEY_MAYHEM";
        rewardAdUnitId = "YOUR_ADMOB_REWARDED_ID_MONKEY_MAYHEM";

        InitAds();

    }


    //call to set the right res for games
    //(code name: Bloodmuth)
    public void SetSeaSafari()
    {

        //set id
        UnityGameID = "YOUR_UNITY_GAME_ID_SEA_SAFARI";

        //ad unit ids
        adUnitId = "YOUR_ADMOB_INTERSTITIAL_ID_SEA_SAFARI";
        rewardAdUnitId = "YOUR_ADMOB_REWARDED_ID_SEA_SAFARI";

        InitAds();

    }


    //spin the earth (Code Name: Spin Story) (3D Space Bowl)
    public void SetSpaceBowl3D()
    {

        //set id
        UnityGameID = "YOUR_UNITY_GAME_ID_SPACE_BOWL_3D";

        //ad unit ids
        adUnitId = "YOUR_ADMOB_INTERSTITIAL_ID_SPACE_BOWL_3D";

        // No rewarded id is set here, so unless an earlier call set one, rewarded loads use the
        // fallback unit and DisplayRewardVideoGoogle returns false.
        InitAds();

    }
    

    //solo saga
    public void SetSoloSaga()
    {

        //ad unit ids
        adUnitId = "YOUR_ADMOB_INTERSTITIAL_ID_SOLO_SAGA";
        rewardAdUnitId = "YOUR_ADMOB_REWARDED_ID_SOLO_SAGA";

        InitAds();

    }


    //road rally
    public void SetRoadRally()
    {

        //set id
        UnityGameID = "YOUR_UNITY_GAME_ID_ROAD_RALLY";

        //ad unit ids
        adUnitId = "YOUR_ADMOB_INTERSTITIAL_ID_ROAD_RALLY";
        rewardAdUnitId = "YOUR_ADMOB_REWARDED_ID_ROAD_RALLY";

        InitAds();

    }


    /// <summary>
    /// Empty: ads are set up only when one of the Set methods calls InitAds.
    /// </summary>
    void Start()
    {
    }


    //each update, for the moment check if we've stopped video
    void Update()
    {

        //check if no watching video but also no ads
        if (playingVideo && QueryNoAds()) { playingVideo = false; }


    }


    //standard calls to create an ad, initialise video
    void InitAds()
    {

        //make sure we don't init more than once
        if (adsInitialized) { return; }
        // The flag is set first so only the first Set call initializes; later calls overwrite the
        // static ids but request nothing new and subscribe no extra handlers.
        adsInitialized = true;

        //reset what we've earned
        ResetRewards();

        //call controls
        InitAdsGoogle();

    }


    //standard call to display an add
    public void DisplayAd()
    {

        //reset failcond
        adFailed = 0;

        //call handler
        DisplayAdGoogle();

    }


    //standard call to remove an ad
    public void DestroyAd()
    {

        //handler call
        DestroyAdGoogle();

    }


    //standard call for displaying a reward ad
    public bool DisplayRewardVideo()
    {

        //reset failcond
        adFailed = 0;

        //call handler
        return DisplayRewardVideoGoogle();

    }


    //if we've done the first interstitial yet
    public bool QueryInterstitialStarted()
    {

        //call handler
        return QueryInterstitialStartedGoogle();

    }


    //if we've done the first interstitial yet
    public bool QueryInterstitialDone()
    {

        //call handler
        return QueryInterstitialDoneGoogle();

    }

    //call to get dumb ads out of editor mode
    public bool QueryCanShowAds()
    {

        //check for editor
        if (Application.isEditor) { return false; }

        //if fail long ago, exit out
        if (QueryNoAds()) { return false; }

        //call handler
        return QueryCanShowAdsGoogle();

    }


    //Google specific

    //call to set up our google ads
    void InitAdsGoogle()
    {

        //get reference to reward video object
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        //load video stuff, link functions to events
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        // RewardBasedVideoAd.Instance is one shared object, so subscribing twice would run each
        // handler twice; the InitAds guard keeps this to one pass.
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        // Close fires whether or not the reward event did, so a close alone never sets
        // pendingReward.
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

        //set up both ad types
        RequestInterstitial();
        // After this first load, a new rewarded video is requested each time one closes, and
        // after a failed load until the fail limit is reached.
        RequestRewardedVideo();

    }


    //call to see if we can show ads
    public bool QueryCanShowAdsGoogle()
    {

        //check for editor
        if (Application.isEditor) { return false; }

        //else return true
        return true;

    }

    //loads a banner
    void RequestBanner()
    {

        //load the test banner
        string unitId = "ca-app-pub-3940256099942544/1033173712";

        //create a banner
        BannerView bannerView = new BannerView(unitId, AdSize.Banner, AdPosition.Top);

        //create an ad request
        AdRequest request = new AdRequest.Builder().Build();

        //launch it (maybe move to function?)
        bannerView.LoadAd(request);

    }


    //loads the interestitial
    void RequestInterstitial()
    {

        //load default first
        string unitId = adUnitId;
        // In the editor, off mobile, or with an empty id, the fixed fallback unit is loaded
        // instead.
        if (Application.isEditor || !Application.isMobilePlatform || adUnitId.Length < 1) { unitId = "ca-app-pub-3940256099942544/1033173712"; }

        //create and store the interstitial
        interstitial = new InterstitialAd(unitId);

        //if failed, return
        if (interstitial == null) { return; }

        //set up the handlers
        interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        // Failure and close both mark the interstitial done, so a caller waiting on
        // QueryInterstitialDone is released either way; a close, and a failed load under the fail
        // limit, also request the next one.
        interstitial.OnAdClosed += HandleOnAdClosed;

        //what's the ad we want
        AdRequest request = new AdRequest.Builder().TagForChildDirectedTreatment(true).Build();

        //load it up
        interstitial.LoadAd(request);

    }


    //query if we've hit the first popup
    public bool QueryInterstitialStartedGoogle()
    {

        //return it
        return interstitialStarted;

    }


    //query if we're done with the first popup
    public bool QueryInterstitialDoneGoogle()
    {

        //return it
        return interstitialDone;

    }

    //shows the current ad
    public void DisplayAdGoogle()
    {

        //if loaded, show it 
        if (interstitial != null && interstitial.IsLoaded())
        {

            //set locks
            interstitialStarted = true;
            // With an ad loaded it is marked started; if none is loaded, nothing is shown and it
            // is marked done, so no caller waits on it.
            interstitialDone = false;

            //play it
            interstitial.Show();

        }
        else { interstitialDone = true; }

    }


    //removes our current ad
    public void DestroyAdGoogle()
    {

        //kill our ad
        interstitialDone = true;
        // Marks the interstitial done even when there is nothing to destroy.
        interstitialStarted = false;

        //if the interstitial is already dead, return
        if (interstitial == null) { return; }

        //kill it
        interstitial.Destroy();

        //get the next one ready for a later display
        RequestInterstitial();

    }


    //manages failed ad loads, just kills your ad and ends it
    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {

        //release ad
        interstitialDone = true;
        // A failed load counts as finished, the same as a close.
        interstitialStarted = false;

        //count the fail, and try again until we give up on ads
        adFailed++;
        if (!QueryNoAds()) { RequestInterstitial(); }

    }


    //called when an ad is closed, release it
    public void HandleOnAdClosed(object sender, EventArgs args)
    {

        //release ad
        interstitialDone = true;
        interstitialStarted = false;

        //get the next one ready
        RequestInterstitial();

    }


    //call for displaying a reward ad
    public bool DisplayRewardVideoGoogle()
    {

        //if we're in the editor, end the video early
        if (Application.isEditor || !Application.isMobilePlatform || string.IsNullOrEmpty(rewardAdUnitId)) { EndVideo(); return false; }

        //if loaded, play it
        if (rewardBasedVideo.IsLoaded())
        {

            //set that we're playing
            playingVideo = true;

            //begin the video
            rewardBasedVideo.Show();

            //tell call it worked
            return true;

        }

        //if we made it this far, we failed. END IT
        EndVideo();

        //return false as we failed
        return false;

    }


    //load default version
    void RequestRewardedVideo()
    {

        //load default first
        string unitId = rewardAdUnitId;
        // Only the rewarded id or the fallback unit is loaded here, never the interstitial id.
        if (Application.isEditor || !Application.isMobilePlatform || string.IsNullOrEmpty(rewardAdUnitId)) { unitId = "ca-app-pub-3940256099942544/5224354917"; }

        //create an ad request
        AdRequest request = new AdRequest.Builder().Build();

        //if failed, return
        if (request == null) { return; }

        //load it up into the video object
        rewardBasedVideo.LoadAd(request, unitId);

    }


    //once a reward video is loaded
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {



    }


    //if we fail to load a video ad
    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {

        //end the ad
        EndVideo();

        //count the fail, and try again until we give up on ads
        adFailed++;
        if (!QueryNoAds()) { RequestRewardedVideo(); }

    }


    //once the ad is open
    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
    }


    //if reward video gets started
    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
    }


    //triggers when the video closes, does not promise if they watched the whole thing right.
    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {

        //video has ended
        playingVideo = false;

        //get another video going
        RequestRewardedVideo();

        //end it
        EndVideo();

    }


    //after a player hits the reward, called after their ad with the earnings
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {

        //just watched one
        watchedRewardVideo = true;

        //store reward
        pendingReward = true;
        // The reward stays pending until AddRewards or ResetRewards consumes it; the close handler
        // leaves it alone, so it survives the video closing. The double amount is narrowed to
        // float to match currentRewards.
        pendingRewardAmount = (float)args.Amount;
        

    }


    //triggers if an ad takes the player out of the application, meaning it's a good ad
    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
    }


    //if we fail to get an ad
    public void HandleRewardBasedVideoOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {

        //end the ad
        print("Rewarded video ad failed to load: " + args.Message);

        //end it
        EndVideo();

    }


    //called when a game ends, check if we got enough to continue
    public void ResetRewards()
    {

        //set everything to 0
        currentRewards = 0f;

        //consume any pending rewards
        pendingReward = false;
        // A reward still pending at this point is dropped, not added.
        pendingRewardAmount = 0f;

    }


    //check how much we've earned
    public float QueryTotalRewards()
    {

        //return it
        return currentRewards;

    }


    //if the reward was pending
    public bool QueryPendingReward()
    {

        //return it
        return pendingReward;

    }


    //quickaccess reward ammount
    public float QueryPendingRewardAmount()
    {

        //return it
        return pendingRewardAmount;

    }


    //add to our player stash when they finally clikc
    public void AddRewards(float f)
    {

        //add to reward if they get it
        currentRewards += f;

        //consume any pending rewards
        pendingReward = false;
        // Consuming here stops one reward being added twice: with 5 pending, AddRewards(5) leaves
        // a total of 5 and pending 0.
        pendingRewardAmount = 0f;
        

    }

    
    //query if we're playing a video this round
    public bool QueryVideoPlaying()
    {

        //return it
        return playingVideo;

    }


    //query if we watched a reward once
    public bool QueryWatchedRewardVideo()
    {

        //return it
        return watchedRewardVideo;

    }


    //call when the game is over to reset our ads
    public void EndVideo()
    {

        //while we're here, mark as done playing video
        playingVideo = false;

    }


    //temp debug function to get text out
    void SetDebugText(string txt)
    {

        //get the current text object and stick our new string in it
        if (FindObjectOfType<LevelManager>()) { FindObjectOfType<LevelManager>().SetDebugText(txt); }

    }


    //query to see if we've passed the fail limit
    public bool QueryNoAds()
    {

        //return it
        return adFailed >= failCount;

    }

}
