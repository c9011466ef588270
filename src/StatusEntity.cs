using Mirror;
using UnityEngine;

public class StatusEntity : NetworkBehaviour
{
    [Header("Stamina")]
    public int _maxStamina = 100;
    [SyncVar] public int _currentStamina = 100;

    // Mirror's weaver makes this property for the [SyncVar] above, to send each change to the
    // clients. There is no weaver here, so it is written by hand and only sets the field.
    public int Network_currentStamina
    {
        get
        {
            return _currentStamina;
        }
        set
        {
            _currentStamina = value;
        }
    }

    public void Change_Stamina(int _value)
    {
        Network_currentStamina = Mathf.Clamp(_value, 0, _maxStamina);
    }
}
