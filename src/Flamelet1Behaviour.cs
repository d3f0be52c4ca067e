/*
 * An EffectBehaviour with no changes, giving this effect its own component type.
 */
using UnityEngine;

public class Flamelet1Behaviour : EffectBehaviour {
}
