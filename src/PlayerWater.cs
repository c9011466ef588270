/*
 * Each frame marks whether the player overlaps anything on the Water layer.
 */
using UnityEngine;

public class PlayerWater : MonoBehaviour
{
    [HideInInspector] public bool _isInWater = false;

    private void Update()
    {
        _isInWater = Physics.CheckSphere(transform.position, 0.25f, LayerMask.GetMask("Water"));
    }
}
