/*
 * Turns timed calls on a player model into effects on the player's combat, visual, sound and
 * stamina state. Awake finds the parent PlayerRaceModel, which almost every method reads, and
 * Start registers the weapon and shield renderers with the parent RenderModify and hides the
 * weapon meshes. Enabling the melee hitbox starts a timer coroutine that ends in
 * Init_ResetAllHitboxes, which also clears the flag that Set_ZRotation uses to rotate only once
 * per attack. The _player, _pCombat, _pVisual and _pSound references are never assigned here, so
 * other code must fill them before these methods run.
 */
using System.Collections;
using System.Collections.Generic;
using Mirror;
using UnityEngine;

public class PlayerModelAnimManager : MonoBehaviour
{
    [HideInInspector] public Player     _player;
    [HideInInspector] public PlayerCombat _pCombat;
    [HideInInspector] public PlayerVisual _pVisual;
    [HideInInspector] public PlayerSound  _pSound;

    /// <summary>
    /// Found in Awake and read by nearly every method, so those methods throw if no PlayerRaceModel
    /// sits on this object or a parent.
    /// </summary>
    private PlayerRaceModel _raceModel;

    private void Awake()
    {
        _raceModel = this.GetComponentInParent<PlayerRaceModel>();
    }

    private void Start()
    {
        Apply_WeaponMeshesToRenderModifier();
    }

    /// <summary>
    /// Picks the tail display at _SetTailIndex and skips it when its parent is inactive in the
    /// hierarchy; otherwise it cross-fades the nearest Animator on or above that display into the
    /// "Move" state on layer 0.
    /// </summary>
    public void Set_TailMovementCondition()
    {
        //if not visible, dont.
        if(!_raceModel._tailDisplays[_raceModel._SetTailIndex]
                      .transform.parent.gameObject.activeInHierarchy)
            return;

        _raceModel._tailDisplays[_raceModel._SetTailIndex]
                       .GetComponentInParent<Animator>()
                       .CrossFade("Move", 0.5f, 0);
    }

    /// <summary>
    /// Runs in Start, after Awake has set _raceModel; throws if no RenderModify is found on this
    /// object or a parent.
    /// </summary>
    private void Apply_WeaponMeshesToRenderModifier()
    {
        RenderModify renderModify = GetComponentInParent<RenderModify>();

        foreach(MeshRenderer wRender in _raceModel._sheathedWeaponRenders)
        {
            renderModify._dynamicObjRenders.Add(wRender);
            // Every weapon mesh starts hidden; the Show_ methods later turn on a single mesh.
            wRender.gameObject.SetActive(false);
        }

        foreach(MeshRenderer wRender in _raceModel._unsheathedWeaponRenders)
        {
            renderModify._dynamicObjRenders.Add(wRender);
            wRender.gameObject.SetActive(false);
        }

        renderModify._dynamicObjRenders.Add(_raceModel._sheathedShieldRender);
        // Shield renderers join the same list but stay active.
        renderModify._dynamicObjRenders.Add(_raceModel._unsheathedShieldRender);
    }

    #region Weapon Displays

    /// <summary>
    /// Hides all sheathed meshes and then shows the one at the current weapon type's
    /// _weaponMeshIndex, so at most one is visible; an index past the end throws after the meshes
    /// are already hidden.
    /// </summary>
    public void Show_SheathedWeaponRender()
    {
        foreach(MeshRenderer wRender in _raceModel._sheathedWeaponRenders)
        {
            wRender.gameObject.SetActive(false);
        }

        _raceModel._sheathedWeaponRenders[_raceModel._scriptWeaponType._weaponMeshIndex]
                       .gameObject.SetActive(true);
    }

    public void Hide_SheathedWeaponRenders()
    {
        foreach(MeshRenderer wRender in _raceModel._sheathedWeaponRenders)
        {
            wRender.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Follows the same pattern as Show_SheathedWeaponRender, using the unsheathed list.
    /// </summary>
    public void Show_UnsheathedWeaponRender()
    {
        foreach(MeshRenderer wRender in _raceModel._unsheathedWeaponRenders)
        {
            wRender.gameObject.SetActive(false);
        }

        _raceModel._unsheathedWeaponRenders[_raceModel._scriptWeaponType._weaponMeshIndex]
                       .gameObject.SetActive(true);
    }

    public void Hide_UnsheathedWeaponRenders()
    {
        foreach(MeshRenderer wRender in _raceModel._unsheathedWeaponRenders)
        {
            wRender.gameObject.SetActive(false);
        }
    }

    public void Init_RangedWeaponAttack(int _swingState)
    {
        _pCombat.Init_ShootProjectile(_swingState);
    }
    #endregion

    #region Melee Attack Hitboxes

    /// <summary>
    /// The hitbox stays on until Reset_Hitboxes turns it off after the current weapon type's
    /// _hitboxTime.
    /// </summary>
    public void Init_HitboxCollider()
    {
        _pCombat._meleeHitBox.enabled = true;

        // StopCoroutine with a string name only stops coroutines started by that same name, so the
        // timer is started by name too: a quick second swing stops the first timer and keeps its
        // hitbox for the full time.
        StopCoroutine("Reset_Hitboxes");
        StartCoroutine("Reset_Hitboxes");
    }

    /// <summary>
    /// The hitbox and sound change only when the jump hitbox is off, so repeated calls during one
    /// air attack play the sound once; the eye condition and _isAirAttacked are still set on every
    /// call.
    /// </summary>
    public void Init_JumpHitboxCollider()
    {
        if(_pCombat._meleeJumpHitBox.enabled == false)
        {
            _pCombat._meleeJumpHitBox.enabled = true;

            if(_pSound._aSrcGeneral.enabled)
                _pSound._aSrcGeneral.PlayOneShot(_pSound._airAttackInitSound, 0.45f);
        }    

        //set player eyes to MAD
        _pVisual._playerRaceModel.Set_EyeCondition(EyeCondition.Pissed, 2.75f);

        _pCombat._isAirAttacked = true;
    }

    private IEnumerator Reset_Hitboxes()
    {
        // The wait length is read when the coroutine starts, so changing the weapon type
        // afterwards does not shorten or lengthen this wait.
        yield return new WaitForSeconds(_pCombat._currentScriptableWeaponType._hitboxTime);
        Init_ResetAllHitboxes();
    }

    /// <summary>
    /// Clears both hitboxes and both flags together, so the next air attack can replay its sound
    /// and the next Set_ZRotation can roll a new direction.
    /// </summary>
    public void Init_ResetAllHitboxes()
    {
        _pCombat._meleeHitBox.enabled      = false;
        _pCombat._meleeJumpHitBox.enabled  = false;
        _pCombat._isAirAttacked            = false;
        _isRandomRotated                   = false;
    }
    #endregion

    /// <summary>
    /// Sets _preventRotationLerp, which stays true until Reset_Spin clears it.
    /// </summary>
    public void Init_VerticalSpin(float _value)
    {
        _pVisual._raceModelRotater.Alter_RotationValues(new Vector3(_value, 0, 0));

        _pVisual._preventRotationLerp = true;
    }

    public void Init_HoriztonalSpin(float _value)
    {
        _pVisual._raceModelRotater.Alter_RotationValues(new Vector3(0, _value, 0));

        _pVisual._preventRotationLerp = true;
    }

    public void Init_IFrameTime(float _value)
    {
        _player.Set_IFrame(_value);
    }

    /// <summary>
    /// Random.Range with int arguments excludes the maximum, so randomVal is 1 or 2 with even odds;
    /// for a _value of 30 the model tilts to either 30 or -30 degrees on Z. Once the flag is set,
    /// later calls do nothing until Init_ResetAllHitboxes clears it.
    /// </summary>
    public void Set_ZRotation(float _value)
    {
        if(!_isRandomRotated)
        {
            int randomVal = Random.Range(1, 3);

            if(randomVal == 2)
                _value *= -1.0f;

            _pVisual._raceModelRotater.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0,_value));

            _pVisual._preventRotationLerp = true;
        }

        _isRandomRotated = true;
    }

    /// <summary>
    /// Only the server sends the reset RPC, while the lerp flag is cleared wherever this method
    /// runs.
    /// </summary>
    public void Reset_Spin()
    {
        _pVisual._preventRotationLerp = false;

        if(_pVisual.isServer == true)
            _pVisual.Rpc_ResetSpinPlayerModel();
    }

    public void Set_WeaponForce(int _index)
    {
        // _index selects an entry in the equipped weapon's _weaponForces and copies it to the
        // melee hitbox's DamageCollider; the index must be within that array.
        _pCombat._meleeHitBox.GetComponent<DamageCollider>()._damageForce = _pCombat._equippedWeapon._weaponForces[_index];
    }

    [Header("Magic Weapon Charge Effect")]
    public ParticleSystem[] _scepterChargeEffects = new ParticleSystem[2];

    private bool _isRandomRotated = false;

    /// <summary>
    /// Swing_One stops both effects, Swing_Two starts the first and Swing_Three starts the second,
    /// so the effects build up over the three swings. Any other value changes nothing.
    /// </summary>
    public void Init_ChargeEffect(SwingState _value)
    {
        switch(_value)
        {
            case SwingState.Swing_One:
            {
                _scepterChargeEffects[0].Stop();
                _scepterChargeEffects[1].Stop();
                break;
            }

            case SwingState.Swing_Two:
            {
                _scepterChargeEffects[0].Play();
                break;
            }

            case SwingState.Swing_Three:
            {
                _scepterChargeEffects[1].Play();
                break;
            }
        }
    }

    public void PlayDashEffect()
    {
        if(_player.isServer == true)
        {
            StatusEntity _entity = _player.GetComponent<StatusEntity>();

            // The chained assignment writes the reduced stamina to _currentStamina and to
            // newStamina in one step; Change_Stamina then gets the same value. Only the server
            // does this, so a dash costs stamina once and not once per client.
            int newStamina = _entity._currentStamina = _entity._currentStamina - 
                                                       GameManager._current._statLogics._dashStaminaCost;

            _player.GetComponent<StatusEntity>().Change_Stamina(newStamina);
        }

        //basically dont show the dash effect if player is in water.
        if(_player.GetComponentInChildren<PlayerWater>()._isInWater == true)
            return;

        // The effect is only activated here; turning it off is left to other code.
        _pVisual._dashEffect.gameObject.SetActive(true);
    }

    public void PlayKnockbackCloudEffect()
    {
        _pVisual._knockbackCloudEffect.Play();
    }

    #region Class SFX Functions

    /// <summary>
    /// _index must be a valid position in _generalSounds.
    /// </summary>
    public void PlaySound(int _index)
    {
        //return if player doesnt exist
        if(!_player)
            return;

        //will not update if buffering
        if(_player._bufferingStatus == true)
            return;

        //return if ASrc is inactve
        if(_pSound._aSrcGeneral.enabled == false)
            return;

        _pSound._aSrcGeneral.PlayOneShot(_pSound._generalSounds[_index], 0.65f);
    }

    public void PlayWeaponSwingSound()
    {
        //return if player doesnt exist
        if(!_player)
            return;

        //will not update if buffering
        if(_player._bufferingStatus == true)
            return;

        //return if A Src is inactve
        if(_pSound._aSrcGeneral.enabled == false)
            return;
        
        // A weapon type with no swing clip only logs a warning, so a missing asset never stops the
        // swing.
        ScriptableWeaponType _type = _pCombat._currentScriptableWeaponType;

        if(_type._swingSfx)
            _pSound._aSrcGeneral.PlayOneShot(_type._swingSfx, 0.45f);
        else
            Debug.LogWarning("Cannot find weapon swing sound in weapon type. Check that.");
    }

    public void PlayWeaponTakeOutSound()
    {
        //return if player doesnt exist
        if(!_player)
            return;

        //will not update if buffering
        if(_player._bufferingStatus == true)
            return;

        //return if A Src is inactve
        if(_pSound._aSrcGeneral.enabled == false)
            return;

        ScriptableWeaponType _type = _pCombat._currentScriptableWeaponType;

        if(_type._unsheatheSfx)
            _pSound._aSrcGeneral.PlayOneShot(_type._unsheatheSfx, 0.45f);
        else
            Debug.LogWarning("Cannot find weapon take out sound in weapon type. Check that.");
    }

    /// <summary>
    /// A footstep plays only when the player exists, is not buffering, is not movement-locked and
    /// passes the ground ray check. The clip and the effect are then chosen from the surface below.
    /// </summary>
    public void PlayFootstep()
    {
        //return if player doesnt exist
        if(!_player)
            return;

        //will not update if buffering
        if(_player._bufferingStatus == true)
            return;

        PhysicsScene physicsScene = this.gameObject.scene.GetPhysicsScene();

        PlayerMove _pMove = GetComponentInParent<PlayerMove>();

        //dont play sounds if player is being knockbacked
        if(_pMove._movementLockType != MovementLockType.None)
            return;

        //isnt grounded, get out.
        if(_pMove.RayGroundCheck() == false)
            return;

        Vector3 rayCastPos  = this.transform.position;
        // The cast starts 3.5 units above the model, so it still hits the surface when the feet
        // are slightly below it.
        rayCastPos.y        = this.transform.position.y + 3.5f;

        RaycastHit _hit;
        // The sphere has a radius of 0.3 and an unlimited range and hits only the Ground and Water
        // layers; if it hits nothing, _hit.collider stays null.
        physicsScene.SphereCast(rayCastPos,
                                0.3f,
                                Vector3.down,
                                out _hit,
                                Mathf.Infinity,
                                LayerMask.GetMask("Ground", "Water"),
                                QueryTriggerInteraction.UseGlobal);
        
        // The pitch varies randomly by about 0.095 around the race's base pitch, so repeated steps
        // do not sound identical. It is set before the hit check, so it changes even when no sound
        // plays.
        _pSound._aSrcFootstep.pitch = _raceModel._scriptablePlayerRace._footstepPitch + Random.Range(-0.0946982f, 0.0945692f);

        //doesnt exist, return
        if(!_hit.collider)
            return;

        //water walkstep!
        if(_player.GetComponentInChildren<PlayerWater>()._isInWater == true)
        {
            _pSound._aSrcFootstep.PlayOneShot(_pSound._waterWalkStep, 1.0f); 
            return;
        }

        if(_hit.collider.gameObject.GetComponent<GroundType>())
        {
            GroundType _groundType = _hit.collider.gameObject.GetComponent<GroundType>();

            //return because src is disabled
            if(_pSound._aSrcFootstep.enabled == false)
                return;
            
            // The groundMaterial enum value is used as the index into _footstepSounds and the
            // footstep effects, so the enum order must match both lists.
            _pSound._aSrcFootstep.PlayOneShot(_pSound._footstepSounds[(int)_groundType.groundMaterial], 1);

            _pVisual.Play_FootstepEffect((int)_groundType.groundMaterial);
        }
        else
        {
            // A collider with no GroundType falls back to index 0.
            _pSound._aSrcFootstep.PlayOneShot(_pSound._footstepSounds[0], 1); 

            _pVisual.Play_FootstepEffect(0);
        }
    }

    #endregion

    /// <summary>
    /// The int is cast straight to EyeCondition, so it must match the enum's values; the condition
    /// lasts 1.25 and does nothing while an infinite condition is active.
    /// </summary>
    public void Init_EyeCondition(int _index)
    {
        if(_raceModel._eyeConditionIsInfinite == true) //dont do anything if condition is infinite
            return;

        _raceModel.Set_EyeCondition((EyeCondition)_index, 1.25f);
    }

    /// <summary>
    /// Works the same way as Init_EyeCondition, using MouthCondition.
    /// </summary>
    public void Init_MouthCondition(int _index)
    {
        if(_raceModel._mouthConditionIsInfinite == true) //dont do anything if condition is infinite
            return;

        _raceModel.Set_MouthCondition((MouthCondition)_index, 1.25f);
    }
}
