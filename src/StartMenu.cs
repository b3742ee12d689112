/*
 * Drives a menu screen: it fills the difficulty and volume sliders from saved settings, animates
 * the start button's radial fill and the go button's colour, and forwards button clicks to
 * GameManager. Slider changes are only held in fields by SetDifficultyValue and SetVolumeValue,
 * then written through PlayerPrefsManager when LoadStartMenu runs, and only for values that were
 * changed.
 */
using UnityEngine;

using UnityEngine.UI;

public class StartMenu : MonoBehaviour
{
    // store the difficulty
    float difficultyValue;
    float volumeValue;

    bool difficultyChanged;
    bool volumeChanged;

    [SerializeField]
    private Slider difficultySlider;

    [SerializeField]
    private Slider volumeSlider;

    // anim stuff
    [SerializeField]
    private GameObject startButton;

    [SerializeField]
    private GameObject goButton;

    private Image goButtonImage;
    private Image startButtonImage;

    [SerializeField]
    private Color greenImage1;

    [SerializeField]
    private Color greenImage2;

    float fillTimer;
    const float fillCycle = 1.0f;
    bool reverseToggle;

    void Start()
    {
        // Each slider is optional and is filled only if assigned in the inspector.
        if (difficultySlider)
        {
            difficultyValue = PlayerPrefsManager.GetDifficulty();
            difficultySlider.value = difficultyValue;
        }

        if (volumeSlider)
        {
            volumeValue = PlayerPrefsManager.GetMasterVolume();
            volumeSlider.value = volumeValue;
        }

        GameManager.UnpauseGame();
    }


    // Update is called once per frame
    void Update()
    {
        if (startButton || goButton)
        {
            if (startButton)
            {
                // The Image components are fetched once and kept, so later frames skip the lookup.
                if (!startButtonImage)
                {
                    startButtonImage = startButton.GetComponent<Image>();
                }
            }

            if (goButton)
            {
                if (!goButtonImage)
                {
                    goButtonImage = goButton.GetComponent<Image>();
                }
            }

            fillTimer += Time.deltaTime;

            float stimer = fillTimer;

            // The timer wraps at fillCycle; a wrapped value below the unwrapped one means a cycle
            // just ended, for example 0.98 plus 0.05 gives 1.03, which wraps to 0.03.
            fillTimer = fillTimer % fillCycle;

            if (stimer > fillTimer)
            {
                // The toggle flips once per cycle, which flips the start button's fill direction
                // and alternates the go button between its two greens.
                reverseToggle = !reverseToggle;

                if (startButtonImage)
                {
                    startButtonImage.fillClockwise = !startButtonImage.fillClockwise;
                }

                if (goButtonImage)
                {
                    if (!reverseToggle)
                    {
                        goButtonImage.color = greenImage1;
                    }
                    else
                    {
                        goButtonImage.color = greenImage2;
                    }
                }
            }

            if (startButtonImage)
            {
                // The fill fraction rises from 0 to 1 over a cycle and falls from 1 to 0 on
                // reversed cycles; 0.25 seconds into a reversed cycle gives 0.75.
                stimer = fillTimer / fillCycle;

                if (reverseToggle)
                {
                    stimer = 1.0f - stimer;
                }

                startButtonImage.fillAmount = stimer;
            }
        }
    }

    public void StartGame()
    {
        GameManager.StartGame();
    }

    public void LoadInstructions()
    {
        GameManager.LoadInstructions();
    }

    public void LoadOptions()
    {
        GameManager.LoadOptions();
    }

    public void LoadStartMenu()
    {
        // Only changed values are saved, so leaving the options screen without touching a slider
        // rewrites nothing.
        if (difficultyChanged)
        {
            PlayerPrefsManager.SetDifficulty(difficultyValue);
        }

        if (volumeChanged)
        {
            PlayerPrefsManager.SetMasterVolume(volumeValue);
        }

        GameManager.LoadStartMenu();
    }

    public void SetDifficultyValue(float f)
    {
        difficultyChanged = true;
        difficultyValue = f;
    }

    public void SetVolumeValue(float f)
    {
        volumeChanged = true;
        volumeValue = f;
    }
}
