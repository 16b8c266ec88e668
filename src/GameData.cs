/*
 * Static accessors over PlayerPrefs for the audio switches, the ad-removal flag, screen names,
 * scale factor and vertical offset. Each getter checks HasKey first and returns its own default
 * when the key is missing: sound on, ads not removed, empty screen names, scale 1 and offset 0.
 * Booleans are stored as the ints 1 or 0 through PlayerPrefsSetBool and read back by comparing
 * with 1. Other scripts read scaleFactor and yOffset to size and place their objects.
 */
using UnityEngine;

public class GameData : MonoBehaviour {

    public static bool playBGaudio
    {
        get{
            if(PlayerPrefs.HasKey("bg_audio")){
                // Any stored value other than 1 reads as false.
                return PlayerPrefsGetBool("bg_audio", 1);
            }
            else 
                return true;
        }
    }

    public static void SetplayBGaudio(bool playBGaudio)
    {
        PlayerPrefsSetBool("bg_audio", playBGaudio);
    }

    public static bool playEffectAudio
    {
        get{
            if(PlayerPrefs.HasKey("effect_audio")){
                return PlayerPrefsGetBool("effect_audio", 1);
            }
            else 
                return true;
        }
    }

    public static void SetPlayEffectAudio(bool playEffectAudio)
    {
        PlayerPrefsSetBool("effect_audio", playEffectAudio);
    }

    public static bool removeAds
    {
        get{
            if(PlayerPrefs.HasKey("remove_ads")){
                return PlayerPrefsGetBool("remove_ads", 1);
            }
            else
            {
                // Ads stay on until removal has been stored.
                return false;
            }
        }
    }

    public static void SetRemoveAds(bool removeAds)
    {
        PlayerPrefsSetBool("remove_ads", removeAds);
    }

    public static string lastScreen {
        get{
            if(PlayerPrefs.HasKey("last_screen")){
                return PlayerPrefs.GetString("last_screen");
            }else{
                return "";
            }
        }
    }

    public static string newScreen {
        get{
            if(PlayerPrefs.HasKey("new_screen")){
                return PlayerPrefs.GetString("new_screen");
            }else{
                return "";
            }
        }
    }
    
    public static void SetNewScreen(string newScreen){
        // The previous new_screen moves into last_screen before the new name is stored, so
        // lastScreen trails by one call; for example, SetNewScreen("A") then SetNewScreen("B")
        // leaves last A and new B.
        PlayerPrefs.SetString("last_screen", GameData.newScreen);
        PlayerPrefs.SetString("new_screen", newScreen);
    }

    public static string currentScreen {
        get{
            if(PlayerPrefs.HasKey("current_screen")){
                return PlayerPrefs.GetString("current_screen");
            }else{
                return "";
            }
        }
    }

    public static void SetCurrentScreen(string currentScreen){
        PlayerPrefs.SetString("current_screen", currentScreen);
    }

    public static float scaleFactor {
        get{
            if(PlayerPrefs.HasKey("scale_factor")){
                return PlayerPrefs.GetFloat("scale_factor");
            }else{
                // The default of 1 leaves distances and speeds unscaled wherever GameControl and
                // JanitorControl multiply by it.
                return 1f;
            }
        }
    }

    public static void SetScaleFactor(float scaleFactor){
        PlayerPrefs.SetFloat("scale_factor", scaleFactor);
    }

    public static float yOffset {
        get{
            if(PlayerPrefs.HasKey("y_Offset")){
                return PlayerPrefs.GetFloat("y_Offset");
            }else{
                return 0f;
            }
        }
    }

    public static void SetyOffset(float yOffset){
        PlayerPrefs.SetFloat("y_Offset", yOffset);
    }

    /// <summary>
    /// True only when the stored int equals trueValue; a missing key reads as 0, so callers
    /// check HasKey first.
    /// </summary>
    public static bool PlayerPrefsGetBool (string key, int trueValue)
	{
		return PlayerPrefs.GetInt (key) == trueValue;
	}
	
	public static void PlayerPrefsSetBool (string key, bool value)
	{
		// True is stored as 1 and false as 0, which matches the trueValue of 1 the getters pass.
		PlayerPrefs.SetInt (key, value ? 1 : 0);
	}
}
