/*
 * Builds a whole test scene in the constructor: the ground and water boxes, a GameManager with its
 * dye list, the race, weapon and armour assets, then the player root with its components,
 * hitboxes, effects and a race model under a rotater. Assets come first because Build_Model reads
 * _race to size the body mesh material slots. The static helpers make named child objects and
 * renderers with placeholder materials and textures, and set private fields by reflection. An
 * object made with a null parent stays at the scene root. The public fields hand the built parts
 * to callers such as Program, which drive them by running frames.
 */
using System;
using System.Linq;
using System.Reflection;
using Mirror;
using UnityEngine;

/// <summary>
/// The engine's part of a scene: builds the game manager, the ground, the water, the assets and the
/// player as its prefab holds them, with private serialized fields set as the engine's loader sets
/// them. Nothing of the game runs until frames do. The example and the tests build through it.
/// </summary>
public class ExampleScene
{
    /// <summary>
    /// Filled by the constructor; callers read these handles instead of searching the scene for the
    /// objects.
    /// </summary>
    public GameManager _gameManager;
    public ScriptablePlayerRace _race;
    public ScriptableWeapon _scepter;
    public ScriptableHelm _helm;
    public ScriptableChestpiece _chestpiece;
    public ScriptableLeggings _leggings;
    public GameObject _player;
    public PlayerRaceModel _raceModel;
    public PlayerModelAnimManager _animManager;

    /// <summary>
    /// Names of GroundType.GroundMaterial in declaration order, so clips and effects built from
    /// this array line up with the enum index, e.g. index 1 is Stone.
    /// </summary>
    private static readonly string[] _groundNames = Enum.GetNames(typeof(GroundType.GroundMaterial));

    public ExampleScene()
    {
        PlayerLoop.Reset();
        // A fixed seed makes any use of UnityEngine.Random during a run repeat from one run to the
        // next.
        UnityEngine.Random.InitState(7);

        // Typed stone ground from x -10 to 20 with water on its far end, untyped ground from -20
        // to -10; the ground's top is at y 0.
        Add_Box("Ground", "Ground", new Vector3(5, -0.5f, 0), new Vector3(30, 1, 40)).AddComponent<GroundType>().groundMaterial = GroundType.GroundMaterial.Stone;
        Add_Box("UntypedGround", "Ground", new Vector3(-15, -0.5f, 0), new Vector3(10, 1, 40));
        // Water spans x 10 to 20 and y 0 to 1, resting on the stone ground's top; Program moves
        // the player to x 15 to stand in it.
        Add_Box("Water", "Water", new Vector3(15, 0.5f, 0), new Vector3(10, 1, 40));

        _gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        // Entry 0 is empty, so a dye index of 0 leaves a piece in the default dye; Program's helm
        // dye index 1 picks the red dye, hue 0.9.
        _gameManager._statLogics._armorDyes = new[] { null, Dye("RedDye", 0.9f), Dye("BlueDye", 0.6f) };
        _gameManager._statLogics._defaultArmorDye = Dye("DefaultDye", 0.5f);

        // Assets are built before the player because Build_Model reads _race when it counts the
        // body material slots.
        Build_Assets();
        _player = Build_Player();
        _animManager = _raceModel.GetComponent<PlayerModelAnimManager>();
    }

    private void Build_Assets()
    {
        // Two of each texture group, so indices 0 and 1, which Program sets, both have textures.
        _race = new ScriptablePlayerRace
        {
            name = "Race",
            _skinTextureGroups = Enumerable.Range(0, 2).Select(i => Texture_Group<SkinTextureGroup>("skin" + i)).ToArray(),
            _eyeTextures = Enumerable.Range(0, 2).Select(i => Texture_Group<EyeTextureGroup>("eyes" + i)).ToArray(),
            _mouthTextures = Enumerable.Range(0, 2).Select(i => Texture_Group<MouthTextureGroup>("mouth" + i)).ToArray(),
            _footstepPitch = 1.2f
        };

        // Program reads weapon slot 1 back after Apply_WeaponDisplay to match _weaponMeshIndex 1,
        // and waits 0.6 s after enabling the melee hitbox, just past _hitboxTime 0.5.
        ScriptableWeaponType _scepterType = new ScriptableWeaponType
        {
            name = "ScepterType",
            _weaponMeshIndex = 1,
            _hitboxTime = 0.5f,
            _weaponTypeSheatheClipHandle = "Scepter_Sheathe",
            _weaponTypeUnsheatheClipHandle = "Scepter_Unsheathe",
            _swingSfx = new AudioClip { name = "scepter_swing" },
            _unsheatheSfx = new AudioClip { name = "scepter_unsheathe" }
        };
        // Three forces and three projectiles, one of each per SwingState value, so a swing index
        // from 0 to 2 is in range for both.
        _scepter = new ScriptableWeapon
        {
            name = "Scepter",
            weaponType = _scepterType,
            weaponMesh = new Mesh { name = "scepter_mesh" },
            weaponTexture = Tex("scepter_texture"),
            _textureColorAdjust = new ColorAdjustShader_Profile { _hue = 0.3f, _saturation = 1, _brightness = 1, _contrast = 1 },
            trailColors = new[] { new Color(1, 0.8f, 0.2f, 1), new Color(1, 0.4f, 0, 0) },
            _weaponForces = new[] { 4f, 6f, 9f },
            // Prefabs are assets, not scene objects, so they stay out of the loop and the physics.
            _weaponProjectiles = Enum.GetNames(typeof(SwingState)).Select(n => Add_Inactive("Projectile_" + n)).ToArray()
        };

        // _helmIndex 1 refers to the second of the two helm objects Build_Model puts in
        // _helms._displayArray.
        _helm = new ScriptableHelm { name = "Helm", _armorTexture = Tex("helm_texture"), _canDyeArmor = true, _helmIndex = 1 };
        _chestpiece = new ScriptableChestpiece
        {
            name = "Robe",
            _armorTexture = Tex("robe_texture"),
            _canDyeArmor = true,
            _lockBoobs = true,
            _disableJiggleBoobBones = true,
            _textureArms = true,
            _useRobeSkirt = true,
            _neckCollarMesh = new Mesh { name = "collar_mesh" },
            _shoulderPadDisplayType = ScriptableChestpiece.ShoulderPadDisplayType.Both,
            _shoulderpadMesh = new Mesh { name = "shoulderpad_mesh" },
            _shoulderpadTexture = Tex("shoulderpad_texture")
        };
        // The leggings carry their own colour adjust, hue 0.7, which Program prints for the lower
        // leg as its own colour rather than a dye.
        _leggings = new ScriptableLeggings
        {
            name = "Leggings",
            _armorTexture = Tex("leggings_texture"),
            _colorAdjustParams = new ColorAdjustShader_Profile { _hue = 0.7f, _saturation = 1, _brightness = 1, _contrast = 1 },
            _textureFeet = true
        };
    }

    /// <summary>
    /// Components go on one root, and the race model is built last under the rotater child, so
    /// turning the rotater turns the model.
    /// </summary>
    private GameObject Build_Player()
    {
        GameObject _root = new GameObject("Player");
        NetworkIdentity _identity = _root.AddComponent<NetworkIdentity>();
        // Marking the identity local makes Player.Start store this player in Player._mainPlayer,
        // which the model scripts read.
        _identity.isServer = _identity.isLocalPlayer = true;
        _root.AddComponent<Player>();
        PlayerCombat _combat = _root.AddComponent<PlayerCombat>();
        // PlayerVisual.Awake finds PlayerModelAnimManager among the root's children, so the model
        // built at the end of this method must be in place before the first frame runs.
        PlayerVisual _visual = _root.AddComponent<PlayerVisual>();
        PlayerSound _sound = _root.AddComponent<PlayerSound>();
        _root.AddComponent<PlayerMove>();
        _root.AddComponent<StatusEntity>();
        _root.AddComponent<PlayerWater>();

        _sound._aSrcGeneral = _root.AddComponent<AudioSource>();
        _sound._aSrcFootstep = _root.AddComponent<AudioSource>();
        _sound._generalSounds = Enumerable.Range(0, 3).Select(i => new AudioClip { name = "general_" + i }).ToArray();
        _sound._airAttackInitSound = new AudioClip { name = "air_attack_init" };
        _sound._waterWalkStep = new AudioClip { name = "water_step" };
        // One footstep clip per ground material, e.g. footstep_Stone at index 1.
        _sound._footstepSounds = _groundNames.Select(n => new AudioClip { name = "footstep_" + n }).ToArray();

        _combat._meleeHitBox = Add_Child<BoxCollider>("MeleeHitBox", _root);
        _combat._meleeHitBox.gameObject.AddComponent<DamageCollider>();
        _combat._meleeJumpHitBox = Add_Child<BoxCollider>("JumpHitBox", _root);
        // Both hitboxes start disabled; the hitbox animation events turn them on and
        // Init_ResetAllHitboxes turns them off.
        _combat._meleeHitBox.enabled = _combat._meleeJumpHitBox.enabled = false;

        _visual._dashEffect = Add_Child<ParticleSystem>("DashEffect", _root);
        // The dash effect starts inactive, and Program checks that PlayDashEffect shows it.
        _visual._dashEffect.gameObject.SetActive(false);
        _visual._knockbackCloudEffect = Add_Child<ParticleSystem>("KnockbackCloud", _root);
        _visual._footstepEffects = _groundNames.Select(n => Add_Child<ParticleSystem>("FootstepEffect_" + n, _root)).ToArray();
        _visual._raceModelRotater = Add_Child<Rotater>("Rotater", _root);

        _raceModel = Build_Model(_visual._raceModelRotater.gameObject);
        return _root;
    }

    /// <summary>
    /// The race model with its meshes, armour, weapon and accessory objects, under the given parent
    /// or on its own (as in a preview) when that is null.
    /// </summary>
    public PlayerRaceModel Build_Model(GameObject _parent)
    {
        // With a null parent the model sits at the scene root, as a preview model does.
        GameObject _modelObject = Add_Child("RaceModel", _parent);
        PlayerRaceModel _model = _modelObject.AddComponent<PlayerRaceModel>();
        _modelObject.AddComponent<RenderModify>();
        _modelObject.AddComponent<Animator>();
        PlayerModelAnimManager _modelEvents = _modelObject.AddComponent<PlayerModelAnimManager>();

        _model._scriptablePlayerRace = _race;
        // One slot past the highest race material index, so every index has a slot, e.g. indices
        // 0, 1, 2 and 3 give four slots.
        int _bodySlots = new[] { _race._headMaterialIndex, _race._bodyMaterialIndex, _race._upperLegMaterialIndex, _race._lowerLegMaterialIndex }.Max() + 1;
        _model._baseBodyMesh = Add_Mesh("Body", _modelObject, _bodySlots);
        _model._baseArmMesh = Add_Mesh("Arms", _modelObject, 1);
        _model._baseBoobMesh = Add_Mesh("Boobs", _modelObject, 1);
        _model._baseFeetMesh = Add_Mesh("Feet", _modelObject, 1);
        _model._armorBodyMesh = Add_Mesh("ArmorBody", _modelObject, _bodySlots);
        _model._armorArmMesh = Add_Mesh("ArmorArms", _modelObject, 1);
        _model._armorBoobMesh = Add_Mesh("ArmorBoobs", _modelObject, 1);
        _model._armorFeetMesh = Add_Mesh("ArmorFeet", _modelObject, 1);
        // Two face materials: Program reads index 0 as the eyes and index 1 as the mouth.
        _model._faceMesh = Add_Mesh("Face", _modelObject, 2);
        _model._robeSkirtMesh = Add_Mesh("RobeSkirt", _modelObject, 1);
        _model._robeSkirtObject = _model._robeSkirtMesh.gameObject;
        _model._neckCollarMesh = Add_Render("NeckCollar", _modelObject).GetComponent<MeshFilter>();
        _model._shoulderPadRenders = new[] { Add_Render("ShoulderPad_L", _modelObject).GetComponent<MeshFilter>(), Add_Render("ShoulderPad_R", _modelObject).GetComponent<MeshFilter>() };

        GameObject _helms = Add_Child("Helms", _modelObject);
        _model._helms = _helms.AddComponent<EquipDisplayArray>();
        // Two helm objects, which a helm index of 0 or 1 selects.
        _model._helms._displayArray = Enumerable.Range(0, 2).Select(i => Add_Render("Helm_" + i, _helms).gameObject).ToArray();

        GameObject _armature = Add_Child("Armature", _modelObject);
        _model._boobDynamicBones = new[] { _armature.AddComponent<DynamicBone>(), _armature.AddComponent<DynamicBone>() };
        _model._assDynamicBones = new[] { _armature.AddComponent<DynamicBone>(), _armature.AddComponent<DynamicBone>() };
        _model._bellyDynamicBone = new[] { _armature.AddComponent<DynamicBone>() };

        _model._sheathedDagger_skinny = Add_Render("Dagger_Skinny", _modelObject).gameObject;
        _model._sheathedDagger_med = Add_Render("Dagger_Med", _modelObject).gameObject;
        _model._sheathedDagger_fat = Add_Render("Dagger_Fat", _modelObject).gameObject;
        // Slot 0 reuses the medium dagger's renderer instead of a new object, so Program's first
        // line prints Dagger_Med for the light weapon slot.
        _model._sheathedWeaponRenders = new[] { _model._sheathedDagger_med.GetComponent<MeshRenderer>(), Add_Render("SheathedWeapon_1", _modelObject) };
        _model._unsheathedWeaponRenders = Enumerable.Range(0, 2).Select(i => Add_Render("UnsheathedWeapon_" + i, _modelObject)).ToArray();
        // Only the unsheathed renders get a trail; Program reads the trail colours from slot 1
        // after applying the weapon.
        foreach (MeshRenderer _render in _model._unsheathedWeaponRenders)
            _render.gameObject.AddComponent<MeleeWeaponTrail>();
        _model._sheathedShieldRender = Add_Render("SheathedShield", _modelObject);
        _model._unsheathedShieldRender = Add_Render("UnsheathedShield", _modelObject);
        _modelEvents._scepterChargeEffects = new[] { Add_Child<ParticleSystem>("ScepterCharge_0", _modelObject), Add_Child<ParticleSystem>("ScepterCharge_1", _modelObject) };

        // These fields are private on PlayerRaceModel, so they are set by reflection.
        Set_SerializedField(_model, "_clearTexture", Tex("clear"));
        Set_SerializedField(_model, "_tailIsBodyColor", true);
        Set_SerializedField(_model, "_earDisplayContainer", Add_Container<SkinnedMeshRenderer>("Ears", _modelObject, true));
        Set_SerializedField(_model, "_hairStyleDisplayContainer", Add_Container<MeshRenderer>("Hair", _modelObject, false));
        Set_SerializedField(_model, "_miscDisplayContainer", Add_Container<MeshRenderer>("Misc", _modelObject, false));
        Transform _tails = Add_Container<SkinnedMeshRenderer>("Tails", _modelObject, true);
        Set_SerializedField(_model, "_tailDisplayContainer", _tails);
        // The true argument includes inactive children; each tail's parent gets the Animator that
        // Program finds through GetComponentInParent.
        foreach (SkinnedMeshRenderer _tail in _tails.GetComponentsInChildren<SkinnedMeshRenderer>(true))
            _tail.transform.parent.gameObject.AddComponent<Animator>();

        return _model;
    }

    /// <summary>
    /// A null parent leaves the object at the scene root.
    /// </summary>
    private static GameObject Add_Child(string _name, GameObject _parent)
    {
        GameObject _child = new GameObject(_name);
        _child.transform.parent = _parent?.transform;
        return _child;
    }

    private static T Add_Child<T>(string _name, GameObject _parent) where T : Component, new()
    {
        return Add_Child(_name, _parent).AddComponent<T>();
    }

    /// <summary>
    /// One material per slot, named after the mesh, e.g. Body_0 to Body_3 for four slots.
    /// </summary>
    private static SkinnedMeshRenderer Add_Mesh(string _name, GameObject _parent, int _materialCount)
    {
        SkinnedMeshRenderer _mesh = Add_Child<SkinnedMeshRenderer>(_name, _parent);
        _mesh.materials = Enumerable.Range(0, _materialCount).Select(i => new Material { name = _name + "_" + i }).ToArray();
        return _mesh;
    }

    /// <summary>
    /// The MeshFilter is where the weapon, helm and shoulder pad displays' meshes are read back by
    /// Program.
    /// </summary>
    private static MeshRenderer Add_Render(string _name, GameObject _parent)
    {
        MeshRenderer _render = Add_Child<MeshRenderer>(_name, _parent);
        _render.gameObject.AddComponent<MeshFilter>();
        return _render;
    }

    // Two accessories in a container; ears and tails each sit under a parent object of their own.
    private static Transform Add_Container<T>(string _name, GameObject _model, bool _withParents) where T : Renderer, new()
    {
        // Each container holds two renderers; with parents, each renderer sits one level down,
        // e.g. Tails/Tails_0/TailsMesh_0, which is why Program reads activeSelf on the parent.
        GameObject _container = Add_Child(_name, _model);
        for (int i = 0; i < 2; i++)
            Add_Child<T>(_name + "Mesh_" + i, _withParents ? Add_Child(_name + "_" + i, _container) : _container);
        return _container.transform;
    }

    private static GameObject Add_Box(string _name, string _layer, Vector3 _center, Vector3 _size)
    {
        // The layer name decides what finds the box: PlayerMove casts against Ground and
        // PlayerWater checks Water.
        GameObject _box = new GameObject(_name) { layer = LayerMask.NameToLayer(_layer) };
        _box.transform.position = _center;
        _box.AddComponent<BoxCollider>().size = _size;
        return _box;
    }

    /// <summary>
    /// Inactive from creation, so the object stays out of the loop and physics while still serving
    /// as a template.
    /// </summary>
    private static GameObject Add_Inactive(string _name)
    {
        GameObject _object = new GameObject(_name);
        _object.SetActive(false);
        return _object;
    }

    private static void Set_SerializedField(object _target, string _field, object _value)
    {
        // GetField returns null for a misspelt or missing name, and SetValue on null then throws
        // NullReferenceException while the scene is built.
        _target.GetType().GetField(_field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(_target, _value);
    }

    private static ScriptableArmorDye Dye(string _name, float _hue)
    {
        // Only the hue differs between dyes; saturation, brightness and contrast stay at 1.
        return new ScriptableArmorDye { name = _name, _dyeParams = new ColorAdjustShader_Profile { _hue = _hue, _saturation = 1, _brightness = 1, _contrast = 1 } };
    }

    // Blank placeholder art: a texture is only its name here.
    private static Texture Tex(string _name)
    {
        return new Texture { name = _name };
    }

    // Fills every texture of a race's texture group with a placeholder named after the field.
    private static T Texture_Group<T>(string _prefix) where T : new()
    {
        // Sets each public field of the group to a texture named prefix plus field name, e.g.
        // skin1 followed by the field's name.
        T _group = new T();
        foreach (FieldInfo _field in typeof(T).GetFields())
            _field.SetValue(_group, Tex(_prefix + _field.Name));
        return _group;
    }
}
