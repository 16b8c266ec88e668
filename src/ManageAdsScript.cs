/*
 * Runs a bottom banner and interstitial ads through the Heyzap SDK unless ad removal is stored.
 * When the banner loads, it sets GameStatus.showingAds and has GameControl lift the lower bound;
 * once removal is stored, Update hides the banner and drops the bound back. A countdown of
 * timeToShowAd seconds runs until the game ends. It restarts when an interstitial shows or hides
 * and when play begins. On a restart with the countdown spent, an available interstitial is shown.
 * Escape either dismisses an open ad or quits.
 */
using UnityEngine;
using UnityEngine.UI;
using Heyzap;

public class ManageAdsScript : MonoBehaviour {
    public GameControl gc;
    public Text showingAdsText;
    public Text timeToShowAdText;

    public float timeToShowAd;
    public bool showingAds_prev;

    float timeLeftToShowAd;

    HZBannerShowOptions showOptions;

    void Start()
    {
        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);

        if (GameData.removeAds)
        {
            // With ads removed, no banner, countdown or listeners are set up here.
            return;
        }

        showingAds_prev = false;
        ResetTimeLeftToShowAd();

        showingAdsText.text = "ShowingAds = " + GameStatus.instance.showingAds;

        showOptions = new HZBannerShowOptions();
        showOptions.Position = "bottom";
        HZBannerAd.ShowWithOptions(showOptions);


        HZBannerAd.AdDisplayListener bannerListener = delegate(string adState, string adTag) {
            if (adState == "loaded") {
                // Records the previous flag before it is overwritten.
                showingAds_prev = GameStatus.instance.showingAds;
                GameStatus.instance.showingAds = true;
                                
                gc.SetBottomY(GameStatus.instance.showingAds);

                showingAdsText.text = "ShowingAds = " + GameStatus.instance.showingAds;
            }
        };

        HZBannerAd.SetDisplayListener (bannerListener);


        // Show and hide both restart the countdown, so the next interstitial waits a full
        // interval; failures only clear the flag.
        HZInterstitialAd.AdDisplayListener listener = delegate(string adState, string adTag) {
            if (adState.Equals ("show"))  {
                ResetTimeLeftToShowAd();
                GameStatus.instance.showingInterstitialAd = true;
            }
            if (adState.Equals ("hide")) {
                ResetTimeLeftToShowAd();
                GameStatus.instance.showingInterstitialAd = false;
            }

            if (adState.Equals ("failed")) {
                GameStatus.instance.showingInterstitialAd = false;
            }
            if (adState.Equals ("fetch_failed")) {
                GameStatus.instance.showingInterstitialAd = false;
            }
        };

        HZInterstitialAd.SetDisplayListener (listener);
    }

    void Update()
	{
        // With an ad open, Back dismisses it; otherwise it hides the banner and quits. Only the frame
        // the key goes down counts, so a held key doesn't quit after dismissing the ad.
        if (Input.GetKeyDown(KeyCode.Escape)) {
                if (HeyzapAds.OnBackPressed()) {
                    // An ad has been dismissed.
                    return;
                } else {
            		// No ads were being displayed, so business as usual.
            		HZBannerAd.Hide();
                    Application.Quit();
                    return;
                }
        }

        if (GameData.removeAds && GameStatus.instance.showingAds)
        {
            HZBannerAd.Hide();
            showingAds_prev = GameStatus.instance.showingAds;
            GameStatus.instance.showingAds = false;

            gc.SetBottomY(GameStatus.instance.showingAds);
            showingAdsText.text = "ShowingAds = " + GameStatus.instance.showingAds;
        }
        
        if (!GameData.removeAds && GameControl.instance.restartGame) {
                // Cleared here so each restart is checked once.
                GameControl.instance.restartGame = false;
                // For example, with timeToShowAd 60, at least 60 seconds of unfinished play must
                // pass since the last reset.
                if ((timeLeftToShowAd <= 0f) && HZInterstitialAd.IsAvailable()) {
                    HZInterstitialAd.Show();
                    timeToShowAdText.text = "Time To Show Ad = " + timeLeftToShowAd.ToString("F0");
                }
        }

        if (!GameControl.instance.endGame) {
            // The countdown freezes once endGame is set and may go below zero until it is reset.
            timeLeftToShowAd -= Time.deltaTime;
            timeToShowAdText.text = "Time To Show Ad = " + timeLeftToShowAd.ToString("F0");
        }
        
    }

    public float TimeLeftToShowAd() {

        return timeLeftToShowAd;
    }
         
    public void ResetTimeLeftToShowAd() {
         timeLeftToShowAd = timeToShowAd;
    }
}
