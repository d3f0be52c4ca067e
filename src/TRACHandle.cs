/*
 * Per-object hook the carrier calls as it takes in, catches, releases and lets go of an object;
 * each call fires its matching callback when one is assigned. isInsideTrac is true between
 * InsideTRAC and OutsideTRAC. locked makes the carrier's trigger skip the handle, and
 * rotateAwayOnRelease chooses how StartRelease orients it.
 */
using UnityEngine;
using System;

public class TRACHandle : MonoBehaviour
{
	public Action OnInsideTRAC;
	public Action<Vector3, Vector3> OnOutsideTRAC;
	public Action OnBeingCatched;
	public Action OnBeingReleased;

	public bool locked = false;
	public bool rotateAwayOnRelease = false;
	
	internal bool follow = false;
	
	private bool isInsideTrac = false;
	public bool IsInsideTrac { get { return this.isInsideTrac; } }



	private void Start()
	{

	}

	private void Update()
	{
		
	}

	public void InsideTRAC()
	{
		this.isInsideTrac = true;
		
		if (this.OnInsideTRAC != null)
		{
			this.OnInsideTRAC();
		}
	}
	
	public void OutsideTRAC(Vector3 velocity, Vector3 angularVelocity)
	{
		this.isInsideTrac = false;
		
		if (this.OnOutsideTRAC != null)
		{
			this.OnOutsideTRAC(velocity, angularVelocity);
		}
	}
	
	public void Catch()
	{
		if (this.OnBeingCatched != null)
		{
			this.OnBeingCatched();
		}
	}
	
	public void Release()
	{
		if (this.OnBeingReleased != null)
		{
			this.OnBeingReleased();
		}
	}
}
