using UnityEngine;



/// <summary>
/// Moves a needle toward a target angle at a fixed step per physics step.
/// </summary>
public class FOGaugeBehaviour : MonoBehaviour
{
    /*
     * Pour la jauge d'oxygene ou d'essence, affichage jauge circulaire avec aiguille
     */
    private float currentAngle;
    private float targetAngle;
    private float MaxAngle = -270;
    private Transform pointer;
    /// <summary>
    /// The needle moves 1 degree per fixed step; the target is not snapped to, so a fractional
    /// target makes it flicker one step either side.
    /// </summary>
    private float pointerMovment = 1;
    
    // Use this for initialization
    void Start () 
    {
        pointer = transform.FindChild("FOGaugePointer");
    }
    
    // Update is called once per frame
    void Update () 
    {
	
    }
    
    private void FixedUpdate()
    {
        //respecte une interpolation d'angle entre current et target
        if(targetAngle > currentAngle)
        {
            currentAngle += pointerMovment;
        }
        
        if(targetAngle < currentAngle)
        {
            currentAngle -= pointerMovment;
        }
        
        updateGauge();
    }
    
    /// <summary>
    /// Sets the new amount.
    /// convert amount pourcent (max = 100) to aiguille targetAngle
    /// </summary>
    /// <param name="amount">percentage</param>
    /// <param name="max">budget percentage</param>
    public void SetNewAmount(float amount, float max)
    {
        //ne pas deppasser +/-270 degrée, conversion amount vers position aiguille
        targetAngle = (amount/max)*MaxAngle;
    }
    
    /// <summary>
    /// Updates the gauge.
    /// turn aiguille
    /// </summary>
    private void updateGauge()
    {
        // The 45 degree offset aligns angle 0 with the empty mark on the dial art.
        pointer.rotation = Quaternion.Euler(new Vector3(0,0,currentAngle+45));
    }
    
    /// <summary>
    /// Changes the image for oxygen level mode.
    /// </summary>
    public void ChangeGaugeImageToOxygen()
    {
        GetComponent<tk2dSprite>().SetSprite("oxygen meter background");
    }
    
    /// <summary>
    /// Changes the image to gas.
    /// </summary>
    public void ChangeGaugeImageToFuel()
    {
        GetComponent<tk2dSprite>().SetSprite("GaugeFuel");
    }

}
