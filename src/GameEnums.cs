// Animation events pass these as ints, so the order of each enum is part of the clips.
public enum EyeCondition
{
    Center,
    Up,
    Down,
    Left,
    Right,
    Hurt,
    Happy,
    Pissed
}

public enum MouthCondition
{
    Closed,
    Open,
    Hurt,
    Happy,
    Pissed
}

public enum SwingState
{
    Swing_One,
    Swing_Two,
    Swing_Three
}

public enum WeaponSheathCondition
{
    Sheathed,
    Unsheathed
}

public enum MovementLockType
{
    None,
    Knockback
}

public enum PlayerAction
{
    Null,
    Interact
}
