/*
 * Holds the crystal count and mirrors it into a text field on each change through the Value
 * setter. Init resets the count to zero, and a console command adds crystals for debugging.
 */
using IngameDebugConsole;
using TMPro;
using UnityEngine;

public class CrystallController : SingletoneBase<CrystallController>
{
    public Color colorText;
    public TMP_Text valueText;

    int _value;
    public int Value
    {
        get
        {
            return _value;
        }
        set
        {
            _value = value;
            // Every write, including AddValue and RemoveValue, refreshes the label. No lower bound
            // is applied, so removing more than is held goes negative.
            valueText.text = Value.ToString();
        }
    }

    public override void Init()
    {
        base.Init();
        Value = 0;
        colorText = valueText.color;
    }
    void Awake()
    {
        instance = this;
    }

    public void AddValue(int value)
    {
        Value += value;

    }

    public void RemoveValue(int value)
    {
        Value -= value;
    }

    [ContextMenu("Add10000")]
    public void Add10000()
    {
        AddValue(10000);
    }

    [ConsoleMethod("addcrystall", "Add Crystall")]
    [UnityEngine.Scripting.Preserve]
    public static void ConsoleAddValue(int value)
    {
        try
        {
            CrystallController.instance.AddValue(value);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }
    }
}
