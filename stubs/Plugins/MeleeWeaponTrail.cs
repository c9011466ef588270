// Stand-in for the MeleeWeaponTrail plugin (a weapon's swing trail): holds the trail colours that the
// weapon display sets; no trail is drawn here.
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
    public Color[] _colors;
}
