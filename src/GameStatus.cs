/*
 * Holds run-wide state in one object kept across scene loads: the stage number, ad flags and
 * restart flag. It also keeps its background AudioSource in step with the stored music setting.
 * Only the first instance persists; later copies destroy themselves before touching audio.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStatus : MonoBehaviour {

   public static GameStatus instance;

    /// <summary>
    /// The two stages in which the run's objects still move: play (6) and run over (7).
    /// </summary>
    public static class Stage {
        public const int PLAYENDLESS = 6;
        public const int PLAYTIMED = 7;
    }

    public bool showingAds;
    public bool showingInterstitialAd; 
    public bool isRestart;
    /// <summary>
    /// Other scripts set and read this value; 0 here, 1 on restart, 5 for the launch, 6 for play
    /// and 7 for the end.
    /// </summary>
    public int gameStage;

    private AudioSource audioBG;

    void Awake() {
        if (instance == null) {
            DontDestroyOnLoad(gameObject);
            instance = this;
            // These defaults are set only on first creation, so a reloaded scene keeps the current
            // stage and flags.
            gameStage = 0;
            showingAds = false;
            showingInterstitialAd = false;
            isRestart = false;
        }
        else if (instance != this) {
            Destroy (gameObject);
            return;
        }

        audioBG = gameObject.GetComponent<AudioSource>();
	}

    void Start() {

        if(GameData.playBGaudio){
            audioBG.Play();
        }else{
            audioBG.Stop();
        }
    }

    void Update() {

        // Checked every frame, so changing the setting elsewhere starts or stops the music within
        // a frame.
        if(GameData.playBGaudio && !audioBG.isPlaying){
            audioBG.Play();
        }else if(!GameData.playBGaudio && audioBG.isPlaying){
            audioBG.Stop();
        }

    }
}
