/// <summary>
/// Input controls, numbered explicitly from zero to six in declaration order.
/// </summary>
public enum ControlsEnum
{
    LEFT = 0,
    RIGHT = 1,
    UP = 2,
    DOWN = 3,
    JUMP = 4,
    ATTACK = 5,
    DETONATE = 6
}
