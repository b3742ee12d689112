using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Static store for settings and records in PlayerPrefs. Settings are range-checked and records are
/// never lowered.
/// </summary>
public class PlayerPrefsManager : MonoBehaviour
{

    const string MASTER_VOLUME_KEY = "master_volume";
    const string DIFFICULTY_KEY = "difficulty";
    const string HIGH_SCORE_KEY = "high_score";
    const string MAX_DISTANCE_KEY = "max_distance";
    const string MAX_LEVEL_KEY = "max_level";

    private static float difficultyLevel;
    private static float volumeLevel;

    const float DEFAULT_DIFFICULTY_LEVEL = 1.5f;
    const float MAX_DIFFICULTY_LEVEL = 4.0f;

    /// <summary>
    /// This function will initialize the game state loaded from PlayerPrefs. This is meant to be called before the
    /// game is ready to go.
    /// </summary>
    public static void CheckSettings()
    {
        difficultyLevel = GetDifficulty();

        if (difficultyLevel < 1)
        {
            difficultyLevel = 1;

            SetDifficulty(DEFAULT_DIFFICULTY_LEVEL);
        }

        volumeLevel = GetMasterVolume();

        // A missing key reads as 0, so a first run, or a volume below 0.01, stores 0.2.
        // SetMasterVolume also updates volumeLevel.
        if (volumeLevel < 0.01f)
        {
            SetMasterVolume(0.2f);
        }
    }


    public static void SetMasterVolume(float volume)
    {
        if (volume >= 0f && volume <= 1f)
        {
            volumeLevel = volume;
            PlayerPrefs.SetFloat(MASTER_VOLUME_KEY, volume);
        }
        else
        {
            Debug.LogError("Master volume out of range");
        }
    }

    public static float GetMasterVolume()
    {
        return PlayerPrefs.GetFloat(MASTER_VOLUME_KEY);
    }

    public static void SetDifficulty(float difficulty)
    {
        // Accepts 1 to 4 inclusive. Anything outside is replaced by the default rather than
        // clamped, so 5 stores 1.5, not 4.
        if (difficulty >= 1 && difficulty <= MAX_DIFFICULTY_LEVEL)
        {
            PlayerPrefs.SetFloat(DIFFICULTY_KEY, difficulty);
        }
        else
        {
            PlayerPrefs.SetFloat(DIFFICULTY_KEY, DEFAULT_DIFFICULTY_LEVEL);
        }
    }

    public static float GetDifficulty()
    {
        float v = PlayerPrefs.GetFloat(DIFFICULTY_KEY);

        // A missing key reads as 0, so a first run stores and returns 1.5. Values above 4 are
        // clamped to 4 and written back.
        if(v < 1.0)
        {
            v = DEFAULT_DIFFICULTY_LEVEL;
            SetDifficulty(v);
        }
        else
        {
            if (v > MAX_DIFFICULTY_LEVEL)
            {
                v = MAX_DIFFICULTY_LEVEL;
                SetDifficulty(v);
            }
        }

        return v;
    }

    /// <summary>
    /// Set the highscore to the parameter
    /// </summary>
    public static void SetHighScore(int highscore)
    {
        // An equal score is still written and only lower ones are ignored. The stored score starts
        // at 0, so negatives are never saved.
        if(highscore < PlayerPrefs.GetInt(HIGH_SCORE_KEY))
        {
            return;
        }

        PlayerPrefs.SetInt(HIGH_SCORE_KEY, highscore);
    }

    /// <summary>
    /// Get the saved highscore
    /// </summary>
    /// <returns>int highscore</returns>
    public static int GetHighScore()
    {
        return PlayerPrefs.GetInt(HIGH_SCORE_KEY);
    }

    /// <summary>
    /// Set the max distance, does not overwrite higher values with lower values
    /// </summary>
    public static bool SetMaxDistance(float max)
    {
        // Also returns true when the distance equals the stored one.
        if(max < PlayerPrefs.GetFloat(MAX_DISTANCE_KEY))
        {
            return false;
        }

        PlayerPrefs.SetFloat(MAX_DISTANCE_KEY, max);

        return true;
    }

    /// <summary>
    /// queries max distance
    /// </summary>
    public static float GetMaxDistance()
    {
        return PlayerPrefs.GetFloat(MAX_DISTANCE_KEY);
    }

    /// <summary>
    /// Set the maximum level
    /// </summary>
    public static bool SetMaxLevel(int max)
    {
        // Also returns true when the level equals the stored one.
        if(max < PlayerPrefs.GetInt(MAX_LEVEL_KEY))
        {
            return false;
        }

        PlayerPrefs.SetInt(MAX_LEVEL_KEY, max);

        return true;
    }

    /// <summary>
    /// queries max level
    /// </summary>
    public static int GetMaxLevel()
    {
        return PlayerPrefs.GetInt(MAX_LEVEL_KEY);
    }
}
