/*
 * Holds serialized references to a Photoable and an Inspectable component; it defines no behaviour
 * of its own.
 */
using PhotoSystem;
using UnityEngine;

namespace InspectionSystem
{
    public class PhotoableInspectable : MonoBehaviour
    {
        [SerializeField]
        private Photoable photoable;
        [SerializeField]
        private Inspectable inspectable;
    }
}
