/*
 * Flips the background music setting in GameData and keeps the button label in step. Start shows
 * the stored setting when the scene loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleAudioScript : MonoBehaviour
{
    public Text toggleBGAudioText;
    // Start is called before the first frame update
    void Start()
    {
        if (GameData.playBGaudio)
        {
            toggleBGAudioText.text = "Music : On";
        } else
        {
            toggleBGAudioText.text = "Music : Off";
        }
    }

    /// <summary>
    /// Flips the stored setting; the label always matches the value just set.
    /// </summary>
    public void ToggleBGAudio()
    {
        if (GameData.playBGaudio)
        {
            GameData.SetplayBGaudio(false);
            toggleBGAudioText.text = "Music : Off";
        } else
        {
            GameData.SetplayBGaudio(true);
            toggleBGAudioText.text = "Music : On";
        }
    }
}
