using UnityEngine;

/// <summary>
/// Turns its object by set degrees a second about each axis; the race model sits under it so a
/// spin never fights the player's own facing.
/// </summary>
public class Rotater : MonoBehaviour
{
    [Header("Degrees Per Second")]
    public Vector3 _rotationValues = Vector3.zero;

    private void Update()
    {
        transform.localRotation *= Quaternion.Euler(_rotationValues * Time.deltaTime);
    }

    public void Alter_RotationValues(Vector3 _values)
    {
        _rotationValues = _values;
    }
}
