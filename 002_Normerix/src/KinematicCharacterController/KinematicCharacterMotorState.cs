using UnityEngine;

namespace KinematicCharacterController
{
    /// <summary>
    /// Snapshot of motor state at the end of an update. It is serializable, so it can be stored and
    /// applied later.
    /// </summary>
    [System.Serializable]
    public struct KinematicCharacterMotorState
    {
        /// <summary>
        /// Position at the end of the character update
        /// </summary>
        public Vector3 Position;

        /// <summary>
        /// Rotation at the end of the character update
        /// </summary>
        public Quaternion Rotation;

        /// <summary>
        /// BaseVelocity at the end of the character update
        /// </summary>
        public Vector3 BaseVelocity;

        /// <summary>
        /// Determines if MustUnground is true
        /// </summary>
        public bool MustUnground;

        /// <summary>
        /// Time remaining for MustUnground
        /// </summary>
        public float MustUngroundTime;

        /// <summary>
        /// Determines if the character was probing any grounding
        /// </summary>
        public bool LastMovementIterationFoundAnyGround;

        /// <summary>
        /// The ground report of the character at the end of the character update
        /// </summary>
        public CharacterTransientGroundingReport GroundingStatus;

        /// <summary>
        /// The rigidbody the character was standing on at the end of the character update 
        /// </summary>
        public Rigidbody AttachedRigidbody;

        /// <summary>
        /// The velocity of the rigidbody the character was standing on at the end of the character update 
        /// </summary>
        public Vector3 AttachedRigidbodyVelocity;
    }
}
