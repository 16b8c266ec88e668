/*
 * Sends a randomly chosen child walker across a row of windows while gameStage is 6 and
 * GameControl's rocketStage is not 3. After a random delay, MoveSpaceMan picks a child, a level, a
 * direction and the optional stops, lights that level's windows, and places this transform at the
 * start marker. A coroutine then lets Update walk it toward the end marker. At a chosen window the
 * walker halts while the animator's SpacemanState goes through the turn-front and turn-back
 * coroutines. On arrival it is hidden, and the lights may go off after a delay. Stage 7 hides
 * every walker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpaceManControl : MonoBehaviour
{
    public Transform spaceManRightLowerPosition;
    public Transform spaceManLeftLowerPosition;
    public Transform spaceManRightUpperPosition;
    public Transform spaceManLeftUpperPosition;
    /// <summary>
    /// Indices 0 and 1 are the lower pair and also give the right and left pause positions on x; 2
    /// and 3 are the upper pair.
    /// </summary>
    public GameObject[] windows;
    /// <summary>
    /// Index 1 is set when a level is lit, and index 0 when its lights go off.
    /// </summary>
    public Sprite[] windowsSprites;

    /// <summary>
    /// Start appends the children tagged SpaceMan to whatever the list already holds.
    /// </summary>
    public List<GameObject> spaceManObject;

    public float moveSpeed;
    public float pauseAfterLightOn;
    public float pauseAfterTurnFront;
    public float pauseAfterTurnBack;
    public float pauseBeforeLightOff;

    public float minSecondsToShow;
    public float maxSecondsToShow;

    private Animator anim_spaceman;
    /// <summary>
    /// States used here: 0 and 3 let the walker move, while 1 and 2 are the turn front and turn
    /// back at a window.
    /// </summary>
    private static readonly int spacemanState = Animator.StringToHash("SpacemanState");

    private int numSpacemanObject;
    /// <summary>
    /// Index of the current walker; Update and PauseBeforeLightOff also read it to check whether
    /// that walker is still out.
    /// </summary>
    private int spacemanIndex;

    /// <summary>
    /// Set only after the pause that follows the lights going on. The spawn countdown runs only
    /// while this is false.
    /// </summary>
    private bool moveSpaceMan;
    private Transform spaceManFromPosition;
    private Transform spaceManToPosition;

    private bool pauseAtLeftWindow;
    private bool pauseAtRightWindow;

    private bool upperOrLower;
    private bool fromLeftOrRight;
    private bool switchLightOff;

    private float timeLeftToShow;

    private float leftWindowPositionX;
    private float rightWindowPositionX;

    private SpriteRenderer spriteRenderer;

    // Start is called before the first frame update
    void Start()
    {
        moveSpaceMan = false;
        // Random.Range on floats includes both ends.
        timeLeftToShow = UnityEngine.Random.Range(minSecondsToShow, maxSecondsToShow);

        // Iterates only the direct children of this transform.
        foreach (Transform tr in transform)
        {
            if (tr.tag == "SpaceMan")
                spaceManObject.Add(tr.gameObject);
        }

        numSpacemanObject = spaceManObject.Count;

        rightWindowPositionX = windows[0].transform.localPosition.x;
        leftWindowPositionX = windows[1].transform.localPosition.x;
    }

    // Update is called once per frame
    void Update()
    {
        // Stage 7 hides all walkers every frame and skips the rest.
        if (GameStatus.instance.gameStage == 7)
        {
            for (int i = 0; i < spaceManObject.Count; i++ )
            {
                spaceManObject[i].SetActive(false);
            }
            return;
        }
        if (GameStatus.instance.gameStage != 6)
        {
            return;
        }

        if(GameControl.instance.rocketStage == 3)
        {
            return;
        }

        if (!moveSpaceMan)
        {
            timeLeftToShow -= Time.deltaTime;
            // When the countdown runs out and no walker is out, draw a new random delay and send out
            // a walker.
            if (timeLeftToShow <= 0.1f && !spaceManObject[spacemanIndex].activeSelf)
            {
                timeLeftToShow = UnityEngine.Random.Range(minSecondsToShow, maxSecondsToShow);
                MoveSpaceMan();
            }
        }

        if (moveSpaceMan)
        {
            // Compares the local positions as 2D points, ignoring z.
            if(Vector2.Distance(transform.localPosition, spaceManToPosition.localPosition) > 0.01f)
            {
                if(pauseAtLeftWindow)
                {
                    // Within 0.02 on x of the window, the walker stops: state 1 halts movement,
                    // and clearing the flag makes this stop happen once per trip.
                    if(Mathf.Abs(transform.localPosition.x - leftWindowPositionX) < 0.02f)
                    {
                        pauseAtLeftWindow = false;

                        anim_spaceman.SetInteger(spacemanState, 1); // begin turn front
                        StartCoroutine(PauseAfterTurnFront());

                    }
                }

                if (pauseAtRightWindow)
                {
                    if (Mathf.Abs(transform.localPosition.x - rightWindowPositionX) < 0.02f)
                    {
                        pauseAtRightWindow = false;

                        anim_spaceman.SetInteger(spacemanState, 1); // begin turn front
                        StartCoroutine(PauseAfterTurnFront());

                    }
                }

                // In states 1 and 2 this block is skipped, so the walker stands still until
                // PauseAfterTurnBack sets state 3. State 0 from MoveSpaceMan switches to 3 on the
                // first moving frame.
                if (anim_spaceman.GetInteger(spacemanState) == 0 || anim_spaceman.GetInteger(spacemanState) == 3)
                {
                    anim_spaceman.SetInteger(spacemanState, 3); // run

                    // Moves at moveSpeed units per second. MoveTowards does not overshoot, so the
                    // walker ends within the 0.01 arrival distance.
                    transform.localPosition = Vector2.MoveTowards(transform.localPosition,
                        spaceManToPosition.localPosition,
                        moveSpeed * Time.deltaTime);
                }
            } else
            {
                // On arrival, walking stops and the walker is hidden at once, whether or not the
                // lights stay on.
                moveSpaceMan = false;
                spriteRenderer.enabled = false;
                spaceManObject[spacemanIndex].SetActive(false);

                if (switchLightOff)
                {
                    StartCoroutine(PauseBeforeLightOff());
                } else
                {
                    //Do not switch light off
                }

            }
        }
    }

    IEnumerator PauseAfterLightOn()
    {
        yield return new WaitForSeconds(pauseAfterLightOn);
        moveSpaceMan = true;
    }

    IEnumerator PauseAfterTurnFront()
    {
        yield return new WaitForSeconds(pauseAfterTurnFront);

        // The walker turns back to the run direction; movement resumes only after
        // PauseAfterTurnBack.
        anim_spaceman.SetInteger(spacemanState, 2); // turn back

        if (pauseAtLeftWindow)
        {
            pauseAtLeftWindow = false;
        }

        if (pauseAtRightWindow)
        {
            pauseAtRightWindow = false;
        }

        StartCoroutine(PauseAfterTurnBack());
    }

    IEnumerator PauseAfterTurnBack()
    {
        yield return new WaitForSeconds(pauseAfterTurnBack);

        anim_spaceman.SetInteger(spacemanState, 3); // run
    }

    IEnumerator PauseBeforeLightOff()
    {
        yield return new WaitForSeconds(pauseBeforeLightOff);

        // A walker sent out meanwhile keeps its windows lit.
        if (!spaceManObject[spacemanIndex].activeSelf) SwitchOffLights();
    }

    public void MoveSpaceMan()
    {
        // Integer Random.Range excludes the upper bound, so any collected child can be picked; the
        // list needs at least one entry.
        spacemanIndex = UnityEngine.Random.Range(0, numSpacemanObject);
        anim_spaceman = spaceManObject[spacemanIndex].GetComponent<Animator>();
        spriteRenderer = spaceManObject[spacemanIndex].GetComponent<SpriteRenderer>();

        spriteRenderer.enabled = true;
        spaceManObject[spacemanIndex].SetActive(true);

        // The left stop has a 50% chance. The right stop comes up only when the left did not, so
        // right is 25% and no stop is 25%.
        pauseAtLeftWindow = (UnityEngine.Random.value > 0.5f);
        pauseAtRightWindow = false;
        if (!pauseAtLeftWindow)
        {
            pauseAtRightWindow = (UnityEngine.Random.value > 0.5f);
        }
        fromLeftOrRight = (UnityEngine.Random.value > 0.5f);
        upperOrLower = (UnityEngine.Random.value > 0.5f);
        switchLightOff = (UnityEngine.Random.value > 0.5f);

        anim_spaceman.SetInteger(spacemanState, 0); // begin turn back

        if (fromLeftOrRight)
        {
            // Facing comes from a 180-degree rotation about y for walks that start on the right.
            transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        }
        else
        {
            transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        }

        if (upperOrLower)
        {
            // Upper walks light windows 2 and 3; lower walks light windows 0 and 1.
            windows[2].GetComponent<SpriteRenderer>().sprite = windowsSprites[1];
            windows[3].GetComponent<SpriteRenderer>().sprite = windowsSprites[1];

            if (fromLeftOrRight)
            {
                spaceManFromPosition = spaceManLeftUpperPosition;
                spaceManToPosition = spaceManRightUpperPosition;
            }
            else
            {
                spaceManFromPosition = spaceManRightUpperPosition;
                spaceManToPosition = spaceManLeftUpperPosition;
            }
        }
        else
        {
            windows[0].GetComponent<SpriteRenderer>().sprite = windowsSprites[1];
            windows[1].GetComponent<SpriteRenderer>().sprite = windowsSprites[1];

            if (fromLeftOrRight)
            {
                spaceManFromPosition = spaceManLeftLowerPosition;
                spaceManToPosition = spaceManRightLowerPosition;
            }
            else
            {
                spaceManFromPosition = spaceManRightLowerPosition;
                spaceManToPosition = spaceManLeftLowerPosition;
            }

        }

        // The walker moves by moving this transform, so the start marker's local position becomes
        // this transform's local position.
        transform.localPosition = spaceManFromPosition.localPosition;

        // Movement begins after pauseAfterLightOn seconds.
        StartCoroutine(PauseAfterLightOn());
    }

    /// <summary>
    /// Darkens the level chosen by the latest walk's upperOrLower and hides the current walker.
    /// </summary>
    private void SwitchOffLights()
    {
        if (upperOrLower)
        {
            windows[2].GetComponent<SpriteRenderer>().sprite = windowsSprites[0];
            windows[3].GetComponent<SpriteRenderer>().sprite = windowsSprites[0];
        }
        else
        {
            windows[0].GetComponent<SpriteRenderer>().sprite = windowsSprites[0];
            windows[1].GetComponent<SpriteRenderer>().sprite = windowsSprites[0];
        }

        spriteRenderer.enabled = false;
        spaceManObject[spacemanIndex].SetActive(false);
    }

}
