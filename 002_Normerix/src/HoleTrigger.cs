/*
 * Moves any collider entering the trigger onto layer 9 and puts it back on layer 0 when it leaves.
 */
using UnityEngine;

public class HoleTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        other.gameObject.layer = 9;
        Debug.Log("Enter");
    }

    private void OnTriggerExit(Collider other)
    {
        // Layer 0 is set whatever layer the object had before it entered.
        other.gameObject.layer = 0;
        Debug.Log("Exit");
    }
}
