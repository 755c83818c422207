/*
 * Plays the named sound over and over, waiting a random time between minTime and maxTime before
 * each play.
 */
using System;

using UnityEngine;

public class RandomDelaySound : MonoBehaviour
{
    public string soundName = string.Empty;
    public float minTime = 3, maxTime = 6;
    private float timeToNext;

    private float GetRandomDelay()
    {
        return UnityEngine.Random.Range(minTime, maxTime);
    }

    void Start()
    {
        timeToNext = GetRandomDelay();
    }

    void Update()
    {
        timeToNext -= Time.deltaTime;
        if(timeToNext <= 0)
        {
            // A new delay is drawn on every play, so with the defaults of 3 and 6 the plays come 3
            // to 6 seconds apart.
            timeToNext = GetRandomDelay();

            if(AudioMgr.GetInstance())
                AudioMgr.GetInstance().PlaySound(soundName);
        }
    }
}
