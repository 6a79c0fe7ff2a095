/*
 * Logs a warning on Awake and a message on Start, then logs an error every three seconds until the
 * object is destroyed or deactivated.
 */
using UnityEngine;
using System.Collections;

public class TestDebugLog : MonoBehaviour
{
    void Start()
    {
        Debug.Log("Start");
        StartCoroutine(logError());

    }

    void Awake()
    {
        Debug.LogWarning("Awake");
    }

    IEnumerator logError()
    {
        while (true)
        {
            yield return new WaitForSeconds(3);
            Debug.LogError("Error in update");
        }
    }
}
