/*
 * Drives the intro sequence from GameStatus.instance.gameStage. Stage 0 shows the logo and
 * schedules a switch to stage 1, and stage 1 shows the title. Stage 2 waits for the play button,
 * stage 3 fades the title images out, and stage 4 runs a three-step countdown that ends by setting
 * stage 5. Update polls the stage every frame and uses the active state of panels as guards, so
 * each display step runs once. PlayButtonClicked captures the title colours that the stage 3 fade
 * reuses, and the countdown coroutines chain into each other one second apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShowLogo : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; any later duplicate destroys its own game object.
    /// </summary>
    public static ShowLogo instance = null;

    public float timeToShowLogo;
    public float speedToFadeTitle;
    public GameObject launchText;
    public GameObject twoText;
    public GameObject oneText;
    public GameObject logoPanel;
    public GameObject logoBackground;
    public GameObject titlePanel;
    public GameObject titleCharacter;
    public GameObject titleLogo;
    public GameObject titleBackground;
    public GameObject ship;
    public GameObject playButton;
    public GameObject optionButton;

    Image image;
    Color imageColorBackground;
    Color imageColorCharacter;
    Color imageColorLogo;
    /// <summary>
    /// Shared alpha for all three title images during the fade; it is reset to 1 when play is
    /// clicked.
    /// </summary>
    float imageColorAlpha;

    /// <summary>
    /// Records which countdown step has already started. Each coroutine sets it to
    /// countDownSeconds, so CountDown does not start the same step again on later frames.
    /// </summary>
    int currentCountDown;
    int countDownSeconds = 3;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // While an interstitial ad shows, Update does nothing. The pending Invoke and any running
        // countdown coroutine are not stopped by this.
        if (GameStatus.instance.showingInterstitialAd)
        {
            return;
        }

        if (GameStatus.instance.gameStage == 0)
        {
            // An active logo panel marks DisplayLogo as done, so HideLogo is scheduled once rather
            // than every frame.
            if (!logoPanel.activeSelf)
            {
                DisplayLogo();
            }
        }
        else if (GameStatus.instance.gameStage == 1)
        {
            if (!titleBackground.activeSelf)
            {
                DisplayTitle();
            }
        }
        else if (GameStatus.instance.gameStage == 2)
        {
            return; // waiting for user to click "play" button
        }
        else if (GameStatus.instance.gameStage == 3)
        {
            //make logo and title fade
            if (!ship.activeSelf)
            {
                ship.SetActive(true);
            }

            // Alpha falls at speedToFadeTitle per second; with a speed of 2 it goes from 1 to 0 in
            // about 0.5 seconds.
            imageColorAlpha = Mathf.MoveTowards(imageColorAlpha, 0f, speedToFadeTitle * Time.deltaTime);
            // Each image keeps the RGB captured in PlayButtonClicked, and only its alpha changes.
            titleBackground.GetComponent<Image>().color = new Color(imageColorBackground.r, imageColorBackground.g, imageColorBackground.b, imageColorAlpha);
            titleCharacter.GetComponent<Image>().color = new Color(imageColorCharacter.r, imageColorCharacter.g, imageColorCharacter.b, imageColorAlpha);
            titleLogo.GetComponent<Image>().color = new Color(imageColorLogo.r, imageColorLogo.g, imageColorLogo.b, imageColorAlpha);

            // The threshold ends the fade just before zero. MoveTowards also reaches exactly 0, so
            // the check is met either way.
            if (imageColorAlpha <= 0.01f)
            {
                HideTitle();
            }
        }
        else if (GameStatus.instance.gameStage == 4)
        {
            // new CountDown
            CountDown();
        }
    }

    public void PlayButtonClicked()
    {
        //set imageColor old color
        playButton.SetActive(false);
        optionButton.SetActive(false);

        // Captured here so the stage 3 fade starts from full opacity with the images' current
        // colours.
        imageColorAlpha = 1f;
        imageColorBackground = titleBackground.GetComponent<Image>().color;
        imageColorCharacter = titleCharacter.GetComponent<Image>().color;
        imageColorLogo = titleLogo.GetComponent<Image>().color;

        GameStatus.instance.gameStage = 3;
    }

    void DisplayLogo()
    {
        logoBackground.SetActive(true);
        logoPanel.SetActive(true);
        Invoke("HideLogo", timeToShowLogo);

        // The title and the ship stay hidden while the logo shows.
        titlePanel.SetActive(false);
        titleBackground.SetActive(false);

        ship.SetActive(false);
    }

    void HideLogo()
    {
        GameStatus.instance.gameStage = 1;
    }

    void DisplayTitle()
    {
        logoBackground.SetActive(false);
        logoPanel.SetActive(false);

        // On a restart the play button is hidden.
        if (GameStatus.instance.isRestart)
        {
            playButton.SetActive(false);
        }

        titlePanel.SetActive(true);
        titleBackground.SetActive(true);

        imageColorBackground = titleBackground.GetComponent<Image>().color;
        imageColorCharacter = titleCharacter.GetComponent<Image>().color;
        imageColorLogo = titleLogo.GetComponent<Image>().color;

        // Forces full opacity, which undoes an earlier fade when the title is shown again.
        titleBackground.GetComponent<Image>().color = new Color(imageColorBackground.r, imageColorBackground.g, imageColorBackground.b, 1f);
        titleCharacter.GetComponent<Image>().color = new Color(imageColorCharacter.r, imageColorCharacter.g, imageColorCharacter.b, 1f);
        titleLogo.GetComponent<Image>().color = new Color(imageColorLogo.r, imageColorLogo.g, imageColorLogo.b, 1f);

    }

    void HideTitle()
    {
        titlePanel.SetActive(false);
        titleBackground.SetActive(false);
        GameStatus.instance.gameStage = 4;

        // One above countDownSeconds, so the next CountDown call sees a mismatch and starts the
        // first step.
        currentCountDown = countDownSeconds + 1;
    }

    void CountDown()
    {
        // Each step's coroutine sets currentCountDown at once, so later frames return here while
        // it waits. Example: after HideTitle, currentCountDown is 4 and countDownSeconds is 3, so
        // case 3 starts. WaitForCountDown3 then sets currentCountDown to 3, and further frames
        // stop here.
        if (currentCountDown == countDownSeconds)
        {
            return;
        }
        else
        {
            switch (countDownSeconds)
            {
                case 3:
                    StartCoroutine(WaitForCountDown3());
                    break;

                case 2:
                    StartCoroutine(WaitForCountDown2());
                    break;

                case 1:
                    StartCoroutine(WaitForCountDown1());
                    break;

                default:
                    GameStatus.instance.gameStage = 5;
                    Debug.Log("gameStage set to " + GameStatus.instance.gameStage);
                    break;
            }
        }
    }

    IEnumerator WaitForCountDown3()
    {
        Debug.Log("write 1st message");
        launchText.SetActive(true);

        currentCountDown = countDownSeconds;
        yield return new WaitForSeconds(1);

        // Decrements before starting the next step so that step sets currentCountDown to the new
        // value, which keeps the guard in CountDown closed.
        countDownSeconds--;
        StartCoroutine(WaitForCountDown2());
    }

    IEnumerator WaitForCountDown2()
    {
        Debug.Log("write 2nd message");
        twoText.SetActive(true);

        currentCountDown = countDownSeconds;
        yield return new WaitForSeconds(1);

        countDownSeconds--;
        currentCountDown = countDownSeconds;

        StartCoroutine(WaitForCountDown1());
    }

    IEnumerator WaitForCountDown1()
    {
        Debug.Log("write 3rd message");
        oneText.SetActive(true);

        currentCountDown = countDownSeconds;
        yield return new WaitForSeconds(1);

        countDownSeconds--;

        // After three one-second waits, countDownSeconds is 0 and the stage moves to 5.
        GameStatus.instance.gameStage = 5;
        launchText.SetActive(false);
    }

}
