/*
 * An empty component: it declares no fields, methods or behaviour.
 */
using UnityEngine;

public class ElectrodeLink : MonoBehaviour {
}
