using UnityEngine;

/// <summary>
/// A piece of armour. Dyeable pieces take their colour from dyes; the others keep
/// _colorAdjustParams.
/// </summary>
public class ScriptableArmor : ScriptableObject
{
    public Texture _armorTexture;
    public bool _canDyeArmor = false;
    public ColorAdjustShader_Profile _colorAdjustParams;
}
