// Stand-in for the DynamicBone plugin (jiggle bones): a component that the game's scripts only turn
// on and off; no bones move here.
using UnityEngine;

public class DynamicBone : MonoBehaviour
{
}
