/*
 * Character definition read from JSON; the texture is skipped by serialization and filled in after
 * loading.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CharacterRawData
{
    [System.NonSerialized]
    public Texture2D texture;

    public string characterName;
    public string description;

    public List<string> tags;

    public string nickname;
}
