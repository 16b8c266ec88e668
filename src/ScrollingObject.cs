using UnityEngine;

/// <summary>
/// Moves the background rigidbody at a stage-dependent speed and leapfrogs two starfield sprites to
/// tile it endlessly.
/// </summary>
public class ScrollingObject : MonoBehaviour
{

    /* ScrollingObject handles both starfield1 and starfield2 background GameObjects */
	public GameObject starfield1;
    public GameObject starfield2;
    Rigidbody2D rb2d;
    float currentRight;
	bool starfield1Visible = true;
	float scrollSpeedScaled;
	float slowdownRateScaled;
	Animator starfield1_anim;
	Animator starfield2_anim;

    public float scrollSpeed = -1.5f;
	public float slowdownRate = 2f;

	private static readonly int gameStage = Animator.StringToHash("GameStage");

    // Use this for initialization

    void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();
		starfield1_anim = starfield1.GetComponent<Animator>();
		starfield2_anim = starfield2.GetComponent<Animator>();
        // Next threshold one sprite width to the left; each crossing moves it another width.
        currentRight = -GameControl.instance.starfieldSpriteWidth;
		scrollSpeedScaled = scrollSpeed * GameData.scaleFactor;
		slowdownRateScaled = slowdownRate * GameData.scaleFactor;
    }

	// Each frame set the animation clip
    void Update()
    {
		// Handle scrolling related to changing background image
		if (gameObject.transform.localPosition.x < currentRight)
		{
			if (starfield1Visible) {
				// The sprite that scrolled off jumps two widths right, ahead of the other sprite,
				// so the two alternate.
				starfield1.transform.localPosition = new Vector3 (starfield1.transform.localPosition.x + GameControl.instance.starfieldSpriteWidth * 2, starfield1.transform.localPosition.y, starfield1.transform.localPosition.z);
			}
			else {
				// Y and z come from starfield1 so both sprites stay on the same row.
				starfield2.transform.localPosition = new Vector3 (starfield2.transform.localPosition.x + GameControl.instance.starfieldSpriteWidth * 2, starfield1.transform.localPosition.y, starfield1.transform.localPosition.z);
			}
			currentRight -= GameControl.instance.starfieldSpriteWidth;
			starfield1Visible = !starfield1Visible;

		}
		starfield1_anim.SetInteger (gameStage, GameStatus.instance.gameStage);
		starfield2_anim.SetInteger (gameStage, GameStatus.instance.gameStage);
		switch (GameStatus.instance.gameStage)
		{
			case 1:
			case 2:
			case 3:
			case 4: 
				// Velocity is only reassigned when it differs, so scroll speed is restored after
				// any outside push.
				if (rb2d.velocity.x != scrollSpeedScaled) {
					// If janitor is not blown forward by the arm's force, keep the background moving horizontally
					rb2d.velocity = new Vector2 (scrollSpeedScaled, 0);
				} 
				break;
			case 5:
				// Stage 5 scrolls twice as fast; with -1.5 and scale 1 that is -3.
				if (rb2d.velocity.x != scrollSpeedScaled * 2) {
					// If janitor is blown forward by the rope's force, keep the background moving horizontally
					rb2d.velocity = new Vector2 (scrollSpeedScaled * 2, 0);
				}
				break;
			case 6: 
				// Stage 6 scrolls three times as fast, -4.5 at scale 1.
				if (rb2d.velocity.x != scrollSpeedScaled * 3) {
					// If janitor is blown forward at a particular speed by the thruster, keep the background moving horizontally
					rb2d.velocity = new Vector2 (scrollSpeedScaled * 3, 0);
				} 
				break;
			case 7: // Slowdown this event -- Failed or Success
				// Eases toward zero each frame and stops adjusting once slower than 0.1.
				if (rb2d.velocity.x <= -0.1) {
					rb2d.velocity = new Vector2 ( Mathf.Lerp(rb2d.velocity.x, 0, slowdownRateScaled * Time.deltaTime), 0);
				}
				else { 
					Debug.Log ("reached slow speed = " + rb2d.velocity.ToString());
				}
									break;
			default:
				if (rb2d.velocity.x != scrollSpeedScaled) {
					// If janitor is not blown forward by the arm's force, keep the background moving horizontally
					rb2d.velocity = new Vector2 (scrollSpeedScaled, 0);
				} 
				break;
		}
    }
}
