/*
 * Holds the player's gold as an integer whose setter always refreshes the on-screen text. Init
 * sets the amount to zero and keeps the text's starting colour, and Awake registers this object as
 * the shared instance. Gold can also be added from the inspector context menu or through the
 * in-game console command "addgold".
 */
using IngameDebugConsole;
using TMPro;
using UnityEngine;
using System;

public class GoldController : SingletoneBase<GoldController>
{
    public Color colorText;
    public TMP_Text goldText;
    private int _value;
    public override void Init()
    {
        base.Init();
        Value = 0;
        colorText = goldText.color;
    }
    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Every write goes through this setter, so the label always matches the stored amount. There
    /// is no lower bound, so RemoveValue can take gold below zero.
    /// </summary>
    public int Value
    {
        get { return _value; }
        set
        {
            _value = value;
            goldText.text = Value.ToString();
        }
    }

    public void AddValue(int value) => Value += value;

    public void RemoveValue(int value) => Value -= value;

    [ContextMenu("Add10000")]
    public void Add10000() => AddValue(10000);

    /// <summary>
    /// Any exception, such as instance not yet being set, is logged instead of being thrown back to
    /// the console.
    /// </summary>
    [ConsoleMethod("addgold", "Add Gold")]
    [UnityEngine.Scripting.Preserve]
    public static void ConsoleAddValue(int value)
    {
        try
        {
            instance.AddValue(value);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }

    }
}
