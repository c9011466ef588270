using System.Linq;
using Mirror;
using UnityEngine;
using Xunit;

// Animation events are sent by name to the model's Animator object, as the clips send them.
public class PlayerModelAnimManagerTests : SceneTest
{
    /// <summary>
    /// Every test starts a quarter second into the scene with the scepter equipped.
    /// </summary>
    public PlayerModelAnimManagerTests()
    {
        Run(0.25f);
        Equip_Scepter();
    }

    private void Fire(string _event, object _value = null) => _raceModel.gameObject.SendMessage(_event, _value);

    /// <summary>
    /// Degrees between the rotater's local rotation and no rotation, so 0 means untilted.
    /// </summary>
    private float Tilt() => Quaternion.Angle(_visual._raceModelRotater.transform.localRotation, Quaternion.identity);

    [Fact]
    public void Weapon_Renders_JoinTheRenderModifierAndShowOnlyTheCurrentType()
    {
        MeshRenderer[] _weapons = _raceModel._sheathedWeaponRenders.Concat(_raceModel._unsheathedWeaponRenders).ToArray();
        Assert.Subset(_raceModel.GetComponent<RenderModify>()._dynamicObjRenders.ToHashSet(), _weapons.Append(_raceModel._sheathedShieldRender).Append(_raceModel._unsheathedShieldRender).ToHashSet<Renderer>());
        Assert.All(_weapons, r => Assert.False(r.gameObject.activeSelf));

        Fire("Show_SheathedWeaponRender");
        Fire("Show_UnsheathedWeaponRender");
        // _weapons holds the sheathed renders, then the unsheathed ones, two of each; only the
        // second of each, the scepter's slot, may show.
        Assert.Equal(new[] { false, true, false, true }, _weapons.Select(r => r.gameObject.activeSelf));

        Fire("Hide_SheathedWeaponRenders");
        Fire("Hide_UnsheathedWeaponRenders");
        Assert.All(_weapons, r => Assert.False(r.gameObject.activeSelf));
    }

    [Fact]
    public void Melee_Hitbox_TakesTheSwingsForceAndTurnsOffAfterTheHitboxTime()
    {
        Fire("Set_WeaponForce", 2);
        Fire("Init_HitboxCollider");
        Assert.Equal(9, _combat._meleeHitBox.GetComponent<DamageCollider>()._damageForce);
        // The hitbox time lies between 0.25 and 0.5 seconds: still on after one quarter, off after
        // the second.
        Run(0.25f);
        Assert.True(_combat._meleeHitBox.enabled);

        Run(0.25f);
        Assert.False(_combat._meleeHitBox.enabled);
    }

    [Fact]
    public void Melee_Hitbox_OfAQuickSecondSwing_KeepsItsFullTime()
    {
        Fire("Init_HitboxCollider");
        Run(0.25f);
        // This second swing, a quarter second in, restarts the timer, so the hitbox is still on at
        // 0.5 s and off only by 0.75 s.
        Fire("Init_HitboxCollider");

        Run(0.25f);
        Assert.True(_combat._meleeHitBox.enabled);
        Run(0.25f);
        Assert.False(_combat._meleeHitBox.enabled);
    }

    [Fact]
    public void Jump_Hitbox_PlaysItsSoundOnceAndAngersTheEyesUntilReset()
    {
        Fire("Init_JumpHitboxCollider");
        // Fired twice on purpose; the sound must still play only once.
        Fire("Init_JumpHitboxCollider");
        Run(0.25f);

        Assert.True(_combat._meleeJumpHitBox.enabled && _combat._isAirAttacked);
        Assert.Single(_sound._aSrcGeneral.playedClips, _sound._airAttackInitSound);
        Assert.Same(_scene._race._eyeTextures[0]._pissed, Eyes());

        Fire("Init_ResetAllHitboxes");
        Assert.False(_combat._meleeJumpHitBox.enabled || _combat._meleeHitBox.enabled || _combat._isAirAttacked);
    }

    [Fact]
    public void Ranged_Attack_SpawnsTheSwingsProjectileAtThePlayer()
    {
        _scene._player.transform.position = new Vector3(2, 0, 3);

        // Swing index 1 spawns the Swing_Two projectile; "(Clone)" is the suffix an instantiated
        // copy gets.
        Fire("Init_RangedWeaponAttack", 1);

        GameObject _projectile = GameObject.Find("Projectile_Swing_Two(Clone)");
        Assert.Equal(new Vector3(2, 0, 3), _projectile.transform.position);
    }

    [Fact]
    public void Spin_HoldsWhilePlayingThenResetsAndEasesBack()
    {
        Fire("Init_VerticalSpin", 360f);
        Run(0.25f);
        // A spin of 360 degrees per second gives 360 × 0.25 = 90 degrees after a quarter second.
        Assert.InRange(Tilt(), 89, 91);

        Fire("Reset_Spin");
        Assert.Equal(Vector3.zero, _visual._raceModelRotater._rotationValues);
        // Easing back is stepped frame by frame, so the two seconds run in 1/60 s steps.
        Run(2, 1 / 60f);
        Assert.InRange(Tilt(), 0, 1);
    }

    [Fact]
    public void Z_Tilt_IsPickedOncePerAttack()
    {
        Fire("Set_ZRotation", 20f);
        // The second value is ignored until the attack resets.
        Fire("Set_ZRotation", 40f);
        Assert.InRange(Tilt(), 19.9f, 20.1f);

        Fire("Init_ResetAllHitboxes");
        Fire("Set_ZRotation", 40f);
        Assert.InRange(Tilt(), 39.9f, 40.1f);
    }

    [Fact]
    public void IFrame_Time_MakesThePlayerInvulnerableForThatLong()
    {
        Player _player = _scene._player.GetComponent<Player>();

        Fire("Init_IFrameTime", 0.5f);
        // Still invulnerable halfway through the 0.5 s, and no longer at its end.
        Run(0.25f);
        Assert.True(_player._isInvulnerable);

        Run(0.25f);
        Assert.False(_player._isInvulnerable);
    }

    [Fact]
    public void Effects_ChargeDashAndKnockbackCloudPlay()
    {
        ParticleSystem[] _charges = _animManager._scepterChargeEffects;
        Fire("Init_ChargeEffect", SwingState.Swing_Two);
        Fire("Init_ChargeEffect", SwingState.Swing_Three);
        Assert.True(_charges[0].isPlaying && _charges[1].isPlaying);
        // Swing_One stops both scepter charge effects.
        Fire("Init_ChargeEffect", SwingState.Swing_One);
        Assert.False(_charges[0].isPlaying || _charges[1].isPlaying);

        Fire("PlayDashEffect");
        // The dash costs 10 stamina from 100, as in the theory below.
        Assert.Equal(90, _scene._player.GetComponent<StatusEntity>()._currentStamina);
        Assert.True(_visual._dashEffect.gameObject.activeSelf);

        Fire("PlayKnockbackCloudEffect");
        Assert.True(_visual._knockbackCloudEffect.isPlaying);
    }

    /// <summary>
    /// Only two combinations: a client on land keeps full stamina and shows the effect; the server
    /// in water spends 10 and hides it.
    /// </summary>
    [Theory]
    [InlineData(false, false, 100, true)]
    [InlineData(true, true, 90, false)]
    public void Dash_CostsStaminaOnlyOnTheServerAndShowsOnlyOutOfWater(bool _isServer, bool _inWater, int _stamina, bool _shown)
    {
        _scene._player.GetComponent<NetworkIdentity>().isServer = _isServer;
        // x = 15 is water in this scene. The run lets the water check see the new position before
        // the dash.
        _scene._player.transform.position = new Vector3(_inWater ? 15 : 0, 0, 0);
        Run(0.25f);

        Fire("PlayDashEffect");

        Assert.Equal(_stamina, _scene._player.GetComponent<StatusEntity>()._currentStamina);
        Assert.Equal(_shown, _visual._dashEffect.gameObject.activeSelf);
    }

    [Fact]
    public void Sounds_PlayTheGeneralSoundAndTheWeaponTypesClips()
    {
        Fire("PlaySound", 1);
        Fire("PlayWeaponSwingSound");
        Fire("PlayWeaponTakeOutSound");

        ScriptableWeaponType _type = _scene._scepter.weaponType;
        Assert.Equal(new[] { _sound._generalSounds[1], _type._swingSfx, _type._unsheatheSfx }, _sound._aSrcGeneral.playedClips);
    }

    [Theory]
    [InlineData("no player")]
    [InlineData("buffering")]
    [InlineData("source off")]
    public void Sounds_AreSkipped(string _reason)
    {
        // Each reason on its own must silence all three sound events.
        if (_reason == "no player")
            _animManager._player = null;
        if (_reason == "buffering")
            _scene._player.GetComponent<Player>()._bufferingStatus = true;
        if (_reason == "source off")
            _sound._aSrcGeneral.enabled = false;

        Fire("PlaySound", 1);
        Fire("PlayWeaponSwingSound");
        Fire("PlayWeaponTakeOutSound");

        Assert.Empty(_sound._aSrcGeneral.playedClips);
    }

    [Fact]
    public void Weapon_Sounds_WithoutAClip_LogTheWarning()
    {
        _scene._scepter.weaponType._swingSfx = null;
        _scene._scepter.weaponType._unsheatheSfx = null;

        string _log = Console_Of(() =>
        {
            Fire("PlayWeaponSwingSound");
            Fire("PlayWeaponTakeOutSound");
        });

        Assert.Contains("Cannot find weapon swing sound", _log);
        Assert.Contains("Cannot find weapon take out sound", _log);
        Assert.Empty(_sound._aSrcGeneral.playedClips);
    }

    [Fact]
    public void Footstep_OnTypedGround_PlaysItsSoundAndEffectAtTheRacesPitch()
    {
        Fire("PlayFootstep");

        Assert.Single(_sound._aSrcFootstep.playedClips, _sound._footstepSounds[(int)GroundType.GroundMaterial.Stone]);
        Assert.True(_visual._footstepEffects[(int)GroundType.GroundMaterial.Stone].isPlaying);
        // The race pitch is 1.2, and the played pitch may differ from it by at most 0.095.
        Assert.InRange(_sound._aSrcFootstep.pitch, 1.2f - 0.095f, 1.2f + 0.095f);
    }

    [Theory]
    [InlineData(-15, 0, "footstep_Grass", false)]
    [InlineData(15, 0, "water_step", false)]
    [InlineData(0, 5, null, false)]
    [InlineData(0, 0, null, true)]
    public void Footstep_OnUntypedGroundWaterOrNone(float _x, float _y, string _clip, bool _knockedBack)
    {
        _scene._player.transform.position = new Vector3(_x, _y, 0);
        _scene._player.GetComponent<PlayerMove>()._movementLockType = _knockedBack ? MovementLockType.Knockback : MovementLockType.None;
        Run(0.25f);

        Fire("PlayFootstep");

        Assert.Equal(_clip, _sound._aSrcFootstep.playedClips.SingleOrDefault()?.name);
        // Only the grass step plays footstep effect 0.
        Assert.Equal(_clip == "footstep_Grass", _visual._footstepEffects[0].isPlaying);
    }

    [Fact]
    public void Face_Events_SetAnExpressionForAMoment()
    {
        Fire("Init_EyeCondition", (int)EyeCondition.Happy);
        Fire("Init_MouthCondition", (int)MouthCondition.Open);
        // The expression lasts between 1 and 1.5 seconds: still shown after 1 s, gone after 1.5 s.
        Run(1);
        Assert.Same(_scene._race._eyeTextures[0]._happy, Eyes());
        Assert.Same(_scene._race._mouthTextures[0]._open, Mouth());

        Run(0.5f);
        Assert.Same(_scene._race._eyeTextures[0]._center, Eyes());
        Assert.Same(_scene._race._mouthTextures[0]._closed, Mouth());
    }

    [Fact]
    public void Face_Events_AreSkippedWhileAnExpressionIsHeld()
    {
        // A duration of 0 holds the expression until it is reset.
        _raceModel.Set_EyeCondition(EyeCondition.Hurt, 0);
        _raceModel.Set_MouthCondition(MouthCondition.Hurt, 0);

        Fire("Init_EyeCondition", (int)EyeCondition.Happy);
        Fire("Init_MouthCondition", (int)MouthCondition.Open);
        Run(0.25f);

        Assert.Same(_scene._race._eyeTextures[0]._hurt, Eyes());
        Assert.Same(_scene._race._mouthTextures[0]._hurt, Mouth());
    }

    [Fact]
    public void Tail_Movement_PlaysMoveOnTheChosenTailsAnimator()
    {
        _raceModel._SetTailIndex = 1;

        Fire("Set_TailMovementCondition");

        // "Move" must play on layer 0 of the chosen tail's animator only.
        Assert.True(Plays(_raceModel._tailDisplays[1].GetComponentInParent<Animator>(), 0, "Move"));
        Assert.False(Plays(_raceModel._tailDisplays[0].GetComponentInParent<Animator>(), 0, "Move"));
    }
}
