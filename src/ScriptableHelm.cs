public class ScriptableHelm : ScriptableArmor
{
    // The helm object shown from the model's EquipDisplayArray.
    public int _helmIndex = 0;
}
