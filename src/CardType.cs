/// <summary>
/// Card kinds; ASTEROID is zero, so it is the default for an unset CardType field, such as the one
/// in CardData.
/// </summary>
public enum CardType
{
    ASTEROID,
    EARTH,
    PLOTNIUM,
    VEHICLE,
    SACRIFICE,
    REPTILIAN,
    ROCKET_REPTILIAN,
    FLYING_SAUCER,
    RING_CANNON,
    PARASITE_PLANT,
    CLIMBER,
    GREY,
    GREY_COP,
    GHOST,
    LOCK,
    BARREL_EXPLOSION,
    BOXES,
    HAMMER,
    KILLED_SPIKE,
    KILLED_OXYGEN,
    KILLED_THROWABLE,
    KILLED_PARASITE,
    KILLED_VEHICLE,
    EJECT_AT_START,
    TUTORIAL,
    BUSS,
    HEAVY,
    BOMBER,
    ROVER,
    EAGLE
}
