using Mirror;
using UnityEngine;

public class PlayerVisual : NetworkBehaviour
{
    [Header("Race Model")]
    [HideInInspector] public PlayerRaceModel _playerRaceModel = null;
    public Rotater _raceModelRotater = null;
    // Set while a spin or tilt plays, so Update does not ease the rotation back.
    [HideInInspector] public bool _preventRotationLerp = false;

    [Header("Effects")]
    public ParticleSystem _dashEffect = null;
    public ParticleSystem _knockbackCloudEffect = null;
    // Indexed by GroundType.GroundMaterial, like PlayerSound._footstepSounds.
    public ParticleSystem[] _footstepEffects = null;

    private void Awake()
    {
        _playerRaceModel = GetComponentInChildren<PlayerRaceModel>(true);

        // The model's animation events need the player's own components, and nothing else hands
        // them over.
        PlayerModelAnimManager _animManager = GetComponentInChildren<PlayerModelAnimManager>(true);
        _animManager._player = GetComponent<Player>();
        _animManager._pCombat = GetComponent<PlayerCombat>();
        _animManager._pVisual = this;
        _animManager._pSound = GetComponent<PlayerSound>();
    }

    private void Update()
    {
        if (_preventRotationLerp)
            return;

        // Eases the model back to facing straight, about a tenth of the way each frame at 60 fps.
        Transform _rotaterTransform = _raceModelRotater.transform;
        _rotaterTransform.localRotation = Quaternion.Lerp(_rotaterTransform.localRotation, Quaternion.identity, 6.0f * Time.deltaTime);
    }

    public void Local_CrossFadeAnim(string _state, float _fade, int _layer)
    {
        _playerRaceModel.GetComponentInChildren<Animator>().CrossFade(_state, _fade, _layer);
    }

    public void Play_FootstepEffect(int _index)
    {
        _footstepEffects[_index].Play();
    }

    [ClientRpc]
    public void Rpc_ResetSpinPlayerModel()
    {
        _raceModelRotater.Alter_RotationValues(Vector3.zero);
    }
}
