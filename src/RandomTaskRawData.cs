/*
 * Adds no fields; TaskData's random-task constructor takes this type.
 */
using UnityEngine;

[System.Serializable]
public class RandomTaskRawData : GlobalTaskRawData
{
}
