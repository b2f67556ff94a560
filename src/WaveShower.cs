/*
 * Plays a wave animation once a random delay, timed by the system clock from Start, has passed.
 */
using System;
using UnityEngine;

public class WaveShower : MonoBehaviour {

    private float deltaTime;
    private DateTime startDateTime;

    void Start () {

        // The int overload excludes the upper bound, so the delay is a whole 0 to 6 seconds.
        deltaTime = UnityEngine.Random.Range(0, 7);
        startDateTime = DateTime.Now;
    }

    // Update is called once per frame
    void Update () {

        if (startDateTime.AddSeconds(deltaTime) < DateTime.Now) {

            GetComponent<Animator> ().Play ("WaveMoveAnim");
        }
    }
}
