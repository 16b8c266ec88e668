/*
 * Spawns pooled asteroids that fly from the right edge to the left edge while gameStage is 6 or 7.
 * Start chooses a profile from ConfigurationDataScript once. An index into that profile's arrays
 * steps forward as asteroids spawn, so spawn delay, size mix and speed follow the configured
 * progression. Update counts the delay down, draws the next delay and size, and advances the
 * index. SpawnAsteroid then takes an object from ObjectPoolerScript, places it and gives it a
 * direction and speed before activating it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpawnAsteroidScript : MonoBehaviour
{
    public GameObject logoPanel;
    public GameObject[] asteroidSmall;
    public GameObject[] asteroidMedium;
    public GameObject[] asteroidLarge;

    public Text asteroidFrequency;

    float screenHeight;
    float screenWidth;

    float extraWidth;
    float extraHeight;

    int sortingOrder;

    private float timeLeftToSpawnAsteroid;

    private float lastSpawnSmallAsteroid;

    private Vector2 fromPosition;
    private Vector2 toPosition;
    private Vector2 pathFromTo;
    private Vector2 directionVector;

    private int indexToConfigData;

    private int asteroidSize;

    private int countOfAsteroidPerIndex;

    public int numOfAsteroidPerIndex;

    private int asteroidProfileSelected;

    // Start is called before the first frame update
    void Start()
    {
        screenHeight = GameControl.instance.screenHeight;
        screenWidth = GameControl.instance.screenWidth;

        sortingOrder = 0;

        indexToConfigData = 0;

        // Starts at -1 so the first group holds one more spawn than numOfAsteroidPerIndex. Example
        // with 3: the count goes -1, 0, 1, 2 over four spawns and resets on the fourth, which
        // moves the index; after that the index moves every third spawn.
        countOfAsteroidPerIndex = -1;

        if (ConfigurationDataScript.instance.readFromFile)
        {
            asteroidProfileSelected = 0;
        }
        else
        {
            // Integer Range excludes the upper bound, so this picks a profile from 0 to
            // asteroidProfileCount minus 1. When reading from file, profile 0 is used.
            asteroidProfileSelected = UnityEngine.Random.Range(0, ConfigurationDataScript.instance.asteroidProfileCount);
        }
        timeLeftToSpawnAsteroid = GetTimeLeftToSpawnAsteroid(indexToConfigData);
    }

    // Update is called once per frame
    void Update()
    {
        if (GameStatus.instance.gameStage != 6 && GameStatus.instance.gameStage != 7)
        {
            return;
        }

        timeLeftToSpawnAsteroid = timeLeftToSpawnAsteroid - Time.deltaTime;
        if (timeLeftToSpawnAsteroid <= 0)
        {
            timeLeftToSpawnAsteroid = GetTimeLeftToSpawnAsteroid(indexToConfigData);
            // Shows the new delay with up to three decimals.
            asteroidFrequency.text = "Asteroid Spawn Freq: " + timeLeftToSpawnAsteroid.ToString("0.###");

            asteroidSize = GetAstroidSizeToSpawn(indexToConfigData);

            if (countOfAsteroidPerIndex < numOfAsteroidPerIndex - 1)
            {
                countOfAsteroidPerIndex++;
            }
            else
            {
                countOfAsteroidPerIndex = 0;

                // The index stops at the last configured value, so later spawns keep that setting.
                if (indexToConfigData < ConfigurationDataScript.instance.numOfValues - 1)
                {
                    indexToConfigData++;
                }
            }

            SpawnAsteroid(asteroidSize);
        }
    }

    float GetTimeLeftToSpawnAsteroid(int index)
    {
        // Reads indexToConfigData directly; every caller passes that same field.
        return UnityEngine.Random.Range(ConfigurationDataScript.instance.variationMinValueArray[asteroidProfileSelected, indexToConfigData],
            ConfigurationDataScript.instance.variationMaxValueArray[asteroidProfileSelected, indexToConfigData]);
    }

    int GetAstroidSizeToSpawn(int index)
    {
        int size;

        float randomValue = UnityEngine.Random.Range(0f, 1f);

        // The ratios are cumulative. With small 0.5 and medium 0.3, a roll up to 0.5 gives small,
        // up to 0.8 gives medium, and anything above gives large.
        if (randomValue <= ConfigurationDataScript.instance.smallAsteroidRatioArray[asteroidProfileSelected, index])
        {
            size = 1;
        }
        else if (randomValue <= ConfigurationDataScript.instance.smallAsteroidRatioArray[asteroidProfileSelected, index] + ConfigurationDataScript.instance.mediumAsteroidRatioArray[asteroidProfileSelected, index])
        {
            size = 2;
        }
        else
        {
            size = 3;
        }

        return size;
    }

    void SpawnAsteroid(int size)
    {

        GameObject asteroid;

        switch (size)
        {
            case 1:
                asteroid = ObjectPoolerScript.current.GetSmallAsteroid();
                break;
            case 2:
                asteroid = ObjectPoolerScript.current.GetMediumAsteroid();
                break;
            case 3:
                asteroid = ObjectPoolerScript.current.GetLargeAsteroid();
                break;
            default:
                asteroid = null;
                break;
        }

        // When the pool returns no object this spawn is skipped, though the delay and index have
        // already advanced.
        if (asteroid == null)
        {
            return;
        }

        extraWidth = GameControl.instance.extraWidth;
        extraHeight = GameControl.instance.extraHeight;

        // Start and end lie half the extra margin beyond the screen edges on x, with y drawn
        // anywhere in the screen height plus the margin.
        fromPosition = new Vector2(screenWidth / 2 + extraWidth / 2,
                                         UnityEngine.Random.Range(-screenHeight / 2 - extraHeight / 2, screenHeight / 2 + extraHeight / 2));
        toPosition = new Vector2(-screenWidth / 2 - extraWidth / 2,
                                        UnityEngine.Random.Range(-screenHeight / 2 - extraHeight / 2, screenHeight / 2 + extraHeight / 2));
        asteroid.transform.localPosition = new Vector3(fromPosition.x, fromPosition.y, asteroid.transform.localPosition.z);

        asteroid.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;
        // Each new asteroid draws above earlier ones; the order wraps to 0 after 1000.
        sortingOrder++;
        if (sortingOrder > 1000)
        {
            sortingOrder = 0;
        }

        pathFromTo = toPosition - fromPosition;
        directionVector = pathFromTo.normalized;

        asteroid.GetComponent<AsteroidControl>().tempDirection = directionVector;
        // Speed uses the index after Update may have advanced it on this spawn.
        asteroid.GetComponent<AsteroidControl>().speed = UnityEngine.Random.Range(ConfigurationDataScript.instance.speedMinValueArray[asteroidProfileSelected, indexToConfigData],
            ConfigurationDataScript.instance.speedMaxValueArray[asteroidProfileSelected, indexToConfigData]);

        asteroid.SetActive(true);


    }
}
