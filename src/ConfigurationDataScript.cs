using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Difficulty table read by SpawnAsteroidScript and ShieldControl: per profile and config index, the
/// asteroid spawn wait, speed and size ratios, and the shield wait and speed. Holds the built-in
/// profiles, or with readFromFile the one profile of the config file that ships in StreamingAssets.
/// </summary>
public class ConfigurationDataScript : MonoBehaviour
{
    public static ConfigurationDataScript instance;

    const string configFileName = "AsteroidConfig.txt";

    public bool readFromFile;

    public int asteroidProfileCount;
    public int numOfValues;

    public float[,] variationMinValueArray;
    public float[,] variationMaxValueArray;
    public float[,] speedMinValueArray;
    public float[,] speedMaxValueArray;
    public float[,] smallAsteroidRatioArray;
    public float[,] mediumAsteroidRatioArray;
    public float[,] shieldFreqMinValueArray;
    public float[,] shieldFreqMaxValueArray;
    public float[,] shieldSpeedMinValueArray;
    public float[,] shieldSpeedMaxValueArray;

    /// <summary>
    /// Loads the table in Awake, so the spawners find it in their Start.
    /// </summary>
    void Awake()
    {
        if (instance == null) {
            instance = this;
        } else if (instance != this) {
            Destroy(gameObject);
            return;
        }

        if (readFromFile) {
            ReadConfigFile(ConfigFilePath());
        } else {
            SetBuiltInProfiles();
        }
    }

    public string ConfigFilePath() {
        return Path.Combine(Application.streamingAssetsPath, configFileName);
    }

    /// <summary>
    /// One profile: each line is a value name followed by one number per config index; lines
    /// starting with # are comments.
    /// </summary>
    void ReadConfigFile(string path) {
        asteroidProfileCount = 1;
        foreach (string line in File.ReadAllLines(path)) {
            string[] words = line.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 2 || words[0].StartsWith("#")) continue;

            numOfValues = words.Length - 1;
            float[,] values = new float[1, numOfValues];
            for (int i = 0; i < numOfValues; i++) {
                values[0, i] = float.Parse(words[i + 1], CultureInfo.InvariantCulture);
            }

            switch (words[0]) {
                case "variationMin": variationMinValueArray = values; break;
                case "variationMax": variationMaxValueArray = values; break;
                case "speedMin": speedMinValueArray = values; break;
                case "speedMax": speedMaxValueArray = values; break;
                case "smallRatio": smallAsteroidRatioArray = values; break;
                case "mediumRatio": mediumAsteroidRatioArray = values; break;
                case "shieldFreqMin": shieldFreqMinValueArray = values; break;
                case "shieldFreqMax": shieldFreqMaxValueArray = values; break;
                case "shieldSpeedMin": shieldSpeedMinValueArray = values; break;
                case "shieldSpeedMax": shieldSpeedMaxValueArray = values; break;
                default: Debug.Log("ConfigurationDataScript: unknown value " + words[0] + " in " + path); break;
            }
        }
    }

    /// <summary>
    /// Three profiles, easy to hard, of three config indexes each: waits shorten, speeds rise and
    /// larger asteroids grow more common as the run goes on.
    /// </summary>
    void SetBuiltInProfiles() {
        asteroidProfileCount = 3;
        numOfValues = 3;
        variationMinValueArray = new float[,] { { 1.5f, 1.2f, 1.0f }, { 1.2f, 1.0f, 0.8f }, { 1.0f, 0.8f, 0.6f } };
        variationMaxValueArray = new float[,] { { 2.0f, 1.6f, 1.4f }, { 1.6f, 1.4f, 1.2f }, { 1.4f, 1.2f, 1.0f } };
        speedMinValueArray = new float[,] { { 4f, 5f, 6f }, { 5f, 6f, 7f }, { 6f, 7f, 8f } };
        speedMaxValueArray = new float[,] { { 5f, 6f, 7f }, { 6f, 7f, 8f }, { 7f, 8f, 9f } };
        smallAsteroidRatioArray = new float[,] { { 0.6f, 0.5f, 0.4f }, { 0.5f, 0.4f, 0.3f }, { 0.4f, 0.3f, 0.3f } };
        mediumAsteroidRatioArray = new float[,] { { 0.3f, 0.3f, 0.3f }, { 0.3f, 0.35f, 0.4f }, { 0.35f, 0.4f, 0.4f } };
        shieldFreqMinValueArray = new float[,] { { 3f, 4f, 5f }, { 4f, 5f, 6f }, { 5f, 6f, 7f } };
        shieldFreqMaxValueArray = new float[,] { { 5f, 6f, 7f }, { 6f, 7f, 8f }, { 7f, 8f, 9f } };
        shieldSpeedMinValueArray = new float[,] { { 3f, 3.5f, 4f }, { 3.5f, 4f, 4.5f }, { 4f, 4.5f, 5f } };
        shieldSpeedMaxValueArray = new float[,] { { 4f, 4.5f, 5f }, { 4.5f, 5f, 5.5f }, { 5f, 5.5f, 6f } };
    }
}
