using UnityEngine;

namespace KinematicCharacterController
{    
    /// <summary>
    /// A struct for stateful PhysicsMover properties
    /// </summary>
    [System.Serializable]
    public struct PhysicsMoverState
    {
        /// <summary>
        /// Position at last update
        /// </summary>
        public Vector3 Position;
        
        /// <summary>
        /// Rotation at last update
        /// </summary>
        public Quaternion Rotation;

        /// <summary>
        /// Velocity at last update
        /// </summary>
        public Vector3 Velocity;      

        /// <summary>
        /// Angular Velocity at last update
        /// </summary>
        public Vector3 AngularVelocity;
    }
}
