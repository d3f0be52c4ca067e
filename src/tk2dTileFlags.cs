/*
 * Tile flip and rotation flags in bits 24, 25 and 26; None is zero.
 */
using System;
using UnityEngine;

[Flags]
public enum tk2dTileFlags
{
    None = 0,
    FlipX = (1 << 24),
    FlipY = (1 << 25),
    Rot90 = (1 << 26)
}
