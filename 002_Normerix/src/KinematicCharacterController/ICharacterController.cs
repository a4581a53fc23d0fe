using UnityEngine;

namespace KinematicCharacterController
{
    /// <summary>
    /// This interface is what you must implement to become a character.
    /// </summary>
    public interface ICharacterController
    {
        /// <summary>
        /// This is called before deciding on velocity, to update current rotation.
        /// Basically you should implement something like this:
        /// 
        /// Vector3 upDirection = motor.CharacterUp;
        /// Quaternion characterRotation = currentRotation;
        /// 
        /// if(motor.GroundingStatus.IsStableOnGround)
        /// {
        ///     Vector3 slopeNormal = motor.GroundingStatus.GroundNormal;
        ///     characterRotation = Quaternion.FromToRotation(upDirection, slopeNormal) * characterRotation;
        /// }
        /// 
        /// Quaternion smoothTargetRotation = Quaternion.Slerp(characterRotation, targetRotation, 1 - Mathf.Exp(-OrientationSharpness * deltaTime));
        /// currentRotation = Quaternion.Slerp(smoothTargetRotation, characterRotation, -OrientationSharpness * deltaTime);
        /// </summary>
        void UpdateRotation(ref Quaternion currentRotation, float deltaTime);

        /// <summary>
        /// This is called before calculating the movement, it is recommended to put your Velocity calculation here.
        /// If you want to do advanced calculations on velocity and are not afraid to dig in the depths of the
        /// motor code, you should use the AfterCharacterUpdate exceptionally.
        /// A good example of advanced calculation done before movement handling is Orientation Blending (look at Tutorial walkthrough).
        /// 
        /// For example:
        /// 
        /// Vector3 targetMovementVelocity = new Vector3(input.Horizontal, 0f, input.Vertical) * MovementSpeed;
        /// 
        /// if(motor.GroundingStatus.IsStableOnGround)
        /// {
        ///     float currentVelocityMagnitude = currentVelocity.magnitude;
        ///     Vector3 effectiveGroundNormal = motor.GroundingStatus.GroundNormal;
        ///     
        ///     // Reorient velocity on slope 
        ///     currentVelocity = motor.GetDirectionTangentToSurface(currentVelocity, effectiveGroundNormal) * currentVelocityMagnitude;
        /// 
        ///     // Calculate target velocity
        ///     Vector3 inputRight = Vector3.Cross(_moveInputVector, motor.CharacterUp);
        ///     Vector3 reorientedInput = Vector3.Cross(effectiveGroundNormal, inputRight).normalized * _moveInputVector.magnitude;
        ///     Vector3 targetMovementVelocity = reorientedInput * MaxStableMoveSpeed;
        ///     
        ///     // Smooth movement Velocity
        ///     currentVelocity = Vector3.Lerp(currentVelocity, targetMovementVelocity, 1 - Mathf.Exp(-StableMovementSharpness * deltaTime));
        /// }
        /// else
        /// {
        ///     // Move on up/down direction first based on velocity and then move horizontally
        ///     if(motor.GroundingStatus.IsStableOnGround && Vector3.Dot(motor.CharacterUp, currentVelocity) > 0f)
        ///     {
        ///         // Add move input
        ///         if (_moveInputVector.sqrMagnitude 0f)
        ///         {
        ///             Vector3 addedVelocity = _moveInputVector * AirAccelerationSpeed * deltaTime;
        ///             Vector3 currentVelocityOnInputsPlane = Vector3.ProjectOnPlane(currentVelocity, motor.CharacterUp);
        /// 
        ///             // Limit air velocity from inputs
        ///             if (currentVelocityOnInputsPlane.magnitude MaxAirMoveSpeed)
        ///             {
        ///                 // clamp addedVel to make total vel not exceed max vel on inputs plane
        ///                 Vector3 newTotal = Vector3.ClampMagnitude(currentVelocityOnInputsPlane + addedVelocity, MaxAirMoveSpeed);
        ///                 addedVelocity = newTotal - currentVelocityOnInputsPlane;
        ///             }
        ///             else
        ///             {
        ///                 // Make sure added vel doesn't go over max in the direction of input
        ///                 if (Vector3.Dot(currentVelocityOnInputsPlane, addedVelocity) > 0f)
        ///                 {
        ///                     addedVelocity = Vector3.ClampMagnitude(addedVelocity, (MaxAirMoveSpeed - currentVelocityOnInputsPlane.magnitude));
        ///                 }
        ///             }
        ///             
        ///             // Prevent air-climbing sloped walls
        ///             if (motor.GroundingStatus.FoundAnyGround)
        ///             {
        ///                 if (Vector3.Dot(currentVelocity + addedVelocity, addedVelocity) > 0f)
        ///                 {
        ///                     Vector3 perpenticularObstructionNormal = Vector3.Cross(Vector3.Cross(motor.CharacterUp, motor.GroundingStatus.GroundNormal), motor.CharacterUp).normalized;
        ///                     addedVelocity = Vector3.ProjectOnPlane(addedVelocity, perpenticularObstructionNormal);
        ///                 }
        ///             }
        ///             
        ///             // Apply added velocity
        ///             currentVelocity += addedVelocity;
        ///         }
        ///     
        ///         // Gravity
        ///         currentVelocity += Gravity * deltaTime;
        ///         
        ///         // Drag
        ///         currentVelocity *= (1f / (1f + (Drag * deltaTime)));
        ///     }
        /// }
        /// </summary>
        void UpdateVelocity(ref Vector3 currentVelocity, float deltaTime);

        /// <summary>
        /// (Called before the character begins its movement update)
        /// Implement this method to implement custom pre-simulation logic
        /// </summary>
        void BeforeCharacterUpdate(float deltaTime);

        /// <summary>
        /// (Called after the character has finished its grounding and pre-movement update)
        /// </summary>
        void PostGroundingUpdate(float deltaTime);

        /// <summary>
        /// (Called after the character has finished its movement update)
        /// Implement this method to implement custom post-simulation logic
        /// </summary>
        void AfterCharacterUpdate(float deltaTime);

        /// <summary>
        /// Determines if a collider can be collided with
        /// </summary>
        bool IsColliderValidForCollisions(Collider coll);

        /// <summary>
        /// This is called after every move hit, to give you an opportunity to evaluate the hit for ground detection
        /// </summary>
        void OnGroundHit(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint, ref HitStabilityReport hitStabilityReport);

        /// <summary>
        /// This is called after every move hit, to give you an opportunity to evaluate the hit for movement blocking
        /// </summary>
        void OnMovementHit(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint, ref HitStabilityReport hitStabilityReport);

        /// <summary>
        /// This is called after a move hit was deemed stable/unstable, and gives you an opportunity to detect and handle edge cases
        /// </summary>
        void ProcessHitStabilityReport(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint, Vector3 atCharacterPosition, Quaternion atCharacterRotation, ref HitStabilityReport hitStabilityReport);

        /// <summary>
        /// This is called when a hit is detected during non-movement evaluations such as depenetration or ground probing
        /// </summary>
        void OnDiscreteCollisionDetected(Collider hitCollider);
    }
}
