/*
 * Scales a background sprite to fill the orthographic camera view, then publishes the view size,
 * scale and margins to GameControl and GameData. Awake calls Resize and copies its results, so
 * objects that are present at load and read these values in Start see them. In landscape, Resize
 * fits the sprite to the screen width and shifts it vertically by yOffset. It then places the
 * bound children just beyond the top and bottom edges and sizes two starfield sprites, one beside
 * the other, to the screen's aspect ratio.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class AutoStretchSprite: MonoBehaviour
{
    public Transform starfield1, starfield2, upperbound, lowerbound;
    private float worldScreenHeight;
    private float worldScreenWidth;
    private bool KeepAspectRatio = true;
    private Vector2 imgScale;
    private Vector2 ratio;
    private float yOffset;
    private float extraWidth = 1.5f;
    private float extraHeight = 1.5f;
    
    private void Awake() {
        Resize(KeepAspectRatio);
        transform.localScale = imgScale;
        GameControl.instance.screenScale = imgScale.x;
        GameControl.instance.screenHeight = worldScreenHeight;
        GameControl.instance.screenWidth = worldScreenWidth;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // this method will keep the Image isn't distorting
    private void Resize(bool keepAspect = false)
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();

        // Reset the scale - VERY IMPORTANT
        transform.localScale = new Vector3(1, 1, 1);
        float width = sr.sprite.bounds.size.x;
        float height = sr.sprite.bounds.size.y;

        // Calculate World Screen Area
        worldScreenHeight = Camera.main.orthographicSize * 2.0f;
        // Derives width from aspect: an orthographicSize of 5 gives a height of 10, and at
        // 1920×1080 the width is 10 / 1080 × 1920 ≈ 17.78.
        worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

        imgScale = new Vector2(1.0f, 1.0f);
        if (keepAspect)
        {
            if (worldScreenWidth > worldScreenHeight) {
                // calculate and fix width
                imgScale.x = worldScreenWidth / width;
                imgScale.y = imgScale.x;
                // The sprite's scaled height may differ from the view height. With a view height
                // of 10 and a scaled sprite height of 12, yOffset = (10 − 12) / 2 = −1.
                yOffset = ((worldScreenHeight - (height * imgScale.x)) / 2.0f);
                transform.position = new Vector3(0.0f, yOffset, 0.0f);
                // Child positions are in the parent's scaled space, so world distances are divided
                // by imgScale.x. The bound is pushed half its height past the edge.
                upperbound.localPosition = new Vector3(0.0f, (worldScreenHeight / 2.0f - yOffset) / imgScale.x + upperbound.localScale.y / 2.0f, 0.0f);
                lowerbound.localPosition = new Vector3(0.0f, (-1 * worldScreenHeight / 2.0f - yOffset) / imgScale.x - upperbound.localScale.y / 2.0f, 0.0f);
                starfield1.localPosition = new Vector3(0.0f, (lowerbound.localPosition.y + upperbound.localPosition.y) / 2.0f, 0.0f);
                // The width is kept and the height is set to width × screen height / screen width,
                // so the starfield matches the screen's shape.
                starfield1.GetComponent<SpriteRenderer>().size = new Vector2(starfield1.GetComponent<SpriteRenderer>().size.x, starfield1.GetComponent<SpriteRenderer>().size.x * worldScreenHeight / worldScreenWidth);
                GameControl.instance.starfieldSpriteWidth = starfield1.GetComponent<SpriteRenderer>().size.x;
                // Placing the second starfield one sprite width to the right lines the two up side
                // by side horizontally.
                starfield2.localPosition = new Vector3(GameControl.instance.starfieldSpriteWidth, (lowerbound.localPosition.y + upperbound.localPosition.y) / 2.0f, 0.0f);
                starfield2.GetComponent<SpriteRenderer>().size = new Vector2(starfield2.GetComponent<SpriteRenderer>().size.x, starfield2.GetComponent<SpriteRenderer>().size.x * worldScreenHeight / worldScreenWidth);
            }
            else {

                ratio = new Vector2(width / height, height / width);
                // calculate and fix height
                imgScale.y = worldScreenHeight / height;
                // Portrait fits the height, and the width scales by the same factor.
                imgScale.x = imgScale.y;
            }
        }else
        {
            // when keepAspect = false, no use
            ratio = new Vector2(width / height, height / width);
            imgScale.x = worldScreenWidth / width;
            imgScale.y = worldScreenHeight / height;
        }

        // update Image Scale
        transform.localScale = imgScale;
        // In portrait, yOffset is never assigned, so the value stored here is its earlier value, 0
        // on the first call.
        GameData.SetScaleFactor(imgScale.x);
        GameData.SetyOffset(yOffset);
        // The margins grow with the scale: 1.5 × a scale of 2 gives 3 world units.
        GameControl.instance.extraWidth = extraWidth * imgScale.x;
        GameControl.instance.extraHeight = extraHeight * imgScale.x;
        Debug.Log("imgScale = " + imgScale + ", yOffset = " + yOffset);
    }
}
