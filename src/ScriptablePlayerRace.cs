using UnityEngine;

/// <summary>
/// A race's look: texture groups picked by the model's skin, eye and mouth indices, the body
/// mesh's material slots, and its footstep pitch.
/// </summary>
public class ScriptablePlayerRace : ScriptableObject
{
    [Header("Texture Groups")]
    public SkinTextureGroup[] _skinTextureGroups;
    public EyeTextureGroup[] _eyeTextures;
    public MouthTextureGroup[] _mouthTextures;

    [Header("Body Material Indices")]
    public int _headMaterialIndex = 0;
    public int _bodyMaterialIndex = 1;
    public int _upperLegMaterialIndex = 2;
    public int _lowerLegMaterialIndex = 3;

    [Header("Sound")]
    public float _footstepPitch = 1;
}

[System.Serializable]
public class SkinTextureGroup
{
    public Texture _headTexture;
    public Texture _bodyTexture;
    public Texture _legTexture;
    public Texture _earTexture;
    public Texture _tailTexture;
}

// One texture for each EyeCondition.
[System.Serializable]
public class EyeTextureGroup
{
    public Texture _center;
    public Texture _up;
    public Texture _down;
    public Texture _left;
    public Texture _right;
    public Texture _hurt;
    public Texture _happy;
    public Texture _pissed;
}

// One texture for each MouthCondition.
[System.Serializable]
public class MouthTextureGroup
{
    public Texture _closed;
    public Texture _open;
    public Texture _hurt;
    public Texture _happy;
    public Texture _pissed;
}
