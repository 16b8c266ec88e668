/*
 * Quits the application when Escape is held, with escapePressed and a coroutine blocking repeats
 * for secondsToResetKey seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ManageBackbutton : MonoBehaviour
{
    public float secondsToResetKey;
    bool escapePressed;

    private void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            if (!escapePressed) {
                escapePressed = true;
                StartCoroutine  (WaitForNextKey());


                Application.Quit();
            }
        }
    }

    IEnumerator WaitForNextKey  ()
    {
        
            yield return new WaitForSeconds(secondsToResetKey);
            escapePressed = false;
    }
}
