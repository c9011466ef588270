/// <summary>
/// The four values of the colour adjust shader, for skin, accessories, armour, dyes and weapons.
/// </summary>
[System.Serializable]
public struct ColorAdjustShader_Profile
{
    public float _hue;
    public float _saturation;
    public float _brightness;
    public float _contrast;
}
