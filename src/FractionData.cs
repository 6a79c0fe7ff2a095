/// <summary>
/// Serializable faction types; only FractionValute carries fields, a value and a name.
/// </summary>
[System.Serializable]
public class FractionData
{
}

[System.Serializable]
public class FractionValute
{
    public float value;
    public string nameFraction;

}

[System.Serializable]
public class FractionReputation
{
}
