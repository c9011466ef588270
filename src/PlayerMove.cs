using UnityEngine;

public class PlayerMove : MonoBehaviour
{
    public MovementLockType _movementLockType = MovementLockType.None;

    public bool RayGroundCheck()
    {
        // Starts a little above the feet, so a player standing right on the ground still meets it.
        return Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.down, 0.35f, LayerMask.GetMask("Ground"));
    }
}
