/*
 * Pairs a threshold with a list of rattle clips, both shown in the Inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct soundStructure
{
	public float threshold;
    public List<AudioClip> rattleSounds;
}
