using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager _current;

    public StatLogics _statLogics = new StatLogics();

    private void Awake()
    {
        _current = this;
    }
}

/// <summary>
/// Game-wide numbers and lists that every player reads.
/// </summary>
[System.Serializable]
public class StatLogics
{
    public int _dashStaminaCost = 10;

    [Header("Armor Dyes")]
    // Armour dye slots index this list; an empty entry leaves a dyeable piece in the default dye.
    public ScriptableArmorDye[] _armorDyes;
    public ScriptableArmorDye _defaultArmorDye;
}
