using UnityEngine;

public class ScriptableWeaponType : ScriptableObject
{
    [Header("Display")]
    // Picks the sheathed and unsheathed render slot on the race model.
    public int _weaponMeshIndex = 0;
    public string _weaponTypeSheatheClipHandle;
    public string _weaponTypeUnsheatheClipHandle;

    [Header("Combat")]
    // Seconds the melee hitbox stays on after an attack event.
    public float _hitboxTime = 0.5f;

    [Header("Sounds")]
    public AudioClip _swingSfx;
    public AudioClip _unsheatheSfx;
}
