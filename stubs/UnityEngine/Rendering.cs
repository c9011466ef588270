// Stand-in for the Unity engine's renderers, materials, animator, audio and particles
// (UnityEngine): each keeps the state that the game's scripts set so that a run can read it back;
// nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Mesh : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public static class Shader
    {
        // One id for each property name during a run.
        public static int PropertyToID(string name) => name.GetHashCode();
    }

    public class Material : Object
    {
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        public Texture mainTexture;

        public void SetFloat(int nameID, float value) => _floats[nameID] = value;
        public float GetFloat(int nameID) => _floats.GetValueOrDefault(nameID);
    }

    public class Renderer : Component
    {
        private Material[] _materials = { new Material() };
        public bool enabled = true;

        public Material material => _materials[0];

        // The getter hands back the renderer's own materials in a new array, so edits to them stay;
        // the setter replaces them.
        public Material[] materials
        {
            get => (Material[])_materials.Clone();
            set => _materials = (Material[])value.Clone();
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        private readonly Dictionary<int, float> _blendShapeWeights = new Dictionary<int, float>();

        public void SetBlendShapeWeight(int index, float value) => _blendShapeWeights[index] = value;
        public float GetBlendShapeWeight(int index) => _blendShapeWeights.GetValueOrDefault(index);
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, string> _layerStates = new Dictionary<int, string>();
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        // The fade is not played out: the layer is in the new state at once.
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) => _layerStates[layer] = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(_layerStates.GetValueOrDefault(layerIndex));
        public bool GetBool(string name) => _bools.GetValueOrDefault(name);
        public void SetBool(string name, bool value) => _bools[name] = value;
    }

    public struct AnimatorStateInfo
    {
        private readonly string _stateName;

        internal AnimatorStateInfo(string stateName) => _stateName = stateName;

        public bool IsName(string name) => name == _stateName;
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        // Every clip this source has played, oldest first.
        public readonly List<AudioClip> playedClips = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip, float volumeScale) => playedClips.Add(clip);
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
