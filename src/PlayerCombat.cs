using UnityEngine;

public class PlayerCombat : MonoBehaviour
{
    [Header("Weapon")]
    public ScriptableWeapon _equippedWeapon = null;
    public WeaponSheathCondition _currentSheathCondition = WeaponSheathCondition.Sheathed;

    // The weapon type is the equipped weapon's, so it is read from there and never kept apart.
    public ScriptableWeaponType _currentScriptableWeaponType => _equippedWeapon.weaponType;

    [Header("Hitboxes")]
    public Collider _meleeHitBox = null;
    public Collider _meleeJumpHitBox = null;
    [HideInInspector] public bool _isAirAttacked = false;

    public void Init_ShootProjectile(int _swingState)
    {
        // Each swing has its own projectile, picked by the index as the weapon's forces are.
        Object.Instantiate(_equippedWeapon._weaponProjectiles[_swingState], transform.position, transform.rotation);
    }
}
