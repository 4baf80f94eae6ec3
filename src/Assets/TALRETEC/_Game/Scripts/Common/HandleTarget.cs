/*
 * Holds a free bool and float on an object for other scripts to read or set.
 */
using UnityEngine;

public class HandleTarget : MonoBehaviour {
    public bool userBool;
    public float userFloat;
}
