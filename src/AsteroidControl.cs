/*
 * Moves an asteroid along a fixed direction during play and hides it once it leaves the visible
 * area. Start scales both speeds and the object's size by GameData.scaleFactor, copies the
 * transform position into the Rigidbody2D, and appends a log line. Update moves the asteroid only
 * in the endless or timed stage, at normal speed before endGame and at the slowdown speed
 * afterwards.
 */
using System.IO;
using UnityEngine;

public class AsteroidControl: MonoBehaviour
{
    public float speed, slowdownSpeed;
    private float speedToScale,slowdownSpeedToScale;
    public Vector2 tempDirection;
    private Vector3 directionVector;
    private float speedWhenGameOver;

    private void Start() {
        speedWhenGameOver = 0.0f;
        speedToScale = speed * GameData.scaleFactor;
        slowdownSpeedToScale = slowdownSpeed * GameData.scaleFactor;
        directionVector = tempDirection;
        GetComponent<Rigidbody2D>().position = transform.position;
        gameObject.transform.localScale = gameObject.transform.localScale * GameData.scaleFactor;
        WriteLine(name + " speed " + speedToScale + " direction " + directionVector);
    }

    // Update is called once per frame
    void Update()
    {
        // if not in the game
        if(GameStatus.instance.gameStage != GameStatus.Stage.PLAYENDLESS && GameStatus.instance.gameStage != GameStatus.Stage.PLAYTIMED) {
            return;
        }
        // Only the left edge and the top and bottom edges are tested, each widened by extraWidth,
        // so an asteroid that starts off the right side can drift into view.
        if (transform.position.x < -(GameControl.instance.screenWidth / 2.0f + GameControl.instance.extraWidth) || 
        Mathf.Abs(transform.position.y) > GameControl.instance.screenHeight / 2.0f + GameControl.instance.extraWidth) {
            transform.gameObject.SetActive(false);
        }
        else if(GameControl.instance.endGame) {
            // Zero means the value has not been captured yet. If elapseSeconds is 0 at game over,
            // it is read again on the next frame.
            if(speedWhenGameOver == 0.0f) {
                speedWhenGameOver = GameControl.instance.elapseSeconds * GameData.scaleFactor;
            }
            // With 100 elapsed seconds and a scale of 1, the slowdown speed is multiplied by 1 +
            // 100 × 0.001 = 1.1.
            transform.position += directionVector * slowdownSpeedToScale * (1 + speedWhenGameOver * 0.001f) * Time.deltaTime;
        }
        else {
            transform.position += directionVector * speedToScale * Time.deltaTime;
        }
    }
    public static void WriteLine(string line)
    {
        // Each call opens, appends to and closes the file, so lines build up across runs.
        using(FileStream fs = new FileStream(Application.persistentDataPath + "/AsteroidControl.txt", FileMode.Append, FileAccess.Write))
        {
            using(StreamWriter sw = new StreamWriter(fs))
            {
                sw.WriteLine(line);
                sw.Flush();
            }
        }
    }
}
