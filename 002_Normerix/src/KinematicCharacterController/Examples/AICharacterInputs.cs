using UnityEngine;

namespace KinematicCharacterController.Examples
{
    /// <summary>
    /// Custom structure for character inputs
    /// </summary>
    public struct AICharacterInputs
    {
        /// <summary>
        /// Movement and look are given as vectors, not input axes.
        /// </summary>
        public Vector3 MoveVector;
        public Vector3 LookVector;
    }
}
