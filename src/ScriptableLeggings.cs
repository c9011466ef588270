public class ScriptableLeggings : ScriptableArmor
{
    public bool _textureUpperLegOnly = false;
    public bool _textureFeet = false;
}
