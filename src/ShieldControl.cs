/*
 * Sends a shield pickup across the screen in repeating cycles while gameStage is 6 or 7. Each
 * cycle waits a random time, jumps to initialPosition, moves along directionVector, then draws the
 * next wait and speed. Waits and speeds come from min/max ranges in ConfigurationDataScript for
 * one profile row and a column index. That index advances after numOfShieldPerIndex shields and
 * stops at the last column. moveShield switches Update between counting down and moving.
 */
using UnityEngine;

public partial class ShieldControl : MonoBehaviour
{
	public int numOfShieldPerIndex;

	public GameObject shieldPickup;
    public GameObject shieldBubble;
    Vector2 initialPosition;
 
	int indexToConfigData;
	int countOfShieldPerIndex;
	float timeLeftToStartShield;
    int asteroidProfileSelected;
    float shieldSpeed;
    Vector2 directionVector;
	int sortingOrder;
	bool moveShield;
    float screenHeight;

    void Start()
    {
		initialPosition = transform.position;
		indexToConfigData = 0;	// this is the trigger to start reading config file
		// Starting at -1 makes the first setNewTimeLeftAndSpeed call land on 0; with
		// numOfShieldPerIndex 3, the count runs 0, 1, 2, then wraps to 0 as the index advances.
		countOfShieldPerIndex = -1;

		moveShield = false;
        shieldBubble.SetActive(false);
        screenHeight = GameControl.instance.screenHeight;
		if (ConfigurationDataScript.instance.readFromFile)
		{
			// This selects the row of every config array; the int Random.Range below excludes its
			// upper bound.
			asteroidProfileSelected = 0; // only 1 row
		}
		else { 
			asteroidProfileSelected = Random.Range (0, ConfigurationDataScript.instance.asteroidProfileCount);
        }
	}

	// Update is called once per frame
	void Update()
	{
		if (GameStatus.instance.gameStage != 6 && GameStatus.instance.gameStage != 7) 
		{
 			return;	// shield is active only when janitor has arm
		}

        // Loads the first wait on entering stage 6 or 7; shieldSpeed stays 0 until the first
        // setNewTimeLeftAndSpeed call.
        if (timeLeftToStartShield == 0 && indexToConfigData == 0)
        {
			timeLeftToStartShield = GetTimeLeftToStartShield (indexToConfigData);
			Debug.Log ("initial indexToConfigData = " + indexToConfigData + ", timeLeftToStartShield = " + timeLeftToStartShield);
        }

		if (moveShield == false) // when shield has to wait for the random time to move again
        {
			timeLeftToStartShield -= Time.deltaTime;

            if (timeLeftToStartShield <= 0) // on random time, restart the shield object from initialPosition
            {
				Debug.Log ("restartShield after timeLeftToStartShield <=0");
				restartShield ();
            }
        }
		else	// when shield is required to move
        {
			// While the janitor holds a shield, the pickup stays where it is.
			if (!JanitorControl.instance.withShield)
            {
                transform.position = (Vector2)transform.position + directionVector * shieldSpeed * Time.deltaTime;
            }

            // A run ends back at the start x or at the start x mirrored across 0. A pickup that
            // hasn't left initialPosition, such as one at speed 0, meets the first test at once.
            if (Mathf.Abs(transform.position.x - initialPosition.x) < 0.0001f || transform.position.x <= -initialPosition.x)
            {
				setNewTimeLeftAndSpeed (); // read next data from config file or random

            }
        }
	}

	public void setNewTimeLeftAndSpeed() 
	{
		if (countOfShieldPerIndex < numOfShieldPerIndex - 1) {
			countOfShieldPerIndex++;
		}
		else 
		{

			countOfShieldPerIndex = 0;
			// The index stops at the last column, numOfValues - 1, and that column is reused from
			// then on.
			if (indexToConfigData < ConfigurationDataScript.instance.numOfValues - 1) {
				indexToConfigData++;
			}
		}
		timeLeftToStartShield = GetTimeLeftToStartShield(indexToConfigData);

		// In stage 7 the speed is 0, so later pickups no longer move.
		if (GameStatus.instance.gameStage == 6)
            {
                shieldSpeed = GetShieldSpeed(indexToConfigData);
            }
            else
            {
                shieldSpeed = 0;
            }

		moveShield = false;


	}

    void restartShield()
    {
		// Only stage 6 draws a new lane and direction and shows the pickup; ResetShield updates
		// initialPosition by reference and sets directionVector.
		if (GameStatus.instance.gameStage == 6)
        {
			ResetShield (ref initialPosition, out directionVector);  // random shield lane and directionVector
			shieldPickup.SetActive(true);
            shieldBubble.SetActive(false);

        }
		transform.position = initialPosition;
        moveShield = true;

	}
	float GetTimeLeftToStartShield(int index)
	{
		float timeLeftToStartShield;

        timeLeftToStartShield = Random.Range(ConfigurationDataScript.instance.shieldFreqMinValueArray[asteroidProfileSelected, index], ConfigurationDataScript.instance.shieldFreqMaxValueArray[asteroidProfileSelected, index]);

        Debug.Log("GetTimeLeftToStartShield: index = " + index + ", ShieldFrequency = " + timeLeftToStartShield);
		return timeLeftToStartShield;
	}

	float GetShieldSpeed(int index)
	{
		// looking up config
        float shieldSpeed;

        // Scaled like other distances: a range of 2 to 4 with scaleFactor 1.5 gives 3 to 6.
        shieldSpeed = Random.Range(ConfigurationDataScript.instance.shieldSpeedMinValueArray[asteroidProfileSelected, index], ConfigurationDataScript.instance.shieldSpeedMaxValueArray[asteroidProfileSelected, index])* GameData.scaleFactor;

        Debug.Log("GetShieldSpeed: index = " + index + ", ShieldSpeed = " + shieldSpeed);

		return shieldSpeed;

	}

}
