/*
 * Drives how a Unity player character model looks. It applies skin textures and colour-adjust
 * shader floats, body blendshapes, the chosen ears, hair, tail and misc pieces, armour overlays
 * with dyes, and weapon meshes. It also runs face expressions, random blinks and an occasional
 * alternate idle each frame. Awake gathers the selectable part renderers and the child Animator,
 * Start picks the sheathed light weapon renderer once, and Update runs the blink, idle and
 * expression handlers. Callers set the index properties, weights and colour profile, then call
 * Apply_CharacterDisplay to push them onto materials. Armour and weapons go through Apply_ and
 * Remove_ pairs, and the last leggings are cached so removing a chestpiece can reapply them.
 */
using Mirror;
using UnityEngine;

public class PlayerRaceModel : MonoBehaviour
{
    /// <summary>
    /// Shader property IDs are resolved once per class, so the many SetFloat and GetFloat calls
    /// below skip a string lookup each time.
    /// </summary>
    private static readonly int _HUE = Shader.PropertyToID("_Hue");
    private static readonly int _SATURATION = Shader.PropertyToID("_Saturation");
    private static readonly int _BRIGHTNESS = Shader.PropertyToID("_Brightness");
    private static readonly int _CONTRAST = Shader.PropertyToID("_Contrast");
    private static readonly int _TINT = Shader.PropertyToID("_ColorTint");

    /// <summary>
    /// When true, Apply_MorphBlendshape and Apply_DynamicBoneControl return at once, leaving
    /// blendshapes and jiggle bones as they are.
    /// </summary>
    public bool _isCharacterCreationDisplay = false;

    public ScriptablePlayerRace _scriptablePlayerRace;
    [Header("Base Display")]
    public Transform _armatureTransform = null;
    public Transform _headBoneTransform = null;
    public SkinnedMeshRenderer _baseBodyMesh = null;
    public SkinnedMeshRenderer _baseArmMesh = null;
    public SkinnedMeshRenderer _baseBoobMesh = null;
    public SkinnedMeshRenderer _baseFeetMesh = null;
    /// <summary>
    /// Update reads this every frame to enable or disable both the base and the armour boob mesh,
    /// and Apply_BoobMaterial skips its work while it is false.
    /// </summary>
    public bool _displayBoobs = false;

    private int _setTextureIndex;
    /// <summary>
    /// Wraps around instead of clamping: any negative value becomes the last group and any value at
    /// or past the end becomes 0. With 3 groups, setting -1 stores 2 and setting 3 stores 0. The
    /// length is read when the value is set, so the race asset must be assigned first.
    /// </summary>
    public int _SetTextureIndex
    {
        get
        {
            return _setTextureIndex;
        }
        set
        {
            if (value < 0) 
                value = _scriptablePlayerRace._skinTextureGroups.Length - 1;
            if (value >= _scriptablePlayerRace._skinTextureGroups.Length)
                value = 0;

            _setTextureIndex = value;
        }
    }

    /// <summary>
    /// Its hue, brightness, contrast and saturation go onto every base body material in
    /// Apply_CharacterDisplay. From there they are copied to the arms, feet and body-coloured
    /// parts.
    /// </summary>
    public ColorAdjustShader_Profile _setSkinColorProfile;

    /// <summary>
    /// Set when a blink starts and cleared by ResetRestBlink through Invoke, so no new blink is
    /// rolled during the random rest delay.
    /// </summary>
    private bool _restBlink = false;
    /// <summary>
    /// Cleared when the alternate idle plays. ResetIdleAlt sets it back after a random delay, which
    /// spaces alternate idles apart.
    /// </summary>
    private bool _isIdleAnim = true;

    [Header("Animator Params")]
    public float _baseMovementMultiplier = 1;
    public float _ledgeClimbOffset = 1;
    /// <summary>
    /// Found in Awake. Update drives layer 6 with it, and Apply_WeaponDisplay uses it for layer 2
    /// when there is no PlayerCombat parent.
    /// </summary>
    Animator _raceAnimator = null;

    [Header("Blendshape Weights")]
    [HideInInspector] public float _headWidth = 1;
    [HideInInspector] public float _muzzleWeight = 0;
    [HideInInspector] public float _heightWeight = 1;
    [HideInInspector] public float _widthWeight = 1;
    [HideInInspector] public float _torsoWeight = 0;
    [HideInInspector] public float _armWeight = 0;
    [HideInInspector] public float _boobWeight = 0;
    [HideInInspector] public float _bellyWeight = 0;
    [HideInInspector] public float _bottomWeight = 0;

    [Header("Dynamic Bones")]
    public DynamicBone[] _boobDynamicBones = new DynamicBone[2];
    public DynamicBone[] _assDynamicBones = new DynamicBone[2];
    /// <summary>
    /// Only element 0 is read, in Apply_DynamicBoneControl.
    /// </summary>
    public DynamicBone[] _bellyDynamicBone = null;

    [Header("Armor Overlay / Meshes")]
    public SkinnedMeshRenderer _armorBodyMesh = null;
    public SkinnedMeshRenderer _armorArmMesh = null;
    public SkinnedMeshRenderer _armorBoobMesh = null;
    public SkinnedMeshRenderer _armorFeetMesh = null;

    [SerializeField]
    private Texture _clearTexture = null;
    /// <summary>
    /// Set from the chestpiece's _lockBoobs. While true, Update crossfades layer 6 to "Boob_Armor";
    /// otherwise it crossfades to "Empty".
    /// </summary>
    private bool _usingBoobLockArmor = false;
    public EquipDisplayArray _helms = null;
    public MeshFilter _neckCollarMesh = null;
    public SkinnedMeshRenderer _robeSkirtMesh = null;
    public GameObject _robeSkirtObject = null;
    public GameObject _capeContainer = null;
    public MeshFilter[] _shoulderPadRenders = new MeshFilter[2];
    /// <summary>
    /// Resolved by index from the game-wide _armorDyes list on every Apply_ArmorDisplay call. A
    /// missing entry leaves the slot on its base colour.
    /// </summary>
    private ScriptableArmorDye _helmDye = null;
    private ScriptableArmorDye _chestDye = null;
    private ScriptableArmorDye _legsDye = null;
    private ScriptableArmorDye _capeDye = null;
    /// <summary>
    /// Last leggings applied. Remove_ChestPieceDisplay reapplies them, and Remove_LeggingsDisplay
    /// clears this field.
    /// </summary>
    private ScriptableArmor _cachedLegs;

    [Header("Armor Dye Display")]
    public int _helmDyeIndex = 0;
    public int _chestDyeIndex = 0;
    public int _legsDyeIndex = 0;
    public int _capeDyeIndex = 0;

    [Header("Weapon Mesh Display")]
    public ScriptableWeaponType _scriptWeaponType = null;
    /// <summary>
    /// Indexed by the weapon type's _weaponMeshIndex. Slot 0 is replaced at Start by the dagger
    /// renderer picked for the body.
    /// </summary>
    public MeshRenderer[] _sheathedWeaponRenders = null;
    public MeshRenderer[] _unsheathedWeaponRenders = null;
    public GameObject _sheathedDagger_skinny = null;
    public GameObject _sheathedDagger_med = null;
    public GameObject _sheathedDagger_fat = null;

    [Header("Shield Display")]
    public MeshRenderer _sheathedShieldRender = null;
    public MeshRenderer _unsheathedShieldRender = null;

    [Header("Eyes / Mouth")]
    public SkinnedMeshRenderer _faceMesh = null;

    private int _setEyeIndex;
    /// <summary>
    /// Same wraparound as _SetTextureIndex, measured against the race's eye texture sets.
    /// </summary>
    public int _SetEyeIndex
    {
        get
        {
            return _setEyeIndex;
        }
        set
        {
            if (value < 0)
                value = _scriptablePlayerRace._eyeTextures.Length - 1;
            if (value >= _scriptablePlayerRace._eyeTextures.Length)
                value = 0;


            _setEyeIndex = value;
        }
    }
    private int _setMouthIndex;
    /// <summary>
    /// Same wraparound, measured against the race's mouth texture sets.
    /// </summary>
    public int _SetMouthIndex
    {
        get
        {
            return _setMouthIndex;
        }
        set
        {
            if (value < 0)
                value = _scriptablePlayerRace._mouthTextures.Length - 1;
            if (value >= _scriptablePlayerRace._mouthTextures.Length)
                value = 0;


            _setMouthIndex = value;
        }
    }

    private EyeCondition _currentEyeCondition = EyeCondition.Center;
    private MouthCondition _currentMouthCondition = MouthCondition.Closed;

    /// <summary>
    /// Durations in seconds for the current timed expression. The _current buffers below count up
    /// by Time.deltaTime until they reach these.
    /// </summary>
    private float _eyeConditionBuffer = 0;
    private float _mouthConditionBuffer = 0;

    private float _currentEyeConditionBuffer = 0;
    private float _currentMouthConditionBuffer = 0;

    [HideInInspector]
    public bool _eyeConditionIsInfinite = false;
    [HideInInspector]
    public bool _mouthConditionIsInfinite = false;

    [Header("Ears")]
    [SerializeField]
    Transform _earDisplayContainer = null;
    [HideInInspector]
    public SkinnedMeshRenderer[] _earDisplays = null;

    private int _setEarIndex;
    /// <summary>
    /// Wraps against _earDisplays, which exists only after Awake, so this must not be set before
    /// Awake has run.
    /// </summary>
    public int _SetEarIndex
    {
        get
        {
            return _setEarIndex;
        }
        set
        {
            if (value < 0)
                value = _earDisplays.Length - 1;
            if (value >= _earDisplays.Length)
                value = 0;

            _setEarIndex = value;
        }
    }

    [Header("HairStyles")]
    [SerializeField] Transform _hairStyleDisplayContainer = null;
    /// <summary>
    /// Filled in Awake. Each renderer's own GameObject is toggled, unlike ears and tails.
    /// </summary>
    [HideInInspector] public MeshRenderer[] _hairStyles = null;
    public GameObject _helmHair = null;

    private int _setHairIndex;
    /// <summary>
    /// Wraps against _hairStyles, so it needs Awake to have run.
    /// </summary>
    public int _SetHairIndex
    {
        get
        {
            return _setHairIndex;
        }
        set
        {
            if (value < 0)
                value = _hairStyles.Length - 1;
            if (value >= _hairStyles.Length)
                value = 0;

            _setHairIndex = value;
        }
    }
    /// <summary>
    /// Hue written to the chosen hair material only when _hairHueIsBodyHue is false. The other
    /// colour floats are left alone.
    /// </summary>
    public float _setHairStyleHue = 0;
    public bool _hairHueIsBodyHue = false;

    [Header("Misc Objects")]
    [SerializeField] Transform _miscDisplayContainer = null;
    /// <summary>
    /// Filled in Awake; only the chosen entry's GameObject stays active.
    /// </summary>
    [HideInInspector] public MeshRenderer[] _miscDisplays;

    private int _setMiscIndex;
    /// <summary>
    /// Wraps against _miscDisplays, so it needs Awake to have run.
    /// </summary>
    public int _SetMiscIndex
    {

        get
        {
            return _setMiscIndex;
        }
        set
        {
            if (value < 0)
                value = _miscDisplays.Length - 1;
            if (value >= _miscDisplays.Length)
                value = 0;


            _setMiscIndex = value;
        }
    }
    /// <summary>
    /// Applied as hue only to the chosen misc renderer in Apply_MiscDisplay.
    /// </summary>
    public float _setMiscHue = 0;
    public ColorAdjustShader_Profile _setMiscColorProfile;

    [Header("Tails")]
    [SerializeField] Transform _tailDisplayContainer = null;
    /// <summary>
    /// Filled in Awake. Each renderer's parent object is what gets toggled.
    /// </summary>
    [HideInInspector] public SkinnedMeshRenderer[] _tailDisplays = null;

    private int _setTailIndex;
    /// <summary>
    /// Wraps against _tailDisplays, so it needs Awake to have run.
    /// </summary>
    public int _SetTailIndex
    {
        get
        {
            return _setTailIndex;
        }
        set
        {
            if (value < 0)
                value = _tailDisplays.Length - 1;
            if (value >= _tailDisplays.Length)
                value = 0;


            _setTailIndex = value;
        }
    }
    /// <summary>
    /// When true the tail copies the body colour floats; otherwise its material keeps its own
    /// colour settings.
    /// </summary>
    [SerializeField] bool _tailIsBodyColor = false;

    private void Awake()
    {
        // Passing true includes inactive children. Unselected parts are deactivated, so without it
        // they would drop out of the arrays after the first apply.
        _earDisplays = _earDisplayContainer.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        _hairStyles = _hairStyleDisplayContainer.GetComponentsInChildren<MeshRenderer>(true);
        _tailDisplays = _tailDisplayContainer.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        _miscDisplays = _miscDisplayContainer.GetComponentsInChildren<MeshRenderer>(true);

        _raceAnimator = GetComponentInChildren<Animator>();
    }

    void Start()
    {
        // Runs once, so later changes to _bottomWeight do not re-pick the sheathed dagger.
        Init_LightMeleeVisualSetting();
    }

    void Update()
    {
        // Blink, alternate idle and expression each run every frame. The expression handler also
        // advances its own timers here.
        Handle_CharacterBlinkEffect();
        Handle_CharacterAltIdle();
        Handle_CharacterExpression();

        _baseBoobMesh.enabled = _displayBoobs;
        _armorBoobMesh.enabled = _displayBoobs;

        // The layer 6 state is requested every frame with a zero-length transition rather than
        // only on change, so it follows _usingBoobLockArmor at once.
        if (_usingBoobLockArmor)
            _raceAnimator.CrossFade("Boob_Armor", 0, 6);
        else
            _raceAnimator.CrossFade("Empty", 0, 6);
    }

    //Character Face
    private void Handle_CharacterExpression()
    {
        // Each element is the renderer's own material instance, so setting mainTexture takes
        // effect without assigning the array back.
        Material[] matArray = _faceMesh.materials;

        // Picks the texture for the current condition from the eye set at _setEyeIndex. An enum
        // value with no case leaves the last texture in place.
        switch (_currentEyeCondition)
        {
            case EyeCondition.Center:
                matArray[0].mainTexture = _scriptablePlayerRace._eyeTextures[_setEyeIndex]._center;
                break;
            case EyeCondition.Up:
                matArray[0].mainTexture = _scriptablePlayerRace._eyeTextures[_setEyeIndex]._up;
                break;
            case EyeCondition.Down:
                matArray[0].mainTexture = _scriptablePlayerRace._eyeTextures[_setEyeIndex]._down;
                break;
            case EyeCondition.Left:
                matArray[0].mainTexture = _scriptablePlayerRace._eyeTextures[_setEyeIndex]._left;
                break;
            case EyeCondition.Right:
                matArray[0].mainTexture = _scriptablePlayerRace._eyeTextures[_setEyeIndex]._right;
                break;
            case EyeCondition.Hurt:
                matArray[0].mainTexture = _scriptablePlayerRace._eyeTextures[_setEyeIndex]._hurt;
                break;
            case EyeCondition.Happy:
                matArray[0].mainTexture = _scriptablePlayerRace._eyeTextures[_setEyeIndex]._happy;
                break;
            case EyeCondition.Pissed:
                matArray[0].mainTexture = _scriptablePlayerRace._eyeTextures[_setEyeIndex]._pissed;
                break;
        }

        switch (_currentMouthCondition)
        {
            case MouthCondition.Closed:
                matArray[1].mainTexture = _scriptablePlayerRace._mouthTextures[_setMouthIndex]._closed;
                break;
            case MouthCondition.Open:
                matArray[1].mainTexture = _scriptablePlayerRace._mouthTextures[_setMouthIndex]._open;
                break;
            case MouthCondition.Hurt:
                matArray[1].mainTexture = _scriptablePlayerRace._mouthTextures[_setMouthIndex]._hurt;
                break;
            case MouthCondition.Happy:
                matArray[1].mainTexture = _scriptablePlayerRace._mouthTextures[_setMouthIndex]._happy;
                break;
            case MouthCondition.Pissed:
                matArray[1].mainTexture = _scriptablePlayerRace._mouthTextures[_setMouthIndex]._pissed;
                break;
        }

        // Timers advance only for finite conditions and only until they reach their duration.
        if (_currentEyeConditionBuffer < _eyeConditionBuffer && !_eyeConditionIsInfinite)
            _currentEyeConditionBuffer += Time.deltaTime;
        if (_currentMouthConditionBuffer < _mouthConditionBuffer && !_mouthConditionIsInfinite)
            _currentMouthConditionBuffer += Time.deltaTime;

        // Reverts a finite expression once its time is up. For example, Set_EyeCondition(Happy,
        // 1.5) counts up over frames to 1.5 and then switches to Center. The switch above runs
        // first, so the Center texture appears on the next frame. The buffers start at 0 with a
        // duration of 0, so the default state is already at rest.
        if (!_eyeConditionIsInfinite && _currentEyeConditionBuffer >= _eyeConditionBuffer && _currentEyeCondition != EyeCondition.Center)
            _currentEyeCondition = EyeCondition.Center;

        if (!_mouthConditionIsInfinite && _currentMouthConditionBuffer >= _mouthConditionBuffer && _currentMouthCondition != MouthCondition.Closed)
            _currentMouthCondition = MouthCondition.Closed;
    }

    //Character Blink
    private void ResetRestBlink() => _restBlink = false;

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so 50 of the 1200 values (about 4.2%) start
    /// a blink on a given frame. The shape jumps to 100 and the Lerp below eases it back; at 60 fps
    /// the factor is about 0.16, so the same frame already drops it to about 84. The next blink
    /// waits a random 0.1 to 4.85 seconds.
    /// </summary>
    private void Handle_CharacterBlinkEffect()
    {
        if (!_restBlink)
        {
            if (Random.Range(0, 1200) >= 1150)
            {
                _faceMesh.SetBlendShapeWeight(0, 100);
                Invoke("ResetRestBlink", Random.Range(0.1f, 4.85f));
                _restBlink = true;
            }
        }

        // Runs every frame, blinking or not, so the eyelid keeps easing toward open.
        _faceMesh.SetBlendShapeWeight(0, Mathf.Lerp(_faceMesh.GetBlendShapeWeight(0), 0, 9.5f * Time.deltaTime));
    }

    //Alt Idle
    private void ResetIdleAlt() => _isIdleAnim = true;

    private void Handle_CharacterAltIdle()
    {
        // Only on a full player: skipped for the local player while it has an action in progress,
        // or whenever its combat component reports an air attack. Player._mainPlayer is read only
        // in the local case.
        if (GetComponentInParent<PlayerVisual>())
        {
            PlayerVisual _visual = GetComponentInParent<PlayerVisual>();
            if (_visual.isLocalPlayer && Player._mainPlayer._currentPlayerAction != PlayerAction.Null)
                return;

            PlayerCombat _combat = GetComponentInParent<PlayerCombat>();
            if (_combat._isAirAttacked)
                return;
        }

        if (!_isIdleAnim)
            return;

        // Same roughly 4.2% roll per frame as blinking. While the animator reports movement it
        // returns without clearing _isIdleAnim, so the roll is tried again next frame.
        if (Random.Range(0, 1200) >= 1150)
        {
            if (GetComponentInChildren<Animator>().GetBool("_inMovement"))
                return;

            // Plays "Idle_02" on layer 0 with a 0.12 s blend, then blocks further alternate idles
            // for a random 6.85 to 20.25 seconds.
            GetComponentInChildren<Animator>().CrossFade("Idle_02", 0.12f, 0);
            _isIdleAnim = false;
            Invoke("ResetIdleAlt", Random.Range(6.85f, 20.25f));
        }
    }

    /// <summary>
    /// Pushes all appearance settings onto the model. Skin textures and colour go first because the
    /// arm, feet and part colours below read them back from _baseBodyMesh.material. Both leg slots
    /// get the same leg texture. The array is assigned back after the colour loop.
    /// </summary>
    public void Apply_CharacterDisplay()
    {
        Material[] _bodyMatArray = _baseBodyMesh.materials;
        _bodyMatArray[_scriptablePlayerRace._headMaterialIndex].mainTexture = _scriptablePlayerRace._skinTextureGroups[_setTextureIndex]._headTexture;
        _bodyMatArray[_scriptablePlayerRace._bodyMaterialIndex].mainTexture = _scriptablePlayerRace._skinTextureGroups[_setTextureIndex]._bodyTexture;
        _bodyMatArray[_scriptablePlayerRace._upperLegMaterialIndex].mainTexture = _scriptablePlayerRace._skinTextureGroups[_setTextureIndex]._legTexture;
        _bodyMatArray[_scriptablePlayerRace._lowerLegMaterialIndex].mainTexture = _scriptablePlayerRace._skinTextureGroups[_setTextureIndex]._legTexture;
        _baseArmMesh.material.mainTexture = _scriptablePlayerRace._skinTextureGroups[_setTextureIndex]._bodyTexture;
        _baseFeetMesh.material.mainTexture = _scriptablePlayerRace._skinTextureGroups[_setTextureIndex]._legTexture;

        // Every body material, head included, gets the same profile values.
        foreach (Material _mat in _bodyMatArray)
        {
            _mat.SetFloat(_HUE, _setSkinColorProfile._hue);
            _mat.SetFloat(_BRIGHTNESS, _setSkinColorProfile._brightness);
            _mat.SetFloat(_CONTRAST, _setSkinColorProfile._contrast);
            _mat.SetFloat(_SATURATION, _setSkinColorProfile._saturation);
        }

        _baseBodyMesh.materials = _bodyMatArray;

        //Global Character Appearance
        _baseArmMesh.material.SetFloat(_HUE, _baseBodyMesh.material.GetFloat(_HUE));
        _baseArmMesh.material.SetFloat(_BRIGHTNESS, _baseBodyMesh.material.GetFloat(_BRIGHTNESS));
        _baseArmMesh.material.SetFloat(_CONTRAST, _baseBodyMesh.material.GetFloat(_CONTRAST));
        _baseArmMesh.material.SetFloat(_SATURATION, _baseBodyMesh.material.GetFloat(_SATURATION));

        _baseFeetMesh.material.SetFloat(_HUE, _baseBodyMesh.material.GetFloat(_HUE));
        _baseFeetMesh.material.SetFloat(_BRIGHTNESS, _baseBodyMesh.material.GetFloat(_BRIGHTNESS));
        _baseFeetMesh.material.SetFloat(_CONTRAST, _baseBodyMesh.material.GetFloat(_CONTRAST));
        _baseFeetMesh.material.SetFloat(_SATURATION, _baseBodyMesh.material.GetFloat(_SATURATION));

        //Handle Character Mods
        //Apply Body Morph
        Apply_MorphBlendshape();
        //Apply Boobs
        Apply_BoobMaterial();
        //Apply Ears
        Apply_EarDisplay();
        //Apply Hair
        Apply_HairDisplay();
        //Apply Misc
        Apply_MiscDisplay();
        //Apply Tail
        Apply_TailDisplay();
        //Handle Dynamic Bones
        Apply_DynamicBoneControl();
    }

    /// <summary>
    /// Copies the four colour floats from the base body's first material, so it gives correct
    /// results only after Apply_CharacterDisplay has coloured the body.
    /// </summary>
    private void Copy_BodyColor(Material _targetMat)
    {
        Material _bodyMat = _baseBodyMesh.material;
        _targetMat.SetFloat(_HUE, _bodyMat.GetFloat(_HUE));
        _targetMat.SetFloat(_BRIGHTNESS, _bodyMat.GetFloat(_BRIGHTNESS));
        _targetMat.SetFloat(_CONTRAST, _bodyMat.GetFloat(_CONTRAST));
        _targetMat.SetFloat(_SATURATION, _bodyMat.GetFloat(_SATURATION));
    }

    /// <summary>
    /// Body blendshapes 0 to 3 take belly, bottom, torso and muzzle weights. The armour body mesh
    /// uses the same order so the overlay follows the body shape. The face mesh gets the muzzle
    /// weight on shape 1, since shape 0 is the blink.
    /// </summary>
    private void Apply_MorphBlendshape()
    {
        if (_isCharacterCreationDisplay)
            return;

        _baseBodyMesh.SetBlendShapeWeight(0, _bellyWeight);
        _baseBodyMesh.SetBlendShapeWeight(1, _bottomWeight);
        _baseBodyMesh.SetBlendShapeWeight(2, _torsoWeight);
        _baseBodyMesh.SetBlendShapeWeight(3, _muzzleWeight);
        _faceMesh.SetBlendShapeWeight(1, _muzzleWeight);

        _armorBodyMesh.SetBlendShapeWeight(0, _bellyWeight);
        _armorBodyMesh.SetBlendShapeWeight(1, _bottomWeight);
        _armorBodyMesh.SetBlendShapeWeight(2, _torsoWeight);
        _armorBodyMesh.SetBlendShapeWeight(3, _muzzleWeight);

        _baseArmMesh.SetBlendShapeWeight(0, _armWeight);
        _armorArmMesh.SetBlendShapeWeight(0, _armWeight);
        _robeSkirtMesh.SetBlendShapeWeight(0, _bottomWeight);

        _baseBoobMesh.SetBlendShapeWeight(0, _boobWeight);
        _armorBoobMesh.SetBlendShapeWeight(0, _boobWeight);
    }

    /// <summary>
    /// Uses the body texture of the current skin group and copies the body colour. It is skipped
    /// entirely while the boob meshes are hidden.
    /// </summary>
    private void Apply_BoobMaterial()
    {
        if (!_displayBoobs)
            return;

        _baseBoobMesh.material.mainTexture = _scriptablePlayerRace._skinTextureGroups[_setTextureIndex]._bodyTexture;
        Copy_BodyColor(_baseBoobMesh.material);
    }

    /// <summary>
    /// Activates only the parent of the chosen ear renderer. The skin group's ear texture is
    /// applied only if it has one; otherwise the ear keeps its own texture and just takes the body
    /// colour.
    /// </summary>
    private void Apply_EarDisplay()
    {
        if (_earDisplays.Length == 0)
            return;

        for (int i = 0; i < _earDisplays.Length; i++)
            _earDisplays[i].transform.parent.gameObject.SetActive(i == _SetEarIndex);

        SkinnedMeshRenderer _earRender = _earDisplays[_setEarIndex];
        // Unity's bool conversion of the renderer is false for destroyed objects as well as null
        // entries.
        if (!_earRender)
            return;

        Texture _earTexture = _scriptablePlayerRace._skinTextureGroups[_setTextureIndex]._earTexture;
        if (_earTexture)
            _earRender.material.mainTexture = _earTexture;

        Copy_BodyColor(_earRender.material);
    }

    /// <summary>
    /// Colours the chosen hair first, then shows only that style. Body-hue mode copies all four
    /// colour floats, while the other mode sets hue alone.
    /// </summary>
    private void Apply_HairDisplay()
    {
        if (_hairStyles.Length == 0)
            return;

        MeshRenderer _hairRender = _hairStyles[_setHairIndex];
        if (_hairHueIsBodyHue)
            Copy_BodyColor(_hairRender.material);
        else
            _hairRender.material.SetFloat(_HUE, _setHairStyleHue);

        for (int i = 0; i < _hairStyles.Length; i++)
            _hairStyles[i].gameObject.SetActive(i == _setHairIndex);
    }

    /// <summary>
    /// Sets only the hue of the chosen misc piece, then shows only that piece.
    /// </summary>
    private void Apply_MiscDisplay()
    {
        if (_miscDisplays.Length == 0)
            return;

        MeshRenderer _miscRender = _miscDisplays[_setMiscIndex];
        _miscRender.material.SetFloat(_HUE, _setMiscHue);

        for (int i = 0; i < _miscDisplays.Length; i++)
            _miscDisplays[i].gameObject.SetActive(i == _setMiscIndex);
    }

    /// <summary>
    /// Shows only the chosen tail's parent, applies the skin group's tail texture when one exists,
    /// and copies the body colour only when _tailIsBodyColor is set.
    /// </summary>
    private void Apply_TailDisplay()
    {
        if (_tailDisplays.Length == 0)
            return;

        for (int i = 0; i < _tailDisplays.Length; i++)
            _tailDisplays[i].transform.parent.gameObject.SetActive(i == _setTailIndex);

        SkinnedMeshRenderer _tailRender = _tailDisplays[_setTailIndex];

        Texture _tailTexture = _scriptablePlayerRace._skinTextureGroups[_setTextureIndex]._tailTexture;
        if (_tailTexture)
            _tailRender.material.mainTexture = _tailTexture;

        if (_tailIsBodyColor)
            Copy_BodyColor(_tailRender.material);
    }

    /// <summary>
    /// A weight of 45 or more turns the jiggle bones on. For example, _bottomWeight 50 enables both
    /// ass bones, while 44.9 disables them.
    /// </summary>
    private void Apply_DynamicBoneControl()
    {
        if (_isCharacterCreationDisplay)
            return;

        _assDynamicBones[0].enabled = _bottomWeight >= 45;
        _assDynamicBones[1].enabled = _bottomWeight >= 45;
        _bellyDynamicBone[0].enabled = _bellyWeight >= 45;
    }

    /// <summary>
    /// Returns the face to rest and clears both infinite flags. The timers are left as they were,
    /// so the restored state simply stays.
    /// </summary>
    public void Reset_Expression()
    {
        _eyeConditionIsInfinite = false;
        _mouthConditionIsInfinite = false;

        _currentEyeCondition = EyeCondition.Center;
        _currentMouthCondition = MouthCondition.Closed;
    }

    /// <summary>
    /// A time of zero or less, including negatives clamped to 0, makes the condition infinite. For
    /// example, (Hurt, 0.5) shows Hurt and reverts to Center after 0.5 s, while (Pissed, 0) holds
    /// until cleared. The countdown restarts from 0 on every call.
    /// </summary>
    public void Set_EyeCondition(EyeCondition _eyeCondition, float _time)
    {
        if (_time <= 0)
            _time = 0;

        _eyeConditionIsInfinite = _time <= 0;

        _currentEyeCondition = _eyeCondition;

        _eyeConditionBuffer = _time;
        _currentEyeConditionBuffer = 0;
    }

    /// <summary>
    /// Same rules as Set_EyeCondition, except the mouth reverts to Closed.
    /// </summary>
    public void Set_MouthCondition(MouthCondition _mouthCondition, float _time)
    {
        if (_time <= 0)
            _time = 0;

        _mouthConditionIsInfinite = _time <= 0;


        _currentMouthCondition = _mouthCondition;

        _mouthConditionBuffer = _time;
        _currentMouthConditionBuffer = 0;
    }

    /// <summary>
    /// Only exact types match the GetType checks, so a subclass of a helm, chestpiece or leggings
    /// changes nothing here. Dyeable armour starts from the default dye and non-dyeable armour from
    /// its own colour params. A slot dye, when present, overrides the start colour for that slot.
    /// The material arrays are edited in place and not assigned back. FindRenders on RenderModify
    /// runs after every call, whichever branch was taken.
    /// </summary>
    public void Apply_ArmorDisplay(ScriptableArmor _scriptArmor)
    {
        ScriptablePlayerRace _raceFile = _scriptablePlayerRace;

        // All four slot dyes are looked up on every call, even though only the slot matching the
        // armour type is used.
        _helmDye = GameManager._current._statLogics._armorDyes[_helmDyeIndex];
        _chestDye = GameManager._current._statLogics._armorDyes[_chestDyeIndex];
        _legsDye = GameManager._current._statLogics._armorDyes[_legsDyeIndex];
        _capeDye = GameManager._current._statLogics._armorDyes[_capeDyeIndex];

        Material[] matArray = _armorBodyMesh.materials;
        Material[] _feetMatArray = _armorFeetMesh.materials;
        Material[] _boobMatArray = _armorBoobMesh.materials;

        float _hue;
        float _sat;
        float _bright;
        float _cont;

        if (_scriptArmor._canDyeArmor)
        {
            _hue = GameManager._current._statLogics._defaultArmorDye._dyeParams._hue;
            _sat = GameManager._current._statLogics._defaultArmorDye._dyeParams._saturation;
            _bright = GameManager._current._statLogics._defaultArmorDye._dyeParams._brightness;
            _cont = GameManager._current._statLogics._defaultArmorDye._dyeParams._contrast;
        }
        else
        {
            _hue = _scriptArmor._colorAdjustParams._hue;
            _sat = _scriptArmor._colorAdjustParams._saturation;
            _bright = _scriptArmor._colorAdjustParams._brightness;
            _cont = _scriptArmor._colorAdjustParams._contrast;
        }


        if (_scriptArmor.GetType() == typeof(ScriptableHelm))
        {
            ScriptableHelm _scriptHelm = (ScriptableHelm)_scriptArmor;

            // The dye overrides only when the armour allows dyeing and the slot has a dye object.
            if (_scriptArmor._canDyeArmor && _helmDye)
            {
                _hue = _helmDye._dyeParams._hue;
                _sat = _helmDye._dyeParams._saturation;
                _bright = _helmDye._dyeParams._brightness;
                _cont = _helmDye._dyeParams._contrast;
            }

            // Hides every helm, then shows and colours only the one at _helmIndex, so a single
            // helm is visible at a time.
            foreach (GameObject _helmObject in _helms._displayArray)
                _helmObject.SetActive(false);

            _helms._displayArray[_scriptHelm._helmIndex].SetActive(true);
            MeshRenderer _helmRender = _helms._displayArray[_scriptHelm._helmIndex].GetComponent<MeshRenderer>();

            _helmRender.material.SetFloat(_HUE, _hue);
            _helmRender.material.SetFloat(_BRIGHTNESS, _bright);
            _helmRender.material.SetFloat(_CONTRAST, _cont);
            _helmRender.material.SetFloat(_SATURATION, _sat);
        }


        if (_scriptArmor.GetType() == typeof(ScriptableChestpiece))
        {
            ScriptableChestpiece _scriptChestpiece = (ScriptableChestpiece)_scriptArmor;

            if (_scriptArmor._canDyeArmor && _chestDye)
            {
                _hue = _chestDye._dyeParams._hue;
                _sat = _chestDye._dyeParams._saturation;
                _bright = _chestDye._dyeParams._brightness;
                _cont = _chestDye._dyeParams._contrast;
            }


            // Update reads this flag every frame to pick the layer 6 state.
            _usingBoobLockArmor = _scriptChestpiece._lockBoobs;

            if (_scriptChestpiece._disableJiggleBoobBones)
            {
                _boobDynamicBones[0].enabled = false;
                _boobDynamicBones[1].enabled = false;
            }
            else
            {
                _boobDynamicBones[0].enabled = true;
                _boobDynamicBones[1].enabled = true;
            }

            // The chest texture covers the overlay's body slot and the boob overlay slot 0, both
            // with the same colour.
            matArray[_raceFile._bodyMaterialIndex].mainTexture = _scriptArmor._armorTexture;
            matArray[_raceFile._bodyMaterialIndex].SetFloat(_HUE, _hue);
            matArray[_raceFile._bodyMaterialIndex].SetFloat(_SATURATION, _sat);
            matArray[_raceFile._bodyMaterialIndex].SetFloat(_BRIGHTNESS, _bright);
            matArray[_raceFile._bodyMaterialIndex].SetFloat(_CONTRAST, _cont);

            _boobMatArray[0].mainTexture = _scriptArmor._armorTexture;
            _boobMatArray[0].SetFloat(_HUE, _hue);
            _boobMatArray[0].SetFloat(_SATURATION, _sat);
            _boobMatArray[0].SetFloat(_BRIGHTNESS, _bright);
            _boobMatArray[0].SetFloat(_CONTRAST, _cont);

            // Without _textureArms, the arm overlay keeps whatever texture it had before.
            if (_scriptChestpiece._textureArms)
            {
                _armorArmMesh.material.mainTexture = _scriptArmor._armorTexture;
                _armorArmMesh.material.SetFloat(_HUE, _hue);
                _armorArmMesh.material.SetFloat(_SATURATION, _sat);
                _armorArmMesh.material.SetFloat(_BRIGHTNESS, _bright);
                _armorArmMesh.material.SetFloat(_CONTRAST, _cont);
            }


            //Apply Neck Collar
            if (_scriptChestpiece._neckCollarMesh != null)
            {
                // A chestpiece without a collar mesh hides the collar object.
                _neckCollarMesh.gameObject.SetActive(true);
                _neckCollarMesh.mesh = _scriptChestpiece._neckCollarMesh;
            }
            else
                _neckCollarMesh.gameObject.SetActive(false);

            //Apply Robe Skirt Script
            if (_scriptChestpiece._useRobeSkirt)
            {
                // The robe also paints the upper leg overlay slot with the chest texture. While
                // the robe is active, the leggings branch and Remove_LeggingsDisplay leave that
                // slot alone.
                _robeSkirtObject.SetActive(true);
                _robeSkirtMesh.material.mainTexture = _scriptArmor._armorTexture;
                _robeSkirtMesh.material.SetFloat(_HUE, _hue);
                _robeSkirtMesh.material.SetFloat(_SATURATION, _sat);
                _robeSkirtMesh.material.SetFloat(_BRIGHTNESS, _bright);
                _robeSkirtMesh.material.SetFloat(_CONTRAST, _cont);

                matArray[_raceFile._upperLegMaterialIndex].mainTexture = _scriptArmor._armorTexture;
                matArray[_raceFile._upperLegMaterialIndex].SetFloat(_HUE, _hue);
                matArray[_raceFile._upperLegMaterialIndex].SetFloat(_SATURATION, _sat);
                matArray[_raceFile._upperLegMaterialIndex].SetFloat(_BRIGHTNESS, _bright);
                matArray[_raceFile._upperLegMaterialIndex].SetFloat(_CONTRAST, _cont);
            }
            else
                _robeSkirtObject.SetActive(false);

            // Left shows element 0 only and Right shows element 1 only.
            switch (_scriptChestpiece._shoulderPadDisplayType)
            {
                case ScriptableChestpiece.ShoulderPadDisplayType.None:
                    _shoulderPadRenders[0].gameObject.SetActive(false);
                    _shoulderPadRenders[1].gameObject.SetActive(false);
                    break;
                case ScriptableChestpiece.ShoulderPadDisplayType.Both:
                    _shoulderPadRenders[0].gameObject.SetActive(true);
                    _shoulderPadRenders[1].gameObject.SetActive(true);
                    break;
                case ScriptableChestpiece.ShoulderPadDisplayType.Left:
                    _shoulderPadRenders[0].gameObject.SetActive(true);
                    _shoulderPadRenders[1].gameObject.SetActive(false);
                    break;
                case ScriptableChestpiece.ShoulderPadDisplayType.Right:
                    _shoulderPadRenders[0].gameObject.SetActive(false);
                    _shoulderPadRenders[1].gameObject.SetActive(true);
                    break;
            }



            // Mesh and texture are swapped only when the chestpiece has a pad mesh; otherwise the
            // active pads keep their previous mesh. No colour floats are applied to the pads.
            if (_scriptChestpiece._shoulderpadMesh)
            {
                _shoulderPadRenders[0].mesh = _scriptChestpiece._shoulderpadMesh;
                _shoulderPadRenders[1].mesh = _scriptChestpiece._shoulderpadMesh;

                _shoulderPadRenders[0].GetComponent<MeshRenderer>().material.mainTexture = _scriptChestpiece._shoulderpadTexture;
                _shoulderPadRenders[1].GetComponent<MeshRenderer>().material.mainTexture = _scriptChestpiece._shoulderpadTexture;
            }
        }


        if (_scriptArmor.GetType() == typeof(ScriptableLeggings))
        {
            ScriptableLeggings _scriptLegs = (ScriptableLeggings)_scriptArmor;
            // Cached so a later chestpiece removal can reapply these leggings.
            _cachedLegs = _scriptArmor;

            if (_scriptArmor._canDyeArmor && _legsDye)
            {
                _hue = _legsDye._dyeParams._hue;
                _sat = _legsDye._dyeParams._saturation;
                _bright = _legsDye._dyeParams._brightness;
                _cont = _legsDye._dyeParams._contrast;
            }


            // Leggings marked upper-leg-only leave the lower leg slot untouched.
            if (!_scriptLegs._textureUpperLegOnly)
            {
                matArray[_scriptablePlayerRace._lowerLegMaterialIndex].mainTexture = _scriptArmor._armorTexture;
                matArray[_scriptablePlayerRace._lowerLegMaterialIndex].SetFloat(_HUE, _hue);
                matArray[_scriptablePlayerRace._lowerLegMaterialIndex].SetFloat(_SATURATION, _sat);
                matArray[_scriptablePlayerRace._lowerLegMaterialIndex].SetFloat(_BRIGHTNESS, _bright);
                matArray[_scriptablePlayerRace._lowerLegMaterialIndex].SetFloat(_CONTRAST, _cont);
            }

            // Applying a robe chestpiece before leggings keeps the robe texture on the upper legs,
            // because this check fails while the skirt is active.
            if (!_robeSkirtObject.activeInHierarchy)
            {
                matArray[_scriptablePlayerRace._upperLegMaterialIndex].mainTexture = _scriptArmor._armorTexture;
                matArray[_scriptablePlayerRace._upperLegMaterialIndex].SetFloat(_HUE, _hue);
                matArray[_scriptablePlayerRace._upperLegMaterialIndex].SetFloat(_SATURATION, _sat);
                matArray[_scriptablePlayerRace._upperLegMaterialIndex].SetFloat(_BRIGHTNESS, _bright);
                matArray[_scriptablePlayerRace._upperLegMaterialIndex].SetFloat(_CONTRAST, _cont);
            }

            if (_scriptLegs._textureFeet)
            {
                _feetMatArray[0].mainTexture = _scriptArmor._armorTexture;
                _feetMatArray[0].SetFloat(_HUE, _hue);
                _feetMatArray[0].SetFloat(_SATURATION, _sat);
                _feetMatArray[0].SetFloat(_BRIGHTNESS, _bright);
                _feetMatArray[0].SetFloat(_CONTRAST, _cont);
            }
        }

        GetComponent<RenderModify>().FindRenders();
    }

    /// <summary>
    /// Routes to the matching removal by exact type; any other armour type does nothing.
    /// </summary>
    public void Remove_ArmorDisplay(ScriptableArmor _scriptArmor)
    {
        if (_scriptArmor.GetType() == typeof(ScriptableHelm))
            Remove_HelmDisplay();

        if (_scriptArmor.GetType() == typeof(ScriptableChestpiece))
            Remove_ChestPieceDisplay();

        if (_scriptArmor.GetType() == typeof(ScriptableLeggings))
            Remove_LeggingsDisplay();
    }

    /// <summary>
    /// Hides all helms without changing their materials.
    /// </summary>
    public void Remove_HelmDisplay()
    {
        foreach (GameObject _helmObject in _helms._displayArray)
            _helmObject.SetActive(false);
    }

    /// <summary>
    /// Clears the chest overlays and hides the robe, collar and pads. Because the robe is now
    /// inactive, reapplying the cached leggings lets them cover the upper leg slot the robe had
    /// held. That reapply also re-resolves the dyes and calls FindRenders. With no cached leggings,
    /// both leg slots are cleared instead.
    /// </summary>
    public void Remove_ChestPieceDisplay()
    {
        Material[] _armorBodyMat = _armorBodyMesh.materials;
        Material[] _boobMatArray = _armorBoobMesh.materials;
        ScriptablePlayerRace _raceFile = _scriptablePlayerRace;

        _armorBodyMat[_raceFile._bodyMaterialIndex].mainTexture = _clearTexture;
        _armorArmMesh.material.mainTexture = _clearTexture;
        _boobMatArray[0].mainTexture = _clearTexture;
        _robeSkirtObject.SetActive(false);
        _neckCollarMesh.gameObject.SetActive(false);
        _shoulderPadRenders[0].gameObject.SetActive(false);
        _shoulderPadRenders[1].gameObject.SetActive(false);

        if (_cachedLegs)
            Apply_ArmorDisplay(_cachedLegs);
        else
        {
            _armorBodyMat[_raceFile._lowerLegMaterialIndex].mainTexture = _clearTexture;
            _armorBodyMat[_raceFile._upperLegMaterialIndex].mainTexture = _clearTexture;
        }

        // Restores the free boob state whatever the chestpiece had set.
        _usingBoobLockArmor = false;
        _boobDynamicBones[0].enabled = true;
        _boobDynamicBones[1].enabled = true;
    }

    /// <summary>
    /// Clears the lower leg and feet slots, and the upper leg only when no robe holds it. Dropping
    /// the cache keeps a later chestpiece removal from bringing these leggings back.
    /// </summary>
    public void Remove_LeggingsDisplay()
    {
        Material[] _matArray = _armorBodyMesh.materials;
        Material[] _feetMatArray = _armorFeetMesh.materials;
        ScriptablePlayerRace _raceFile = _scriptablePlayerRace;

        _matArray[_raceFile._lowerLegMaterialIndex].mainTexture = _clearTexture;

        if (!_robeSkirtObject.activeInHierarchy)
            _matArray[_raceFile._upperLegMaterialIndex].mainTexture = _clearTexture;

        _feetMatArray[0].mainTexture = _clearTexture;
        _cachedLegs = null;
    }

    /// <summary>
    /// Picks the sheathed light weapon mesh by bottom weight: at most -20 skinny, from above -20 to
    /// below 90 medium, 90 and above fat. The chosen renderer goes into slot 0 of the sheathed list.
    /// All three start hidden, and only _bottomWeight at Start counts.
    /// </summary>
    void Init_LightMeleeVisualSetting()
    {
        _sheathedDagger_skinny.SetActive(false);
        _sheathedDagger_med.SetActive(false);
        _sheathedDagger_fat.SetActive(false);

        //Light With Lean Tallman: Skinny
        if (_bottomWeight <= -20)
        {
            _sheathedDagger_med.SetActive(false);
            _sheathedDagger_fat.SetActive(false);
            // With the default _bottomWeight of 0, the middle branch runs and the medium dagger
            // renderer fills slot 0.
            _sheathedWeaponRenders[0] = _sheathedDagger_skinny.GetComponent<MeshRenderer>();
        }
        //Light With Average Height: Avg
        if (_bottomWeight > -20 && _bottomWeight < 90)
        {
            _sheathedDagger_skinny.SetActive(false);
            _sheathedDagger_fat.SetActive(false);
            _sheathedWeaponRenders[0] = _sheathedDagger_med.GetComponent<MeshRenderer>();
        }
        //Light With Fat Body: Fat
        if (_bottomWeight >= 90)
        {
            _sheathedDagger_skinny.SetActive(false);
            _sheathedDagger_med.SetActive(false);
            _sheathedWeaponRenders[0] = _sheathedDagger_fat.GetComponent<MeshRenderer>();
        }
    }

    /// <summary>
    /// A null weapon is ignored. The weapon type's _weaponMeshIndex selects the same slot in both
    /// renderer lists, so the mesh, texture and colour floats land on the matching sheathed and
    /// unsheathed renderers. Slot 0 of the sheathed list is the dagger chosen at Start.
    /// </summary>
    public void Apply_WeaponDisplay(ScriptableWeapon _scriptWeapon)
    {
        if (!_scriptWeapon)
            return;

        //On Animator, HandleLayer, Switch ScriptWeaponAnim
        _scriptWeaponType = _scriptWeapon.weaponType;


        if (_scriptWeapon.weaponMesh)
        {
            MeshFilter _sheathedMeshFilter = _sheathedWeaponRenders[_scriptWeaponType._weaponMeshIndex].GetComponent<MeshFilter>();
            MeshFilter _unsheathedMeshFilter = _unsheathedWeaponRenders[_scriptWeaponType._weaponMeshIndex].GetComponent<MeshFilter>();
            MeleeWeaponTrail _unsheathedTrail = _unsheathedWeaponRenders[_scriptWeaponType._weaponMeshIndex].GetComponent<MeleeWeaponTrail>();

            _sheathedMeshFilter.mesh = _scriptWeapon.weaponMesh;
            _unsheathedMeshFilter.mesh = _scriptWeapon.weaponMesh;

            // Trail colours are copied only if the unsheathed renderer carries a MeleeWeaponTrail.
            if (_unsheathedTrail)
                _unsheathedTrail._colors = _scriptWeapon.trailColors;

            Material _sheathedMat = _sheathedWeaponRenders[_scriptWeaponType._weaponMeshIndex].material;
            Material _unsheathedMat = _unsheathedWeaponRenders[_scriptWeaponType._weaponMeshIndex].material;

            // One chained assignment gives both materials the weapon texture.
            _sheathedMat.mainTexture = _unsheathedMat.mainTexture = _scriptWeapon.weaponTexture;
            _sheathedMat.SetFloat(_HUE, _scriptWeapon._textureColorAdjust._hue);
            _sheathedMat.SetFloat(_BRIGHTNESS, _scriptWeapon._textureColorAdjust._brightness);
            _sheathedMat.SetFloat(_CONTRAST, _scriptWeapon._textureColorAdjust._contrast);
            _sheathedMat.SetFloat(_SATURATION, _scriptWeapon._textureColorAdjust._saturation);

            _unsheathedMat.SetFloat(_HUE, _scriptWeapon._textureColorAdjust._hue);
            _unsheathedMat.SetFloat(_BRIGHTNESS, _scriptWeapon._textureColorAdjust._brightness);
            _unsheathedMat.SetFloat(_CONTRAST, _scriptWeapon._textureColorAdjust._contrast);
            _unsheathedMat.SetFloat(_SATURATION, _scriptWeapon._textureColorAdjust._saturation);
        }
        else
            Debug.LogError("Weapon Display Scriptable Weapon Object does not have a mesh.");

        // The animation request is made even when the mesh was missing. On a full player, the clip
        // depends on the current sheath condition and goes through PlayerVisual on layer 2.
        // Without PlayerCombat, the local Animator plays the sheathe clip on layer 2. A null clip
        // handle is passed as an empty string.
        if (GetComponentInParent<PlayerCombat>())
        {
            PlayerCombat _combat = GetComponentInParent<PlayerCombat>();
            PlayerVisual _playerVisual = GetComponentInParent<PlayerVisual>();

            if (_combat._currentSheathCondition == WeaponSheathCondition.Sheathed)
                _playerVisual.Local_CrossFadeAnim(_scriptWeapon.weaponType._weaponTypeUnsheatheClipHandle ?? "", 0, 2);
            if (_combat._currentSheathCondition == WeaponSheathCondition.Unsheathed)
                _playerVisual.Local_CrossFadeAnim(_scriptWeapon.weaponType._weaponTypeSheatheClipHandle ?? "", 0, 2);
        }
        else
            _raceAnimator.CrossFade(_scriptWeapon.weaponType._weaponTypeSheatheClipHandle ?? "", 0, 2);
    }

    /// <summary>
    /// Only hides the weapon renderers through the PlayerModelAnimManager found in the children;
    /// the meshes and textures stay assigned.
    /// </summary>
    public void Remove_WeaponDisplay()
    {
        PlayerModelAnimManager _playerAnim = GetComponentInChildren<PlayerModelAnimManager>();

        _playerAnim.Hide_SheathedWeaponRenders();
        _playerAnim.Hide_UnsheathedWeaponRenders();
    }
}
