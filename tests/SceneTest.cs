using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's loop and the game's singletons are static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a new scene with the player built through the example, as the game builds it.
/// </summary>
public abstract class SceneTest
{
    protected static readonly int _hue = Shader.PropertyToID("_Hue");

    protected readonly ExampleScene _scene = new ExampleScene();
    protected readonly PlayerRaceModel _raceModel;
    protected readonly PlayerModelAnimManager _animManager;
    protected readonly PlayerCombat _combat;
    protected readonly PlayerVisual _visual;
    protected readonly PlayerSound _sound;

    protected SceneTest()
    {
        _raceModel = _scene._raceModel;
        _animManager = _scene._animManager;
        _combat = _scene._player.GetComponent<PlayerCombat>();
        _visual = _scene._player.GetComponent<PlayerVisual>();
        _sound = _scene._player.GetComponent<PlayerSound>();
    }

    // Quarter-second frames keep the clock exact; blinking and idles want real 60 fps frames.
    protected static void Run(float _seconds, float _frame = 0.25f)
    {
        for (int i = (int)Math.Round(_seconds / _frame); i > 0; i--)
            PlayerLoop.RunFrame(_frame);
    }

    protected void Equip_Scepter()
    {
        _combat._equippedWeapon = _scene._scepter;
        _raceModel.Apply_WeaponDisplay(_scene._scepter);
    }

    protected Texture Eyes() => _raceModel._faceMesh.materials[0].mainTexture;
    protected Texture Mouth() => _raceModel._faceMesh.materials[1].mainTexture;

    protected bool Plays(Animator _animator, int _layer, string _state) => _animator.GetCurrentAnimatorStateInfo(_layer).IsName(_state);

    protected static string Console_Of(Action _action)
    {
        TextWriter _console = Console.Out;
        StringWriter _output = new StringWriter();
        Console.SetOut(_output);
        try
        {
            _action();
        }
        finally
        {
            Console.SetOut(_console);
        }
        return _output.ToString();
    }
}

public class StartTests : SceneTest
{
    [Fact]
    public void Frames_RunAwakeStartAndUpdateOfBothScripts()
    {
        Run(0.5f);

        Assert.Same(_scene._player.GetComponent<Player>(), _animManager._player);
        Assert.Same(_sound, _animManager._pSound);
        Assert.Equal(6, _raceModel.GetComponent<RenderModify>()._dynamicObjRenders.Count);
        Assert.Equal(2, _raceModel._earDisplays.Length);
        Assert.True(Plays(_raceModel.GetComponent<Animator>(), 6, "Empty"));
    }
}
