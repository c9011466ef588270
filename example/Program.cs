/*
 * Drives the scene built by ExampleScene as a scripted run: each step calls a PlayerRaceModel
 * method directly or sends an animation event by name to the model object through Fire, runs
 * frames through Run where timing matters, and prints a line read back from the objects. Run
 * advances the player loop in fixed 1/60 s steps, so a wait such as 0.6 s becomes a frame count.
 * Order matters: one frame runs start-up before anything is read, the weapon is equipped before
 * its display is applied, and each timed check follows the event that starts its timer. The run
 * ends with 30 s of frames counting blinks and alternate idles.
 */
using System;
using System.Linq;
using Mirror;
using UnityEngine;

/// <summary>
/// The start: builds the scene, runs frames, makes the calls that the rest of the game makes and
/// fires animation events as the clips would, printing what each did, read back from the objects.
/// </summary>
public static class Program
{
    private const float _frameTime = 1.0f / 60.0f;

    private static ExampleScene _scene;

    public static void Main()
    {
        // The scene is kept in a static field so Fire can reach the model without being passed it.
        _scene = new ExampleScene();
        PlayerRaceModel _raceModel = _scene._raceModel;
        GameObject _player = _scene._player;
        PlayerCombat _combat = _player.GetComponent<PlayerCombat>();
        PlayerVisual _visual = _player.GetComponent<PlayerVisual>();
        PlayerSound _sound = _player.GetComponent<PlayerSound>();
        Transform _rotater = _visual._raceModelRotater.transform;
        Material[] _body = _raceModel._baseBodyMesh.materials;
        Material[] _armorBody = _raceModel._armorBodyMesh.materials;
        Material[] _face = _raceModel._faceMesh.materials;
        // Property ID of the shader hue, read from materials to check which colour profile or dye
        // was applied.
        int _hue = Shader.PropertyToID("_Hue");

        // Nothing of the game runs until a frame does, so this first frame runs start-up before
        // the scene is read back.
        Run(_frameTime);
        Print("Start", $"light weapon slot 0 is {_raceModel._sheathedWeaponRenders[0].name}; {_raceModel.GetComponent<RenderModify>()._dynamicObjRenders.Count} weapon renders registered, weapons hidden: {_raceModel._unsheathedWeaponRenders.All(r => !r.gameObject.activeSelf)}");

        _raceModel._SetTextureIndex = 1;
        _raceModel._SetEyeIndex = 1;
        _raceModel._SetMouthIndex = 1;
        _raceModel._SetEarIndex = 1;
        _raceModel._SetHairIndex = 1;
        // Misc -1 and tail 2 are outside the two displays each container holds; the printout shows
        // what the model does with them.
        _raceModel._SetMiscIndex = -1;
        _raceModel._SetTailIndex = 2;
        _raceModel._setSkinColorProfile = new ColorAdjustShader_Profile { _hue = 0.25f, _saturation = 1, _brightness = 1, _contrast = 1 };
        _raceModel._bellyWeight = 60;
        _raceModel._bottomWeight = 30;
        _raceModel._displayBoobs = true;
        _raceModel.Apply_CharacterDisplay();
        Print("Apply_CharacterDisplay", $"head {_body[0].mainTexture.name}, arms {_raceModel._baseArmMesh.material.mainTexture.name} hue {_raceModel._baseArmMesh.material.GetFloat(_hue)}; " +
              $"ear {Shown(_raceModel._earDisplays.Select(e => e.transform.parent.gameObject))}, hair {Shown(_raceModel._hairStyles.Select(h => h.gameObject))}, " +
              $"misc {Shown(_raceModel._miscDisplays.Select(m => m.gameObject))} (from -1), tail {Shown(_raceModel._tailDisplays.Select(t => t.transform.parent.gameObject))} (from 2); " +
              $"belly shape {_raceModel._baseBodyMesh.GetBlendShapeWeight(0)}, belly bone {_raceModel._bellyDynamicBone[0].enabled}, bottom bones {_raceModel._assDynamicBones[0].enabled}");

        // Dye index 1 selects the red dye, hue 0.9, from the GameManager's list.
        _raceModel._helmDyeIndex = 1;
        _raceModel.Apply_ArmorDisplay(_scene._helm);
        _raceModel.Apply_ArmorDisplay(_scene._chestpiece);
        _raceModel.Apply_ArmorDisplay(_scene._leggings);
        // A frame runs before reading the animator's boob pose layer, since the model's cross
        // fades are read only after the animator has updated.
        Run(_frameTime);
        Print("Apply_ArmorDisplay", $"helm {Shown(_raceModel._helms._displayArray)} hue {_raceModel._helms._displayArray[1].GetComponent<MeshRenderer>().material.GetFloat(_hue)} (red dye); " +
              $"body {_armorBody[1].mainTexture.name} hue {_armorBody[1].GetFloat(_hue)} (default dye), upper leg {_armorBody[2].mainTexture.name}, lower leg {_armorBody[3].mainTexture.name} hue {_armorBody[3].GetFloat(_hue)} (own colour), " +
              $"skirt {_raceModel._robeSkirtObject.activeSelf}, pads {_raceModel._shoulderPadRenders.Count(p => p.gameObject.activeSelf)}, boob pose {State(_raceModel.GetComponent<Animator>(), 6)}");
        _raceModel.Remove_ArmorDisplay(_scene._chestpiece);
        Run(_frameTime);
        // After the robe comes off, the upper leg is read to check that the leggings' textures
        // return.
        Print("Remove_ArmorDisplay", $"robe off: body {_armorBody[1].mainTexture.name}, upper leg {_armorBody[2].mainTexture.name} (cached leggings), boob pose {State(_raceModel.GetComponent<Animator>(), 6)}");

        // The weapon must be equipped first: PlayerCombat's weapon type property reads through
        // _equippedWeapon and would throw on null.
        _combat._equippedWeapon = _scene._scepter;
        _raceModel.Apply_WeaponDisplay(_scene._scepter);
        Print("Apply_WeaponDisplay", $"slot 1 meshes {_raceModel._sheathedWeaponRenders[1].GetComponent<MeshFilter>().mesh.name}/{_raceModel._unsheathedWeaponRenders[1].GetComponent<MeshFilter>().mesh.name}, " +
              $"trail colours {_raceModel._unsheathedWeaponRenders[1].GetComponent<MeleeWeaponTrail>()._colors.Length}, layer 2 {State(_raceModel.GetComponent<Animator>(), 2)}");

        Fire("Show_SheathedWeaponRender", null, () => $"sheathed shown: {Shown(_raceModel._sheathedWeaponRenders.Select(r => r.gameObject))}");
        Fire("Show_UnsheathedWeaponRender", null, () => $"unsheathed shown: {Shown(_raceModel._unsheathedWeaponRenders.Select(r => r.gameObject))}");
        Fire("Set_WeaponForce", 2, () => $"hitbox force {_combat._meleeHitBox.GetComponent<DamageCollider>()._damageForce}");
        Fire("Init_HitboxCollider", null, () => $"melee hitbox {_combat._meleeHitBox.enabled}");
        // 0.6 s is 36 frames, just past the weapon's hitbox time of 0.5 s.
        Run(0.6f);
        Print("  after 0.6 s", $"melee hitbox {_combat._meleeHitBox.enabled}");
        Fire("Init_JumpHitboxCollider", null, () => $"jump hitbox {_combat._meleeJumpHitBox.enabled}, air attacked {_combat._isAirAttacked}, sound {_sound._aSrcGeneral.playedClips.Last().name}");
        Run(_frameTime);
        Print("  next frame", $"eyes {_face[0].mainTexture.name}");
        Fire("Set_ZRotation", 20f, () => $"tilt {Quaternion.Angle(_rotater.localRotation, Quaternion.identity):F1} degrees");
        Fire("Init_ResetAllHitboxes", null, () => $"hitboxes {_combat._meleeHitBox.enabled}/{_combat._meleeJumpHitBox.enabled}, air attacked {_combat._isAirAttacked}");
        // Index 1 is SwingState.Swing_Two, so the clone is named after that projectile; the ?.
        // prints nothing when no such object is found.
        Fire("Init_RangedWeaponAttack", 1, () => $"spawned {GameObject.Find("Projectile_Swing_Two(Clone)")?.transform.position}");
        Fire("Init_HoriztonalSpin", 720f, () => $"spin {_visual._raceModelRotater._rotationValues} degrees a second");
        // At 720 degrees a second, 0.25 s is 180 degrees, the largest angle Quaternion.Angle
        // reports.
        Run(0.25f);
        Print("  after 0.25 s", $"turned {Quaternion.Angle(_rotater.localRotation, Quaternion.identity):F1} degrees from rest");
        Fire("Reset_Spin", null, () => $"spin {_visual._raceModelRotater._rotationValues}");
        // Once the spin is reset, PlayerVisual.Update eases about a tenth of the way back each
        // frame, so 60 frames leave a small fraction of the angle.
        Run(1.0f);
        Print("  after 1 s", $"eased back to {Quaternion.Angle(_rotater.localRotation, Quaternion.identity):F1} degrees");
        Fire("Init_IFrameTime", 0.5f, () => $"invulnerable {_player.GetComponent<Player>()._isInvulnerable}");
        // Player.Update subtracts each frame's time and clamps at 0, so 36 frames of 1/60 s use up
        // the 0.5 s.
        Run(0.6f);
        Print("  after 0.6 s", $"invulnerable {_player.GetComponent<Player>()._isInvulnerable}");
        Fire("Init_ChargeEffect", SwingState.Swing_Two, () => $"charge effects {_scene._animManager._scepterChargeEffects[0].isPlaying}/{_scene._animManager._scepterChargeEffects[1].isPlaying}");
        Fire("PlayDashEffect", null, () => $"stamina {_player.GetComponent<StatusEntity>()._currentStamina}, dash effect {_visual._dashEffect.gameObject.activeSelf}");
        Fire("PlayKnockbackCloudEffect", null, () => $"cloud {_visual._knockbackCloudEffect.isPlaying}");
        Fire("PlaySound", 1, () => $"played {_sound._aSrcGeneral.playedClips.Last().name}");
        Fire("PlayWeaponSwingSound", null, () => $"played {_sound._aSrcGeneral.playedClips.Last().name}");
        Fire("PlayWeaponTakeOutSound", null, () => $"played {_sound._aSrcGeneral.playedClips.Last().name}");
        Fire("PlayFootstep", null, () => $"played {_sound._aSrcFootstep.playedClips.Last().name} at pitch {_sound._aSrcFootstep.pitch:F2}, stone effect {_visual._footstepEffects[1].isPlaying}");
        // x 15 lies in the water box; the frame after lets PlayerWater.Update see the water before
        // the next footstep.
        _player.transform.position = new Vector3(15, 0, 0);
        Run(_frameTime);
        Fire("PlayFootstep", null, () => $"in water: played {_sound._aSrcFootstep.playedClips.Last().name}");
        // The conditions are sent as ints, as the clips send them.
        Fire("Init_MouthCondition", (int)MouthCondition.Open, () => "sent");
        Fire("Init_EyeCondition", (int)EyeCondition.Happy, () => "sent");
        Run(_frameTime);
        Print("  next frame", $"eyes {_face[0].mainTexture.name}, mouth {_face[1].mainTexture.name}");
        Run(1.5f);
        Print("  after 1.5 s", $"eyes {_face[0].mainTexture.name}, mouth {_face[1].mainTexture.name}");
        Fire("Set_TailMovementCondition", null, () => $"tail animator {State(_raceModel._tailDisplays[_raceModel._SetTailIndex].GetComponentInParent<Animator>(), 0)}");

        _raceModel.Set_EyeCondition(EyeCondition.Hurt, 0);
        Run(3.0f);
        // A duration of 0 is checked by reading the eyes again after 3 s.
        Print("Set_EyeCondition(Hurt, 0)", $"held after 3 s: eyes {_face[0].mainTexture.name}");
        _raceModel.Reset_Expression();
        Run(_frameTime);
        Print("Reset_Expression", $"eyes {_face[0].mainTexture.name}");

        _raceModel.Remove_WeaponDisplay();
        Print("Remove_WeaponDisplay", $"weapons shown: {_raceModel._sheathedWeaponRenders.Concat(_raceModel._unsheathedWeaponRenders).Count(r => r.gameObject.activeSelf)}");

        int _blinks = 0;
        int _altIdles = 0;
        // 30 s at 60 frames a second is 1800 frames; a frame counts as a blink when the lid blend
        // shape's weight rises above the frame before.
        for (int i = 0; i < 30 * 60; i++)
        {
            float _lidBefore = _raceModel._faceMesh.GetBlendShapeWeight(0);
            Run(_frameTime);
            _blinks += _raceModel._faceMesh.GetBlendShapeWeight(0) > _lidBefore ? 1 : 0;
            if (State(_raceModel.GetComponent<Animator>(), 0) == "Idle_02")
            {
                _altIdles++;
                // Cutting back to Idle with no fade lets the next alternate idle be counted as a
                // separate one.
                _raceModel.GetComponent<Animator>().CrossFade("Idle", 0, 0);
            }
        }
        Print("Update for 30 s", $"{_blinks} blinks, {_altIdles} alternate idles");
    }

    private static void Run(float _seconds)
    {
        // The small margin keeps rounding in the summed steps from adding a frame, so Run(1.0f)
        // runs 60 frames and Run(_frameTime) runs exactly one.
        for (float _elapsed = 0; _elapsed < _seconds - 0.0001f; _elapsed += _frameTime)
            PlayerLoop.RunFrame(_frameTime);
    }

    // Sends the event to the components on the model's Animator object, as a clip does, then
    // prints what it did.
    private static void Fire(string _event, object _value, Func<string> _result)
    {
        // A null value is sent as a null argument, for events that take none.
        _scene._raceModel.gameObject.SendMessage(_event, _value);
        Print(_event + (_value == null ? "" : $"({_value})"), _result());
    }

    private static void Print(string _call, string _result)
    {
        // The call is left aligned in 34 characters so the results line up.
        Console.WriteLine($"{_call,-34} {_result}");
    }

    private static string Shown(System.Collections.Generic.IEnumerable<GameObject> _objects)
    {
        // Only each object's own active flag counts; an empty string means none is shown.
        return string.Join(",", _objects.Where(o => o.activeSelf).Select(o => o.name));
    }

    private static string State(Animator _animator, int _layer)
    {
        string[] _states = { "Empty", "Boob_Armor", "Scepter_Sheathe", "Scepter_Unsheathe", "Idle_02", "Move" };
        // Only these six state names can be recognised; any other current state gives none.
        return _states.FirstOrDefault(s => _animator.GetCurrentAnimatorStateInfo(_layer).IsName(s)) ?? "none";
    }
}
