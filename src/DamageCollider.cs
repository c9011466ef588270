using UnityEngine;

public class DamageCollider : MonoBehaviour
{
    // Knockback given by a hit, set from the weapon for each swing.
    public float _damageForce = 0;
}
