using Mirror;
using UnityEngine;

public class StatusEntity : NetworkBehaviour
{
    [Header("Stamina")]
    public int _maxStamina = 100;
    [SyncVar] public int _currentStamina = 100;

    public void Change_Stamina(int _value)
    {
        _currentStamina = Mathf.Clamp(_value, 0, _maxStamina);
    }
}
