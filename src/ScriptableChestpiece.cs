using UnityEngine;

public class ScriptableChestpiece : ScriptableArmor
{
    public enum ShoulderPadDisplayType
    {
        None,
        Both,
        Left,
        Right
    }

    [Header("Body")]
    public bool _lockBoobs = false;
    public bool _disableJiggleBoobBones = false;
    public bool _textureArms = false;
    public bool _useRobeSkirt = false;
    public Mesh _neckCollarMesh;

    [Header("Shoulder Pads")]
    public ShoulderPadDisplayType _shoulderPadDisplayType = ShoulderPadDisplayType.None;
    public Mesh _shoulderpadMesh;
    public Texture _shoulderpadTexture;
}
