using System.Collections.Generic;
using UnityEngine;

//Script to make a game object blink, toggled on and off at different fixed framerates for different effects
//setup to allow it to still get other objects on or off
public class Blink : MonoBehaviour
{

    //holds the cycle time. Cycle is a full blink, going 0 alpha to full alpha and back to 0
    private float cycleTime;

    //change rate for blinking
    private float currentDelta;

    //set if we're dimming or brightening
    private bool isDimming = true;

    //is our object currently blinking
    private bool isBlinking;

    //holds the references to our renderers, for the text object and it's parent panel
    //used to allow us to get more renderers for more complex objects
    private Renderer[] myRend;

    //each renderer's own material color, kept from the first time we change it
    private Dictionary<Renderer, Color> myColor = new Dictionary<Renderer, Color>();


    //set starting blink rate to none, so no blink
    void Start()
    {

        // A rate of 0 maps to 1, giving cycleTime 1/1/2 = 0.5 s per fade. A rate set by another
        // script before this Start runs is kept.
        if (cycleTime <= 0f) { SetBlinkRate(0f); }

    }


    //each update, increment the currentDelta by the more precise "delta time"
    //delta time is the amount of time the gaming engine takes to build each frame, so by using rates, we can move faster than Frames Per Second
    void Update()
    {
        //if we shouldn't be blinking, just return
        if (!isBlinking) { return; }

        //if we didn't find a renderer, spit out a warning and return
        if (myRend.Length < 1) { Debug.Log("NO RENDERING COMPONENTS FOUND"); return; }

        //move our curent delta along by normal tick
        currentDelta += Time.deltaTime;

        //if we hit our cycle limit, stop dimming
        if (currentDelta > cycleTime) { isDimming = !isDimming; }

        //mod it down by the cycle level
        currentDelta %= cycleTime;

        //set our transparency
        SetTransparency();

    }


    //allow to set in front end with different value
    public void SetBlinkRate(float f)
    {

        //set to 1 if a bad value, to avoid divition by 0
        if (f <= 0f) { f = 1f; }

        //precalculate our cycle time
        cycleTime = 1f / f / 2f;

    }


    //quicker to externally access our blackout start
    public void StartBlink()
    {

        //if already blinking, just exit out and keep going
        if (isBlinking) { return; }

        //grab our renderers
        myRend = GetComponentsInChildren<Renderer>();

        //reset speed
        currentDelta = 0f;
        // Start on the dimming half: with currentDelta 0 the first alpha is 1 - 0 = 1, so the fade
        // begins fully visible.
        isDimming = true;

        //start blinking
        isBlinking = true;

    }



    //quicker to externally access
    public void StopBlink()
    {

        //take away our blinking effect
        currentDelta = 0f;
        isBlinking = false;
        isDimming = true;
        // Flags are reset first so this yields f = 1, fully opaque; if StartBlink never ran,
        // myRend is null and nothing changes.
        SetTransparency();

    }


    //actually change transparency levels
    private void SetTransparency()
    {

        //if we never grabbed renderers, there's nothing to change
        if (myRend == null) { return; }

        //get our current delta
        float f = currentDelta / cycleTime;

        //if we're dimming, subtract 1 from that
        if (isDimming) { f = 1f - f; }

        //create a color for use in the loop
        Color c;

        //loop through each renderer and set them colors alphas, also verifies material exists
        foreach (var item in myRend)
        {

            //if the material doesn't exist, exit out
            if (!item || !item.material) { continue; }

            //if we don't have a color to change, exit out
            if (!item.material.HasProperty("_Color")) { continue; }

            //get the material's own color
            if (!myColor.ContainsKey(item)) { myColor[item] = item.material.color; }
            c = myColor[item];

            //set the alpha to our delta calculation
            c.a = f;

            //change material color alpha for renderer
            c.r *= f;
            // Red, green and blue fade with alpha from the material's own tint, so StopBlink
            // gives the material its own color back, fully opaque.
            c.g *= f;
            c.b *= f;

            // Reading .material gives each renderer its own material instance, so renderers
            // sharing a material are changed separately.
            item.material.color = c;

        }

    }

}
