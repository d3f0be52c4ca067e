/*
 * A component whose Awake is empty, so it adds no behaviour.
 */
using UnityEngine;

public class RequireIos10 : MonoBehaviour
{
    private void Awake()
    {
    }
}
