/*
 * Tests PlayerRaceModel inside a fresh ExampleScene by stepping the engine loop with Run and then
 * reading back materials, hue floats, blend-shape weights, active flags, dynamic-bone flags and
 * animator layer states. Most tests run one quarter-second frame first, so the scripts have gone
 * through Awake and Start before any field is set. Armor tests pair Apply_ArmorDisplay with
 * Remove_ArmorDisplay on the scene's helm, chestpiece and leggings. Expression, blink and idle
 * tests depend on how much clock time Run advances and on the frame length it uses.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerRaceModelTests : SceneTest
{
    /// <summary>
    /// Reads the armor body's material array again on every call, so each assert sees the state
    /// left by the latest apply or remove; slot 0 is never checked, slots 1 and 2 belong to the
    /// chestpiece and slot 3 to the leggings.
    /// </summary>
    private Material[] Armor_Body() => _raceModel._armorBodyMesh.materials;

    [Fact]
    public void Apply_CharacterDisplay_SkinsTheBodyAndShowsTheChosenAccessories()
    {
        // 0.25 / 0.25 rounds to exactly one frame.
        Run(0.25f);
        _raceModel._SetTextureIndex = 1;
        _raceModel._SetEarIndex = 1;
        _raceModel._SetHairIndex = 1;
        _raceModel._SetMiscIndex = 1;
        _raceModel._SetTailIndex = 1;
        _raceModel._setSkinColorProfile = new ColorAdjustShader_Profile { _hue = 0.25f };
        _raceModel._bellyWeight = 60;
        _raceModel._bottomWeight = 30;
        _raceModel._displayBoobs = true;

        _raceModel.Apply_CharacterDisplay();

        // Index 1 matches the _SetTextureIndex chosen above.
        SkinTextureGroup _skin = _scene._race._skinTextureGroups[1];
        Material[] _body = _raceModel._baseBodyMesh.materials;
        // The base body holds four materials: head, body and the leg texture twice. Of these, only
        // slot 3 is part of the hue check below.
        Assert.Equal(new[] { _skin._headTexture, _skin._bodyTexture, _skin._legTexture, _skin._legTexture }, _body.Select(m => m.mainTexture));
        Assert.Same(_skin._bodyTexture, _raceModel._baseArmMesh.material.mainTexture);
        Assert.Same(_skin._legTexture, _raceModel._baseFeetMesh.material.mainTexture);
        Assert.Same(_skin._bodyTexture, _raceModel._baseBoobMesh.material.mainTexture);
        Assert.Same(_skin._earTexture, _raceModel._earDisplays[1].material.mainTexture);
        Assert.Same(_skin._tailTexture, _raceModel._tailDisplays[1].material.mainTexture);
        Assert.All(new[] { _body[3], _raceModel._baseArmMesh.material, _raceModel._baseFeetMesh.material, _raceModel._baseBoobMesh.material, _raceModel._earDisplays[1].material, _raceModel._tailDisplays[1].material },
                   m => Assert.Equal(0.25f, m.GetFloat(_hue)));
        // Belly weight drives shape 0 of the base body, while bottom weight drives shape 1 of the
        // armor body.
        Assert.Equal(60, _raceModel._baseBodyMesh.GetBlendShapeWeight(0));
        Assert.Equal(30, _raceModel._armorBodyMesh.GetBlendShapeWeight(1));
        // Ears and tails are toggled through their parent objects, hair and misc through their
        // own; with two entries each, only index 1 is shown.
        Assert.Equal(new[] { false, true }, _raceModel._earDisplays.Select(e => e.transform.parent.gameObject.activeSelf));
        Assert.Equal(new[] { false, true }, _raceModel._hairStyles.Select(h => h.gameObject.activeSelf));
        Assert.Equal(new[] { false, true }, _raceModel._miscDisplays.Select(m => m.gameObject.activeSelf));
        Assert.Equal(new[] { false, true }, _raceModel._tailDisplays.Select(t => t.transform.parent.gameObject.activeSelf));
        Assert.True(_raceModel._bellyDynamicBone[0].enabled);
        Assert.False(_raceModel._assDynamicBones[0].enabled);
    }

    [Fact]
    public void Index_Setters_WrapPastEitherEnd()
    {
        Run(0.25f);

        // In the example scene each of these seven lists has two entries, so -1 wraps to 1 and 2
        // wraps to 0.
        foreach (string _index in new[] { "_SetTextureIndex", "_SetEyeIndex", "_SetMouthIndex", "_SetEarIndex", "_SetHairIndex", "_SetMiscIndex", "_SetTailIndex" })
        {
            // GetProperty looks the name up as a public property; if one of these names is
            // renamed, _property is null and the next line throws.
            System.Reflection.PropertyInfo _property = typeof(PlayerRaceModel).GetProperty(_index);
            _property.SetValue(_raceModel, -1);
            Assert.Equal(1, _property.GetValue(_raceModel));
            _property.SetValue(_raceModel, 2);
            Assert.Equal(0, _property.GetValue(_raceModel));
        }
    }

    [Fact]
    public void Apply_CharacterDisplay_ForACreationDisplay_KeepsBlendShapesAndBones()
    {
        Run(0.25f);
        // A creation display leaves shape 0 at 0 even though belly weight is 60.
        _raceModel._isCharacterCreationDisplay = true;
        _raceModel._bellyWeight = 60;
        _raceModel._bottomWeight = 0;

        _raceModel.Apply_CharacterDisplay();

        Assert.Equal(0, _raceModel._baseBodyMesh.GetBlendShapeWeight(0));
        Assert.True(_raceModel._assDynamicBones[0].enabled);
    }

    [Fact]
    public void Apply_And_Remove_ArmorDisplay_DressAndUndressEachPiece()
    {
        Run(0.25f);

        _raceModel.Apply_ArmorDisplay(_scene._helm);
        _raceModel.Apply_ArmorDisplay(_scene._chestpiece);
        _raceModel.Apply_ArmorDisplay(_scene._leggings);

        Texture _robe = _scene._chestpiece._armorTexture;
        Texture _legs = _scene._leggings._armorTexture;
        // The scene's helm maps to entry 1 of the two helm displays.
        Assert.Equal(new[] { false, true }, _raceModel._helms._displayArray.Select(h => h.activeSelf));
        // Leggings go on after the chestpiece here, yet slot 2 keeps the robe texture, so the
        // chestpiece owns the upper leg whatever the order.
        Assert.Equal(new[] { _robe, _robe, _legs }, Armor_Body().Skip(1).Select(m => m.mainTexture));
        Assert.Same(_robe, _raceModel._armorBoobMesh.material.mainTexture);
        Assert.Same(_robe, _raceModel._armorArmMesh.material.mainTexture);
        Assert.Same(_robe, _raceModel._robeSkirtMesh.material.mainTexture);
        Assert.Same(_legs, _raceModel._armorFeetMesh.material.mainTexture);
        Assert.Same(_scene._chestpiece._neckCollarMesh, _raceModel._neckCollarMesh.mesh);
        Assert.All(_raceModel._shoulderPadRenders, p => Assert.Same(_scene._chestpiece._shoulderpadTexture, p.GetComponent<MeshRenderer>().material.mainTexture));
        Assert.True(_raceModel._robeSkirtObject.activeSelf && _raceModel._neckCollarMesh.gameObject.activeSelf && _raceModel._shoulderPadRenders.All(p => p.gameObject.activeSelf));
        Assert.False(_raceModel._boobDynamicBones[0].enabled);
        // The shown helm renderer also has to be registered in RenderModify's render list.
        Assert.Contains(_raceModel._helms._displayArray[1].GetComponent<MeshRenderer>(), _raceModel.GetComponent<RenderModify>()._objRenders);

        // Pieces are removed in a different order from the one they were applied in; every slot
        // still ends on the texture named "clear".
        _raceModel.Remove_ArmorDisplay(_scene._helm);
        _raceModel.Remove_ArmorDisplay(_scene._leggings);
        _raceModel.Remove_ArmorDisplay(_scene._chestpiece);

        Assert.All(_raceModel._helms._displayArray, h => Assert.False(h.activeSelf));
        Assert.All(Armor_Body().Skip(1).Append(_raceModel._armorFeetMesh.material).Append(_raceModel._armorArmMesh.material), m => Assert.Equal("clear", m.mainTexture.name));
        Assert.False(_raceModel._robeSkirtObject.activeSelf || _raceModel._neckCollarMesh.gameObject.activeSelf || _raceModel._shoulderPadRenders.Any(p => p.gameObject.activeSelf));
        Assert.True(_raceModel._boobDynamicBones[0].enabled);
    }

    [Fact]
    public void Apply_ArmorDisplay_DyesOnlyDyeablePiecesAndStartsThemFromTheDefaultDye()
    {
        Run(0.25f);
        MeshRenderer _helmRender = _raceModel._helms._displayArray[1].GetComponent<MeshRenderer>();

        _raceModel._helmDyeIndex = 1;
        _raceModel.Apply_ArmorDisplay(_scene._helm);
        // Dye index 1 gives the helm a hue of 0.9.
        Assert.Equal(0.9f, _helmRender.material.GetFloat(_hue));

        _raceModel._helmDyeIndex = 0;
        // Applying again with dye 0 sets the hue back to 0.5, so a reapply does not keep the
        // earlier dye.
        _raceModel.Apply_ArmorDisplay(_scene._helm);
        Assert.Equal(0.5f, _helmRender.material.GetFloat(_hue));

        _raceModel._legsDyeIndex = 2;
        _raceModel.Apply_ArmorDisplay(_scene._leggings);
        // The leggings dye lands on armor body slot 3, the same slot that holds the leggings
        // texture.
        Assert.Equal(0.7f, Armor_Body()[3].GetFloat(_hue));
    }

    [Fact]
    public void Remove_ChestPieceDisplay_GivesTheUpperLegToCachedLeggingsOrClearsIt()
    {
        Run(0.25f);

        _raceModel.Apply_ArmorDisplay(_scene._chestpiece);
        _raceModel.Remove_ArmorDisplay(_scene._chestpiece);
        // With no leggings worn, removing the chestpiece clears both slot 2 and slot 3.
        Assert.Equal(new[] { "clear", "clear" }, Armor_Body().Skip(2).Select(m => m.mainTexture.name));

        _raceModel.Apply_ArmorDisplay(_scene._leggings);
        // The leggings are applied first, so they are already worn when the chestpiece takes slot
        // 2.
        _raceModel.Apply_ArmorDisplay(_scene._chestpiece);
        Assert.Same(_scene._chestpiece._armorTexture, Armor_Body()[2].mainTexture);
        _raceModel.Remove_ArmorDisplay(_scene._chestpiece);
        // On removal, slot 2 goes back to the worn leggings texture instead of "clear".
        Assert.Same(_scene._leggings._armorTexture, Armor_Body()[2].mainTexture);
    }

    [Fact]
    public void Apply_WeaponDisplay_DressesBothRendersAndPlaysTheSheathClip()
    {
        Run(0.25f);
        Animator _animator = _raceModel.GetComponent<Animator>();

        // Sets the combat's equipped weapon before applying the display, the same order
        // Equip_Scepter uses.
        Equip_Scepter();

        // The scepter lands in entry 1 of both render lists, and both copies get the same mesh,
        // texture and a hue of 0.3.
        foreach (MeshRenderer _render in new[] { _raceModel._sheathedWeaponRenders[1], _raceModel._unsheathedWeaponRenders[1] })
        {
            Assert.Same(_scene._scepter.weaponMesh, _render.GetComponent<MeshFilter>().mesh);
            Assert.Same(_scene._scepter.weaponTexture, _render.material.mainTexture);
            Assert.Equal(0.3f, _render.material.GetFloat(_hue));
        }
        Assert.Same(_scene._scepter.trailColors, _raceModel._unsheathedWeaponRenders[1].GetComponent<MeleeWeaponTrail>()._colors);
        Assert.True(Plays(_animator, 2, "Scepter_Unsheathe"));

        _combat._currentSheathCondition = WeaponSheathCondition.Unsheathed;
        _raceModel.Apply_WeaponDisplay(_scene._scepter);
        Assert.True(Plays(_animator, 2, "Scepter_Sheathe"));

        // Both renders are shown first, so the check proves Remove_WeaponDisplay hides them.
        _animManager.Show_SheathedWeaponRender();
        _animManager.Show_UnsheathedWeaponRender();
        _raceModel.Remove_WeaponDisplay();
        Assert.All(_raceModel._sheathedWeaponRenders.Concat(_raceModel._unsheathedWeaponRenders), r => Assert.False(r.gameObject.activeSelf));
    }

    [Fact]
    public void Apply_WeaponDisplay_OutsideAPlayer_PlaysOnTheModelsOwnAnimator()
    {
        // A model built without a player; the frame that follows runs its Start.
        PlayerRaceModel _preview = _scene.Build_Model(null);
        Run(0.25f);

        _preview.Apply_WeaponDisplay(_scene._scepter);

        Assert.True(Plays(_preview.GetComponent<Animator>(), 2, "Scepter_Sheathe"));
    }

    [Fact]
    public void Apply_WeaponDisplay_WithoutAMesh_LogsTheError()
    {
        Run(0.25f);
        // Only weaponType is copied over, so the weapon has no mesh.
        ScriptableWeapon _noMesh = new ScriptableWeapon { weaponType = _scene._scepter.weaponType };

        // Console_Of captures console output only for the duration of the call and restores the
        // previous writer even if the call throws.
        Assert.Contains("does not have a mesh", Console_Of(() => _raceModel.Apply_WeaponDisplay(_noMesh)));
    }

    [Theory]
    [InlineData(-20, "Dagger_Skinny")]
    [InlineData(0, "Dagger_Med")]
    [InlineData(100, "Dagger_Fat")]
    public void Start_PicksTheLightWeaponDaggerByBottomWeight(float _bottomWeight, string _dagger)
    {
        // Set before the first frame, because Start makes the dagger choice; -20, 0 and 100 pick
        // skinny, medium and fat.
        _raceModel._bottomWeight = _bottomWeight;

        Run(0.25f);

        Assert.Equal(_dagger, _raceModel._sheathedWeaponRenders[0].name);
    }

    [Fact]
    public void Timed_Expressions_ShowOnTheFaceAndRevert()
    {
        Run(0.25f);
        _raceModel._SetEyeIndex = 1;
        _raceModel._SetMouthIndex = 1;

        // A duration of 0.5 s: the face still shows the expression at 0.25 s and has reverted by
        // 0.75 s.
        _raceModel.Set_EyeCondition(EyeCondition.Happy, 0.5f);
        _raceModel.Set_MouthCondition(MouthCondition.Open, 0.5f);
        Run(0.25f);
        Assert.Same(_scene._race._eyeTextures[1]._happy, Eyes());
        Assert.Same(_scene._race._mouthTextures[1]._open, Mouth());

        Run(0.5f);
        Assert.Same(_scene._race._eyeTextures[1]._center, Eyes());
        Assert.Same(_scene._race._mouthTextures[1]._closed, Mouth());
    }

    [Fact]
    public void Held_Expressions_StayUntilReset()
    {
        Run(0.25f);

        // A duration of 0 holds the expression; ten seconds later it is still shown.
        _raceModel.Set_EyeCondition(EyeCondition.Hurt, 0);
        _raceModel.Set_MouthCondition(MouthCondition.Hurt, 0);
        Run(10);
        Assert.Same(_scene._race._eyeTextures[0]._hurt, Eyes());
        Assert.Same(_scene._race._mouthTextures[0]._hurt, Mouth());

        // One frame after the reset, both textures are back to index 0's center eyes and closed
        // mouth.
        _raceModel.Reset_Expression();
        Run(0.25f);
        Assert.Same(_scene._race._eyeTextures[0]._center, Eyes());
        Assert.Same(_scene._race._mouthTextures[0]._closed, Mouth());
    }

    [Fact]
    public void Update_BlinksAndEasesTheEyesOpen()
    {
        float _lid = 0;
        // Up to 600 frames at 60 fps, about ten seconds, waiting for the lid shape to pass 50. The
        // first frame that passes it already reads between 80 and 100.
        for (int i = 0; i < 600 && _lid < 50; i++)
        {
            Run(1 / 60f, 1 / 60f);
            _lid = _raceModel._faceMesh.GetBlendShapeWeight(0);
        }
        Assert.InRange(_lid, 80, 100);

        Run(1 / 60f, 1 / 60f);
        // One frame later the weight has dropped, which shows the eyes easing open.
        Assert.True(_raceModel._faceMesh.GetBlendShapeWeight(0) < _lid);
    }

    [Fact]
    public void Update_PlaysTheAlternateIdleThenCoolsDown()
    {
        Animator _animator = _raceModel.GetComponent<Animator>();
        // Waits up to 1200 frames, twenty seconds at 60 fps, for layer 0 to reach Idle_02.
        for (int i = 0; i < 1200 && !Plays(_animator, 0, "Idle_02"); i++)
            Run(1 / 60f, 1 / 60f);
        Assert.True(Plays(_animator, 0, "Idle_02"));

        _animator.CrossFade("Idle", 0, 0);
        // 6.5 s / (1/60) rounds to 390 frames with no return to Idle_02.
        Run(6.5f, 1 / 60f);
        Assert.True(Plays(_animator, 0, "Idle"));
    }

    [Theory]
    [InlineData("moving")]
    [InlineData("local player acting")]
    [InlineData("air attacked")]
    public void Update_KeepsTheAlternateIdleOff(string _reason)
    {
        Run(0.25f);
        Animator _animator = _raceModel.GetComponent<Animator>();
        if (_reason == "moving")
            _animator.SetBool("_inMovement", true);
        if (_reason == "local player acting")
            Player._mainPlayer._currentPlayerAction = PlayerAction.Interact;
        if (_reason == "air attacked")
            _combat._isAirAttacked = true;

        Run(20, 1 / 60f);

        Assert.False(Plays(_animator, 0, "Idle_02"));
    }

    [Fact]
    public void Update_ShowsBoobsAsSetAndPosesThemForLockingArmour()
    {
        Animator _animator = _raceModel.GetComponent<Animator>();
        Run(0.25f);
        // By default both boob meshes are hidden and layer 6 rests in Empty.
        Assert.False(_raceModel._baseBoobMesh.enabled || _raceModel._armorBoobMesh.enabled);
        Assert.True(Plays(_animator, 6, "Empty"));

        _raceModel._displayBoobs = true;
        _raceModel.Apply_ArmorDisplay(_scene._chestpiece);
        // The frame after setting _displayBoobs and applying the chestpiece turns on both meshes
        // and moves layer 6 to Boob_Armor.
        Run(0.25f);
        Assert.True(_raceModel._baseBoobMesh.enabled && _raceModel._armorBoobMesh.enabled);
        Assert.True(Plays(_animator, 6, "Boob_Armor"));
    }
}
