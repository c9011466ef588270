using UnityEngine;

public class ScriptableWeapon : ScriptableObject
{
    public ScriptableWeaponType weaponType;

    [Header("Display")]
    public Mesh weaponMesh;
    public Texture weaponTexture;
    public ColorAdjustShader_Profile _textureColorAdjust;
    public Color[] trailColors;

    [Header("Combat")]
    // Both lists are indexed by the swing: one force and one projectile for each SwingState.
    public float[] _weaponForces;
    public GameObject[] _weaponProjectiles;
}
