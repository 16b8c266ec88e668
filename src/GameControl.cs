/*
 * Runs the scene's launch sequence, the end of a run and the score display. FixedUpdate steps
 * through rocketStage: -1 waits boosterWaitTime0, 0 shows the rocket with sparks, 1 hides it, and
 * 2 shows the rocket with the animated booster. Stage 3 is set by JanitorControl on death; it
 * pushes the ship right by blastDistanceScaled, then ends the run at gameStage 7 and submits the
 * score. Each timed step is a coroutine that only advances rocketStage, and the activeSelf checks
 * make each stage's work happen once. While gameStage is 6, Update turns wall-clock time since
 * startTime into the digit-sprite score.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameControl : MonoBehaviour
{
	/// <summary>
	/// The single live instance that other scripts reach; Awake destroys any later duplicate.
	/// </summary>
	public static GameControl instance;
    public ManageAdsScript manageAdsScript;
    private static readonly int booster_start = Animator.StringToHash("Booster_Start");
    public FPSScript fpsScript;

    public GameObject logoPanel;
    public GameObject optionPanel;
    public GameObject optionButton;
    public GameObject startButton;
     public Transform lowerbound;
    public float bannerHeight = 0.3f;

    public PlayServiceScript playServiceScript;

    public GameObject scoreText;
    public GameObject score1Text;
    public GameObject score2Text;
    public GameObject score3Text;
    public GameObject lightYearsText;
    public Sprite[]  scoreNumber;
    public Text FPSText;
    public Text bottomYText;

    public bool gameOver;
    public bool endGame;
    public bool restartGame;

    public GameObject rocket;
    public GameObject booster;
    public GameObject boosterSparks;
    public float boosterWaitTime0;
    public float boosterWaitTime1;
    public float boosterWaitTime2;
    public Transform ship;
    public int rocketStage;

    public float blastDistance;
    public float blastSpeed;
    [HideInInspector] public float blastDistanceScaled;
    [HideInInspector] public float blastSpeedScaled;
    [HideInInspector] public float screenScale;
    [HideInInspector] public float screenHeight;
    [HideInInspector] public float screenWidth;
    [HideInInspector] public float extraWidth;
    [HideInInspector] public float extraHeight;
    [HideInInspector] public float starfieldSpriteWidth;

    [HideInInspector] public float elapseSeconds;
    [HideInInspector] public DateTime startTime;

    private Animator anim_booster;
    private GameObject clone;
    private Vector2 fromPosition;
    private Vector2 toPosition;
    private Vector2 pathFromTo;
    private Vector2 directionVector;

    private float startShipPosition;
    private float startBottomY;
    private float bottomY;

    private int currentScore;
    private bool rocketWaitStarted;

	void Awake () {
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
			return;
		}
	}

	void Start () {

        gameOver = false;
        endGame = false;
        restartGame = false;
        anim_booster = booster.GetComponent<Animator>();
        fpsScript = GetComponent<FPSScript>();
        // -1 is the waiting stage; FixedUpdate starts the first timer from it.
        rocketStage = -1;
        
        // Seeds Unity's random generator from the system tick count, so runs don't repeat the same
        // sequence.
        UnityEngine.Random.InitState(Environment.TickCount);

        // Kept so SetBottomY always works from the original height instead of stacking the banner
        // offset on each call.
        startBottomY = lowerbound.localPosition.y;

        SetBottomY(GameStatus.instance.showingAds);

        // Distances and speeds are multiplied by the stored scale factor; for example,
        // blastDistance 4 with scaleFactor 1.5 gives 6 world units.
        blastDistanceScaled = blastDistance * GameData.scaleFactor;
        blastSpeedScaled = blastSpeed * GameData.scaleFactor;
        // The blast distance is measured from this starting x.
        startShipPosition = ship.position.x;

    }

	void Update () {
        
        // The FPS label updates every frame, even outside play.
        FPSText.text = fpsScript.GetFPS().ToString();

        if (GameStatus.instance.gameStage != 6) return;
        if (logoPanel.activeSelf) return;
        if (optionPanel.activeSelf) return;

        // The score is the whole seconds since startTime, which JanitorControl sets when play
        // begins; for example, 12.7 seconds shows 12.
        elapseSeconds = (float)((DateTime.Now - startTime).TotalSeconds);

        // Once gameOver is set, the displayed score freezes at its last value.
        if (!gameOver) {
            scoreText.SetActive(true);
            DisplayScore((int)elapseSeconds);
         }
    }

    void FixedUpdate() {

        // The launch sequence runs only in stages 5 and 6, and an open option panel pauses it.
        if (GameStatus.instance.gameStage != 5 && GameStatus.instance.gameStage != 6) return;
        if (optionPanel.activeSelf) return;

        if (rocketStage == 3) {
            // The 0.1 tolerance ends the push once the ship is close; for example, with distance 6
            // it stops at 5.9 past the start.
            if ((ship.position.x - startShipPosition) < blastDistanceScaled - 0.1f) {

                // MoveTowards caps each step at speed times deltaTime and never overshoots the
                // target.
                float distance = Mathf.MoveTowards(ship.position.x, startShipPosition + blastDistanceScaled,  
                    blastSpeedScaled * Time.deltaTime);

                ship.position = new Vector2 (distance, ship.position.y);
            }
            else {
                endGame = true;
                // Setting stage 7 makes the next FixedUpdate return at its first check, so this
                // branch runs once.
                GameStatus.instance.gameStage = 7;
                startButton.SetActive(true);
                playServiceScript.submitScore (currentScore);
            }
        }

        else if (rocketStage == 2) {
            // These activeSelf guards make each stage act once, even though FixedUpdate repeats.
            if (!rocket.activeSelf) {
                rocket.SetActive(true);
                booster.SetActive(true);
                anim_booster.SetBool(booster_start, true);
                boosterSparks.SetActive(false);
            }
        }

        else if (rocketStage == 0) {
            if (!rocket.activeSelf) {
                rocket.SetActive(true);
                boosterSparks.SetActive(true);
                // Each stage schedules the next one, so the order is always 0, 1, 2.
                StartCoroutine (WaitToDimRocket());
             }
        }

        else if (rocketStage == 1) {
            if (rocket.activeSelf) {
                rocket.SetActive(false);
                boosterSparks.SetActive(false);
                StartCoroutine (WaitToStartBooster());
            }
        }
        else if (rocketStage == -1 && !rocketWaitStarted) {
            // The wait starts once, so only one coroutine sets stage 0.
            rocketWaitStarted = true;
            StartCoroutine (WaitToStartRocket());
        }
    }

    /// <summary>
    /// Reloads the active scene at stage 1; GameStatus survives the reload. ManageAdsScript's
    /// Update reads restartGame.
    /// </summary>
    public void RestartGame() {
        Debug.Log ("clicked button to RestartGame");

			restartGame = true;

			GameStatus.instance.gameStage = 1; 
			GameStatus.instance.isRestart = true; 
			SceneManager.LoadScene (SceneManager.GetActiveScene().buildIndex);
	}

    public void ShowOptionPanel() {

        Debug.Log ("ShowOptionPane");

        optionButton.SetActive(false);
        optionPanel.SetActive(true);

    }

    public void HideOptionPanel() {
        optionButton.SetActive(true);
        optionPanel.SetActive(false);
    }

    /// <summary>
    /// Lifts the lower bound by the scaled banner height while a banner shows; for example,
    /// startBottomY -4, bannerHeight 0.3 and scale 2 give -3.4. ManageAdsScript calls it when the
    /// banner state changes.
    /// </summary>
    public void SetBottomY(bool showingAds){
        if(showingAds){
            bottomY = startBottomY + bannerHeight * GameData.scaleFactor;
        }else{
            bottomY = startBottomY;
        }

        lowerbound.localPosition = new Vector2 (lowerbound.localPosition.x, bottomY);
        bottomYText.text = "bottomY = " + bottomY;
    }

    /// <summary>
    /// Fills three digit slots for hundreds, tens and units; for example, 347 picks sprites 3, 4
    /// and 7, and 1347 shows the same. The hundreds and tens slots appear only once the score
    /// reaches them. scoreNumber needs ten sprites indexed by digit.
    /// </summary>
    void DisplayScore (int score) {
        currentScore = score;
        if (score >= 100) {
            score1Text.GetComponent<UnityEngine.UI.Image>().sprite = scoreNumber[(score / 100) % 10];
            if (!score1Text.activeSelf) {
                score1Text.SetActive(true);
            }
        }
        if (score >= 10) {
            score2Text.GetComponent<UnityEngine.UI.Image>().sprite = scoreNumber[(score / 10) % 10];
            if (!score2Text.activeSelf) {
                score2Text.SetActive(true);
            }
        }
                score3Text.GetComponent<UnityEngine.UI.Image>().sprite = scoreNumber[score % 10];
    }

    /// <summary>
    /// The three waits run one after another because each is started only from the stage set by the
    /// previous one.
    /// </summary>
    IEnumerator WaitToStartRocket () {
        yield return new WaitForSeconds (boosterWaitTime0);
        rocketStage = 0;
    }

    IEnumerator WaitToDimRocket () {
        yield return new WaitForSeconds (boosterWaitTime1);
        rocketStage = 1;
    }

    IEnumerator WaitToStartBooster () {
        yield return new WaitForSeconds (boosterWaitTime2);
        rocketStage = 2;
    }
}
