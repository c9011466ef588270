using Mirror;
using UnityEngine;

public class Player : NetworkBehaviour
{
    // The player this client controls; the model scripts read its state for local checks.
    public static Player _mainPlayer;

    [Header("Player State")]
    public PlayerAction _currentPlayerAction = PlayerAction.Null;
    public bool _bufferingStatus = false;

    // Seconds of invulnerability left; Update counts it down.
    [HideInInspector] public float _currentIFrameTime = 0;

    public bool _isInvulnerable => _currentIFrameTime > 0;

    private void Start()
    {
        if (isLocalPlayer)
            _mainPlayer = this;
    }

    private void Update()
    {
        if (_currentIFrameTime > 0)
            _currentIFrameTime = Mathf.Max(_currentIFrameTime - Time.deltaTime, 0);
    }

    public void Set_IFrame(float _time)
    {
        _currentIFrameTime = _time;
    }
}
