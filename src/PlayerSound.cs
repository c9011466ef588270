using UnityEngine;

public class PlayerSound : MonoBehaviour
{
    [Header("Audio Sources")]
    public AudioSource _aSrcGeneral = null;
    public AudioSource _aSrcFootstep = null;

    [Header("Clips")]
    public AudioClip[] _generalSounds = null;
    public AudioClip _airAttackInitSound = null;
    public AudioClip _waterWalkStep = null;
    // Indexed by GroundType.GroundMaterial, so it follows the order of that enum.
    public AudioClip[] _footstepSounds = null;
}
