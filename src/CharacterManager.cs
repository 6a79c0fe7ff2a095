/*
 * Loads character definitions from folders under StreamingAssets, pairs them with the scene's
 * character controllers and applies XP gains and losses through each controller's bar animation.
 * AddNewCharacter picks rawData by the controller's position in controllers, so rawData needs at
 * least as many entries as there are controllers. Level-ups are chained: each full bar's animation
 * callback raises the level, grants a skill and recurses with the leftover XP.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

public class CharacterManager : SingletoneBase<CharacterManager>
{
    public string pathCharacters;
    public string imageFileName;
    public string dataFileName;
    public string descriptionFileName;

    public Canvas panelCanvas;

    public List<CharacterUIController> controllers;

    public List<CharacterRawData> rawData = new List<CharacterRawData>();
    public List<CharacterData> data = new List<CharacterData>();

    [Header("XP")]
    public List<int> countXPForLevelUp;
    public float timeAnimationAddingXP;

    [Header("Other")]
    public bool isLog;

    public override void Init()
    {
        base.Init();
        foreach (var item in controllers)
        {
            item.AddCharacter();
        }
    }

    public override void LoadData()
    {
        base.LoadData();
        // Each subdirectory is one character, read in the order Directory.GetDirectories returns.
        // The texture loads asynchronously and is assigned later, so it may still be null when
        // LoadData returns.
        var directories = Directory.GetDirectories(Path.Combine(Application.streamingAssetsPath,pathCharacters));
        foreach (var item in directories)
        {
            string json = File.ReadAllText(Path.Combine(item, dataFileName));
            CharacterRawData cData = JsonUtility.FromJson<CharacterRawData>(json);

            RTools.LoadTextureFromFileAsync(Path.Combine(item,imageFileName), loadedTex =>
            {
                cData.texture = loadedTex;
            });
            cData.description = File.ReadAllText(Path.Combine(item, descriptionFileName));
            rawData.Add(cData);
        }
    }

    public void AddNewCharacter(CharacterUIController uIController)
    {
        var newCharacter = new CharacterData();

        newCharacter.rawData = rawData[controllers.IndexOf(uIController)];

        newCharacter.isNowInTask = false;
        newCharacter.InitStartSkills();
        data.Add(newCharacter);

        uIController.Init(newCharacter);

    }

    /// <summary>
    /// Picks a random definition, since Range excludes its upper bound; the result has no skills
    /// and is not added to data.
    /// </summary>
    public CharacterData GetNewRandomCharacter()
    {
        var newCharacter = new CharacterData();

        newCharacter.rawData = rawData[UnityEngine.Random.Range(0, rawData.Count)];

        return newCharacter;

    }

    public void SetCanvasLayer(int layer)
    {
        panelCanvas.sortingOrder = layer;
    }

    public List<CharacterUIController> GetControllers { get{
            return controllers;        
        }}

    /// <summary>
    /// Matches by reference, so only characters bound to a controller gain XP.
    /// </summary>
    public void AddXP(List<CharacterData> data, int xp)
    {
        foreach (var item in controllers)
        {
            foreach (var character in data)
            {
                if (item.data == character)
                {
                    AddXPCharacter(item, xp);
                }
            }
        }
    }

    public void AddXPCharacter(CharacterUIController controller, int xp)
    {
        if (isLog)
        {
            Debug.Log("Start add xp for: " + controller.data.rawData.characterName);
        }
        // Example with table [100, 200] at level 0 and 80 XP: adding 50 needs 20, so the bar
        // fills, the level becomes 1 with 0 XP and a new skill, then the call recurses with 30 and
        // animates to 30/200 = 0.15. At level 5 the level stops rising, but XP still resets and a
        // skill is still granted.
        int needXPForNextLevel = countXPForLevelUp[controller.data.level] - controller.data.currentXP;
        if (xp >= needXPForNextLevel)
        {
            controller.AnimationSetXP(1, () => {
                if (controller.data.level < 5)
                {
                    controller.data.level++;
                }
                controller.data.currentXP = 0;
                controller.Setup();
                controller.AddNewSkillPerLevelUp();
                AddXPCharacter(controller, xp - needXPForNextLevel);
            });
        }
        else
        {
            float progress = (controller.data.currentXP + xp) / (float)countXPForLevelUp[controller.data.level];
            controller.AnimationSetXP(progress, () => {
                controller.data.currentXP += xp;
                controller.Setup();
            });
        }
    }

    public void RemoveXP(List<CharacterData> data, int xp)
    {
        foreach (var item in controllers)
        {
            foreach (var character in data)
            {
                if (item.data == character)
                {
                    RemoveXPCharacter(item, xp);
                }
            }
        }
    }

    public void RemoveXPCharacter(CharacterUIController controller, int xp)
    {
        if (isLog)
        {
            Debug.Log("Start remove xp for: " + controller.data.rawData.characterName);
        }
        // Never lowers the level; a loss at least equal to the current XP empties the bar, e.g. 30
        // XP minus 50 ends at 0.
        if (xp >= controller.data.currentXP)
        {
            controller.AnimationSetXP(0, () => {
                controller.data.currentXP = 0;
                controller.Setup();
            });
        }
        else
        {
            float progress = (controller.data.currentXP - xp) / (float)countXPForLevelUp[controller.data.level];
            controller.AnimationSetXP(progress, () => {
                controller.data.currentXP -= xp;
                controller.Setup();
            });
        }
    }

    public void CharacterCriticalLose(CharacterData characterData)
    {
        // Expects some controller to hold this data, since List.Find yields null otherwise.
        controllers.Find(c => c.data == characterData).TryRemoveSkillPerCriticalLose();
    }

    public CharacterUIController GetCharacterUIControllerByData(CharacterData characterData)
    {
        // Returns null when no controller holds this data.
        return controllers.Find(c => c.data == characterData);
    }

    /// <summary>
    /// Editor menu helper that writes a default-valued definition as Test.json in the characters
    /// folder itself rather than in a subdirectory, so LoadData does not read it.
    /// </summary>
    [ContextMenu("CreateTestCharacterData")]
    public void CreateTestCharacterData()
    {
        CharacterRawData rawData = new CharacterRawData();
        var json = JsonUtility.ToJson(rawData);
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath,pathCharacters,"Test.json"),json);
    }
}
