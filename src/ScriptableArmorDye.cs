using UnityEngine;

public class ScriptableArmorDye : ScriptableObject
{
    public ColorAdjustShader_Profile _dyeParams;
}
