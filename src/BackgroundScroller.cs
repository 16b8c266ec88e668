using UnityEngine;

/// <summary>
/// Scrolls the background by shifting the shared material's texture offset; changes apply to every
/// user of that material.
/// </summary>
public class BackgroundScroller: MonoBehaviour
{
    public float scrollSpeed, slowdownSpeed;
    private Renderer rdr;
    private Vector2 savedOffset;

    private float timeWhenGameOver;

    private void Start() {
        rdr = GetComponent<SpriteRenderer>();
        savedOffset = rdr.sharedMaterial.GetTextureOffset("_MainTex");
        timeWhenGameOver = 0.0f;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // if not in the game
        if(GameStatus.instance.gameStage != GameStatus.Stage.PLAYENDLESS && GameStatus.instance.gameStage != GameStatus.Stage.PLAYTIMED) {
            return;
        }
        float x;
        if(GameControl.instance.endGame) {
            if(timeWhenGameOver == 0.0f) {
                // Records the time the round ended, once, so the slowed scroll restarts from
                // offset zero.
                timeWhenGameOver = Time.time;
            }
            // Mathf.Repeat wraps the offset into 0 to 1 so the texture tiles; multiplying by
            // deltaTime makes speed depend on the fixed step.
            x = Mathf.Repeat((Time.time - timeWhenGameOver) * slowdownSpeed * Time.deltaTime, 1);
        }
        else {
            x = Mathf.Repeat(Time.time * scrollSpeed * Time.deltaTime, 1);
        }
        Vector2 offset = new Vector2(x, savedOffset.y);
        Debug.Log("x = " + x);
        rdr.sharedMaterial.SetTextureOffset("_MainTex", offset);
    }

    // Unity function which is called when the gameobject is disabled or destroyed.
    void OnDisable()
    {
          // restore the offset of background original position after each session
          rdr.sharedMaterial.SetTextureOffset("_MainTex", savedOffset);
    }
}
