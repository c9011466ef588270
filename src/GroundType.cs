using UnityEngine;

public class GroundType : MonoBehaviour
{
    // PlayerSound._footstepSounds and PlayerVisual._footstepEffects follow this order.
    public enum GroundMaterial
    {
        Grass,
        Stone,
        Wood
    }

    public GroundMaterial groundMaterial = GroundMaterial.Grass;
}
