/*
 * Reports frames per second as one over the last frame's duration; for example, 0.02 seconds gives
 * 50.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FPSScript : MonoBehaviour
{
    float fps = 0;

    void Update()
    {
        StartCoroutine(UpdateFps());
    }

    IEnumerator UpdateFps()
    {
        fps =  1f / Time.deltaTime;
        yield return new WaitForSeconds(1);
    }

    public float GetFPS ()
    {
        return fps;
    }

}
