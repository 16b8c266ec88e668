/*
 * Controls the player character across a run, branching in FixedUpdate on GameStatus.gameStage. In
 * stage 1 it bobs or holds still, depending on RopeScript's ropeStage. In stage 5, once
 * GameControl's rocket reaches stage 2, it flies to a scaled blast position and then starts play.
 * In stage 6, holding the mouse button moves it down and releasing moves it up, between two
 * boundary objects; stage 7 stops it. Touching an asteroid kills it unless it holds a shield; a
 * shielded hit starts a countdown and a flashing bubble, both ending in TurnoffShield.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class JanitorControl : MonoBehaviour {

    /// <summary>
    /// The single live instance; Awake destroys any later duplicate.
    /// </summary>
    public static JanitorControl instance;
    private static readonly int flap = Animator.StringToHash("Flap");
    private static readonly int death = Animator.StringToHash("Death");
    public ManageAdsScript manageAdsScript;

    public GameObject  optionPanel;
    public Transform hook;
    /// <summary>
    /// Multiplied by the scale factor in Start and by fixedDeltaTime in each step.
    /// </summary>
    public float velocity = 2f;
    public float blastSpeed = 1f;
    /// <summary>
    /// The unscaled target of the launch flight; Start scales it and adds yOffset.
    /// </summary>
    public Vector2 blastedPosition;

    public float pauseTime = 1f;
    public float waitToEndGame = 3f;

    public GameObject  shieldObject;
    public GameObject  shieldPickup;
    public GameObject  shieldBubble;
    ShieldControl shieldControlScript;
    public float shieldEffectiveTime = 5f;

    public GameObject  startButton;
    public GameObject  upperBoundary;
    public GameObject  lowerBoundary;
    public float bounceY;
    public float moveShieldSpeed;
 
    Animator anim;

    float velocityToScale;
 
    public bool withShield = false;
    bool hitAsteroid = false;

    bool janitorFlashing = false;
    SpriteRenderer bubbleRenderer;
    public float bubbleFlashSpeed = 0.5f;
    /// <summary>
    /// Counts down only after a hit while shielded.
    /// </summary>
    private float shieldEffectiveTimeLeft = 0;

    bool isDead = false;
    /// <summary>
    /// Ensures PauseTime starts only once per run.
    /// </summary>
    bool pauseTimeStarted = false;

    /// <summary>
    /// Recomputed in every play step; yMax keeps its Start value.
    /// </summary>
    public float yMin;
    float yMax;

    Vector2 blastedScaledPosition;
    float blastScaledSpeed;
    public Vector2 initialHookPosition;
    private Vector3 guidePosition;

    private float bounceYToScale;
    private float bounceMagnitude;
    
    Rigidbody2D rb2d;
    private Vector2 janitorCurrentPosition;
    private Vector2 directionToBlast;

	void Awake () {
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
			return;
		}
	}

    void Start () {

        anim = GetComponent<Animator>();
        rb2d = GetComponent<Rigidbody2D>();
        shieldObject = GameObject.FindGameObjectWithTag("Shield");
        shieldControlScript = shieldObject.GetComponent<ShieldControl>();
        bubbleRenderer = shieldBubble.GetComponent<SpriteRenderer>();

        withShield = false;
        hitAsteroid = false;
        janitorFlashing = false;
        shieldEffectiveTimeLeft = 0;
        velocityToScale = velocity * GameData.scaleFactor;

        // Boundaries count as boxes centred on their position with height equal to their y scale,
        // so the lowest allowed centre is the boundary's top plus half this object's height; for
        // example, a boundary at -5 with scale 1 and a player scale of 0.5 gives -4.25.
        yMin = lowerBoundary.transform.position.y + 
            (lowerBoundary.transform.localScale.y / 2f) + (transform.localScale.y / 2f);
        yMax = upperBoundary.transform.position.y - 
            (upperBoundary.transform.localScale.y / 2f) - (transform.localScale.y / 2f);

        blastedScaledPosition = new Vector2(blastedPosition.x * GameData.scaleFactor, 
            blastedPosition.y* GameData.scaleFactor + GameData.yOffset);
        // The direction is fixed at Start and not normalised, so the flight speed is proportional
        // to the starting distance from the target.
        directionToBlast = blastedScaledPosition - (Vector2)transform.position;
        blastScaledSpeed = blastSpeed*GameData.scaleFactor;

        bounceYToScale = bounceY*GameData.scaleFactor;
        // The anchor the stage 1 bob swings around.
        guidePosition = transform.position;

        // Starts the rope sequence that the stage 1 branch below reads.
        RopeScript.instance.ropeStage = 1;
    }


    void FixedUpdate () {

        // The body stops too, or it would drift on at its last velocity, past the bounds.
        if (optionPanel.activeSelf) {
            rb2d.velocity = Vector2.zero;
            return;
        }

       	if (GameStatus.instance.gameStage == 1) {

            if(RopeScript.instance.ropeStage == 1){
                // The sine of fixed time swings the player up to bounceYToScale either side of the
                // anchor, about once every 6.3 seconds.
                float bounce = Mathf.Sin(Time.fixedTime)*bounceYToScale;
                transform.position = guidePosition + new Vector3(0f, bounce, 0f);            
            }

            if(RopeScript.instance.ropeStage == 2){
                    transform.position = guidePosition;
            }

        }

        // At stage 7 everything after this line is skipped and the body is held still.
        if (GameStatus.instance.gameStage == 7) {
            rb2d.velocity = Vector2.zero;
           return;
        }

        if (GameStatus.instance.gameStage == 5 && GameControl.instance.rocketStage == 2) {
            anim.SetBool (flap, true);
            janitorCurrentPosition = transform.position;

            // The flight continues only while more than 0.1 away and still at or right of the
            // target x; arriving, or crossing to its left, ends it.
            if (Vector2.Distance(janitorCurrentPosition, blastedScaledPosition) > 0.1f && janitorCurrentPosition.x >= blastedScaledPosition.x) {
                rb2d.velocity = directionToBlast * blastScaledSpeed * Time.fixedDeltaTime;
             }
             else  {
                rb2d.velocity = Vector2.zero;
                // PauseTime starts once, so play, the score clock and the ad timer start once.
                if (!pauseTimeStarted) {
                    pauseTimeStarted = true;
                    StartCoroutine (PauseTime());
                }
             }
        }

        if (GameStatus.instance.gameStage != 6) return;

        if (!isDead) {

            // Recomputed each step, so the lower limit follows the lower boundary if it moves.
            yMin = lowerBoundary.transform.position.y + 
                (lowerBoundary.transform.localScale.y / 2f) + (transform.localScale.y / 2f);

            anim.SetBool (flap, true);
            // Velocity resets every step, so the body stops once it is past a bound instead of
            // carrying on.
            rb2d.velocity = Vector2.zero;

            if (Input.GetMouseButton(0) ) {
                // The speed includes fixedDeltaTime; for example, velocity 2 with scale 1 and a
                // 0.02 step gives 0.04 units per second.
                if (rb2d.transform.position.y > yMin) rb2d.velocity = new Vector2 (0f, -velocityToScale * Time.fixedDeltaTime);
            }

            else {
                if (rb2d.transform.position.y < yMax) rb2d.velocity = new Vector2 (0f, velocityToScale * Time.fixedDeltaTime);
            }

            if (withShield) {
                // While shielded, the shield object drifts toward the player at moveShieldSpeed.
                shieldObject.transform.position = Vector3.MoveTowards (shieldObject.transform.position, transform.position, 
                   moveShieldSpeed * Time.fixedDeltaTime);

                if (hitAsteroid) {


                    // The countdown runs only after a shielded hit; once it is below 0.1 the
                    // shield is switched off.
                    shieldEffectiveTimeLeft = shieldEffectiveTimeLeft - Time.fixedDeltaTime;
                    Debug.Log ("shieldEffectiveTimeLeft = " + shieldEffectiveTimeLeft);
                    if (shieldEffectiveTimeLeft < 0.1f) {
                        shieldEffectiveTimeLeft = 0f;
                        Debug.Log ("Stop FlashBubble");
                        bubbleRenderer.color = new Color (bubbleRenderer.color.r, bubbleRenderer.color.g, bubbleRenderer.color.b, 1f);
                        janitorFlashing = false;
                        StopCoroutine (FlashBubble());
                        Debug.Log ("TurnoffShield");
                        TurnoffShield();

                    }
                }
            }
        }
        else {
            // After death the body is held still with gravity off, and the end-of-game wait is
            // started.
            rb2d.velocity = Vector2.zero;
            rb2d.gravityScale = 0f;
            StartCoroutine (WaitToEndGame ());
        }
	}

    public Vector2 GetBlastedScaledPosition () {
        return blastedScaledPosition;
    }

    IEnumerator WaitToEndGame () {
        yield return new WaitForSeconds (waitToEndGame);
        GameControl.instance.endGame = true;
        startButton.SetActive(true);
    }

    public bool JanitorState() {
        return isDead;
    }

    /// <summary>
    /// After pauseTime it switches to play, sets the start time GameControl scores from, and
    /// restarts the ad countdown.
    /// </summary>
    IEnumerator PauseTime() {

        rb2d.velocity = Vector2.zero;
        yield return new WaitForSeconds (pauseTime);
        GameStatus.instance.gameStage = 6;
        GameControl.instance.startTime = DateTime.Now;
        manageAdsScript.ResetTimeLeftToShowAd();

    }

    void OnTriggerEnter2D(Collider2D other) {

        if (other.transform.tag == "Asteroid") {

            // An unshielded hit kills the player, and setting rocketStage 3 makes GameControl push
            // the ship and end the run.
            if (!withShield) {
                Debug.Log("hit asteroid, no shield");
                isDead = true;
                GameControl.instance.gameOver = true;
                anim.SetBool (flap, false);
                anim.SetBool (death, true);
                rb2d.velocity = Vector2.zero;
                GameControl.instance.rocketStage = 3;
                Debug.Log ( "janitor collided with asteroid");
            }

            else {
                Debug.Log("hit asteroid, with shield");
                hitAsteroid = true;
            
                // Only the first shielded hit of a flash cycle sets the countdown and starts
                // flashing; later hits while flashing don't refill it.
                if (janitorFlashing == false) {
                    shieldEffectiveTimeLeft = shieldEffectiveTime;
                    Debug.Log ("start FlashBubble");
                    StartCoroutine (FlashBubble());
                    janitorFlashing = true;
                }
            }
        }

        else if (other.transform.tag == "ShieldPickup") {
            if (!withShield) {
                // Pickups count only during play and only when no shield is held.
                if (GameStatus.instance.gameStage == 6) {
                    shieldPickup.SetActive(false);
                    shieldBubble.SetActive(true);
                    bubbleRenderer.color = new Color (bubbleRenderer.color.r, bubbleRenderer.color.g, bubbleRenderer.color.b, 1f);
                    withShield = true;
                    shieldEffectiveTimeLeft = shieldEffectiveTime;
                    // TurnoffShield restores the "Shield" sorting layer.
                    bubbleRenderer.sortingLayerName = "Rope";
                }
            }
        }
    }

    /// <summary>
    /// Toggles the bubble between opaque and clear every bubbleFlashSpeed seconds while more than
    /// 0.1 seconds of shield remain. The alpha is matched through its string form, so it alternates
    /// between exactly 0 and 1.
    /// </summary>
    IEnumerator FlashBubble ()
    {

    	while (shieldEffectiveTimeLeft > 0.1f)  {
            switch (bubbleRenderer.color.a.ToString())
            {
                case "0":
                    bubbleRenderer.color = new Color (bubbleRenderer.color.r, bubbleRenderer.color.g, bubbleRenderer.color.b, 1f);
                    yield return new WaitForSeconds(bubbleFlashSpeed);
                    break;
                
                case "1":
                    bubbleRenderer.color = new Color (bubbleRenderer.color.r, bubbleRenderer.color.g, bubbleRenderer.color.b, 0f);
                    yield return new WaitForSeconds(bubbleFlashSpeed);
                    break;
            }
        }

        janitorFlashing = false;
    }

    /// <summary>
    /// Clears both shield flags, restores the bubble's layer and opacity, hides it, and then calls
    /// ShieldControl.setNewTimeLeftAndSpeed.
    /// </summary>
    void TurnoffShield() {
        withShield = false;
        hitAsteroid = false;
        bubbleRenderer.sortingLayerName = "Shield";
        Debug.Log ("Time: " + System.DateTime.Now.ToLongTimeString() + ", withShield = off: " + withShield);
        shieldBubble.SetActive(false);
        bubbleRenderer.color = new Color (bubbleRenderer.color.r, bubbleRenderer.color.g, bubbleRenderer.color.b, 1f);
        shieldControlScript.setNewTimeLeftAndSpeed();
    }
}
