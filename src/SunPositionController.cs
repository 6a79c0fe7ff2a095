/*
 * Rotates the sun on each frame from the game clock, once TimeController exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SunPositionController : MonoBehaviour
{
    public Transform sun;

    public Coroutine sunRotator;

    public float addingAngle;
    void Start()
    {
        sunRotator = StartCoroutine(SunRotation());
    }
    
    IEnumerator SunRotation()
    {
        while (true)
        {
            if (TimeController.instance == null)
            {
                yield return null;
                continue;
            }
            float currentMinute = TimeController.instance.gameTimeMinutes;

            // A 1440-minute day maps to 360 degrees at 4 minutes per degree, so minute 720 gives
            // 180 plus addingAngle.
            sun.localEulerAngles = new Vector3( ((currentMinute % 1440) / 4f) + addingAngle, 0, 0);
            yield return null;
        }
    }
}
