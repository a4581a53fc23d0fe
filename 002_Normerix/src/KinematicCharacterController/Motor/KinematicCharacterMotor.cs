// Stand-in for KinematicCharacterController's KinematicCharacterMotor (package not served): moves a
// capsule each fixed step through the ICharacterController callbacks, with sliding collisions,
// ground probing and snapping, and riding on PhysicsMovers.
using System;
using UnityEngine;

namespace KinematicCharacterController
{
    /// <summary>
    /// The character's body. KinematicCharacterSystem drives it each fixed step in two phases:
    /// UpdatePhase1 (BeforeCharacterUpdate, overlap resolution, ground probing, PostGroundingUpdate,
    /// riding the ground's rigidbody) and UpdatePhase2 (UpdateRotation, UpdateVelocity, movement
    /// with OnMovementHit/ProcessHitStabilityReport, AfterCharacterUpdate). The transform follows
    /// TransientPosition/TransientRotation, so move the character with SetPosition* rather than
    /// through its transform.
    /// </summary>
    [RequireComponent(typeof(CapsuleCollider))]
    public class KinematicCharacterMotor : MonoBehaviour
    {
        /// <summary>Gap kept between the capsule and the surfaces it touches.</summary>
        private const float SkinWidth = 0.01f;

        /// <summary>How far below the capsule ground is looked for when the character was not standing.</summary>
        private const float MinimumGroundProbingDistance = 0.02f;

        [Header("Components")]
        public CapsuleCollider Capsule;

        [Header("Capsule Settings")]
        [SerializeField] private float _capsuleRadius = 0.5f;
        [SerializeField] private float _capsuleHeight = 2f;
        [SerializeField] private float _capsuleYOffset = 1f;

        [Header("Grounding settings")]
        public float GroundDetectionExtraDistance;
        [Range(0f, 89f)] public float MaxStableSlopeAngle = 60f;
        public LayerMask StableGroundLayers = -1;

        [Header("Other settings")]
        public int MaxMovementIterations = 5;
        public int MaxDecollisionIterations = 3;
        /// <summary>Leaving a moving rigidbody keeps its velocity as BaseVelocity.</summary>
        public bool PreserveAttachedRigidbodyMomentum = true;

        [NonSerialized] public ICharacterController CharacterController;
        [NonSerialized] public CharacterGroundingReport GroundingStatus;
        [NonSerialized] public CharacterTransientGroundingReport LastGroundingStatus;
        /// <summary>The character's own velocity, relative to the rigidbody it stands on.</summary>
        [NonSerialized] public Vector3 BaseVelocity;
        /// <summary>The rigidbody the character stands on and rides with.</summary>
        [NonSerialized] public Rigidbody AttachedRigidbody;

        private Vector3 _transientPosition;
        private Quaternion _transientRotation = Quaternion.identity;
        private bool _mustUnground;
        private float _mustUngroundTimeCounter;

        public float CapsuleRadius => _capsuleRadius;
        public float CapsuleHeight => _capsuleHeight;
        public float CapsuleYOffset => _capsuleYOffset;

        public Vector3 TransientPosition => _transientPosition;
        public Quaternion TransientRotation => _transientRotation;

        public Vector3 CharacterUp => _transientRotation * Vector3.up;
        public Vector3 CharacterForward => _transientRotation * Vector3.forward;

        /// <summary>Velocity of the attached rigidbody at the character's position.</summary>
        public Vector3 AttachedRigidbodyVelocity { get; private set; }

        private void Awake()
        {
            Capsule = GetComponent<CapsuleCollider>();
            SetCapsuleDimensions(_capsuleRadius, _capsuleHeight, _capsuleYOffset);
            _transientPosition = transform.position;
            _transientRotation = transform.rotation;
            GroundingStatus.GroundNormal = CharacterUp;
            LastGroundingStatus.GroundNormal = CharacterUp;
        }

        private void OnEnable() => KinematicCharacterSystem.RegisterCharacterMotor(this);

        private void OnDisable() => KinematicCharacterSystem.UnregisterCharacterMotor(this);

        // ---------- commands ----------

        public void SetCapsuleDimensions(float radius, float height, float yOffset)
        {
            _capsuleRadius = radius;
            _capsuleHeight = Mathf.Max(height, radius * 2f);
            _capsuleYOffset = yOffset;
            if (Capsule == null)
                return;
            Capsule.radius = _capsuleRadius;
            Capsule.height = _capsuleHeight;
            Capsule.direction = 1;
            Capsule.center = new Vector3(0f, _capsuleYOffset, 0f);
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation, bool bypassInterpolation = true)
        {
            transform.SetPositionAndRotation(position, rotation);
            _transientPosition = position;
            _transientRotation = rotation;
        }

        /// <summary>Stops ground probing and snapping for the given time, so a jump can leave the ground.</summary>
        public void ForceUnground(float time = 0.1f)
        {
            _mustUnground = true;
            _mustUngroundTimeCounter = time;
        }

        public bool MustUnground() => _mustUnground || _mustUngroundTimeCounter > 0f;

        /// <summary>The direction turned about the character's right so that it lies along the surface.</summary>
        public Vector3 GetDirectionTangentToSurface(Vector3 direction, Vector3 surfaceNormal)
        {
            var directionRight = Vector3.Cross(direction, CharacterUp);
            return Vector3.Cross(surfaceNormal, directionRight).normalized;
        }

        /// <summary>Colliders the character's capsule (grown by inflate) would overlap at a pose; returns how many were written.</summary>
        public int CharacterOverlap(Vector3 position, Quaternion rotation, Collider[] overlappedColliders, LayerMask layers,
            QueryTriggerInteraction triggerInteraction, float inflate = 0f)
        {
            GetCapsulePoints(position, rotation, out var bottom, out var top);
            var count = 0;
            foreach (var c in Physics.OverlapCapsule(bottom, top, _capsuleRadius + inflate, layers, triggerInteraction))
            {
                if (count >= overlappedColliders.Length)
                    break;
                if (IsValidCollider(c))
                    overlappedColliders[count++] = c;
            }
            return count;
        }

        // ---------- update phases (KinematicCharacterSystem) ----------

        public void UpdatePhase1(float deltaTime)
        {
            if (CharacterController == null)
                return;
            CharacterController.BeforeCharacterUpdate(deltaTime);

            LastGroundingStatus.CopyFrom(GroundingStatus);
            GroundingStatus = new CharacterGroundingReport { GroundNormal = CharacterUp };

            ResolveOverlaps();

            if (!MustUnground())
            {
                var probe = (LastGroundingStatus.IsStableOnGround ? _capsuleRadius : MinimumGroundProbingDistance) + GroundDetectionExtraDistance;
                ProbeGround(probe);
            }
            _mustUnground = false;
            if (_mustUngroundTimeCounter > 0f)
                _mustUngroundTimeCounter -= deltaTime;

            CharacterController.PostGroundingUpdate(deltaTime);

            RideAttachedRigidbody(deltaTime);
        }

        public void UpdatePhase2(float deltaTime)
        {
            if (CharacterController == null)
                return;
            CharacterController.UpdateRotation(ref _transientRotation, deltaTime);
            CharacterController.UpdateVelocity(ref BaseVelocity, deltaTime);
            if (BaseVelocity.sqrMagnitude < 1e-8f)
                BaseVelocity = Vector3.zero;

            Move(ref BaseVelocity, deltaTime);

            CharacterController.AfterCharacterUpdate(deltaTime);
        }

        // ---------- internals ----------

        private void GetCapsulePoints(Vector3 position, Quaternion rotation, out Vector3 bottom, out Vector3 top)
        {
            var up = rotation * Vector3.up;
            var half = _capsuleHeight * 0.5f - _capsuleRadius;
            bottom = position + up * (_capsuleYOffset - half);
            top = position + up * (_capsuleYOffset + half);
        }

        private bool IsValidCollider(Collider c) =>
            c != null && c != Capsule && !c.isTrigger && CharacterController != null && CharacterController.IsColliderValidForCollisions(c);

        private bool IsStableOnNormal(Vector3 normal) => Vector3.Angle(CharacterUp, normal) <= MaxStableSlopeAngle;

        private HitStabilityReport EvaluateHitStability(Collider hitCollider, Vector3 normal, Vector3 point)
        {
            var report = new HitStabilityReport
            {
                IsStable = IsStableOnNormal(normal) && (StableGroundLayers.value & (1 << hitCollider.gameObject.layer)) != 0,
            };
            CharacterController.ProcessHitStabilityReport(hitCollider, normal, point, _transientPosition, _transientRotation, ref report);
            return report;
        }

        /// <summary>The nearest valid collider a sweep of the capsule meets (colliders it starts inside are left to overlap resolution).</summary>
        private bool Sweep(Vector3 direction, float distance, out RaycastHit closest)
        {
            closest = default;
            var found = false;
            GetCapsulePoints(_transientPosition, _transientRotation, out var bottom, out var top);
            foreach (var hit in Physics.CapsuleCastAll(bottom, top, _capsuleRadius, direction, distance, Physics.AllLayers, QueryTriggerInteraction.Ignore))
            {
                if (!IsValidCollider(hit.collider) || (hit.distance <= 0f && hit.point == Vector3.zero))
                    continue;
                if (!found || hit.distance < closest.distance)
                    closest = hit;
                found = true;
            }
            return found;
        }

        private void ResolveOverlaps()
        {
            for (var i = 0; i < MaxDecollisionIterations; i++)
            {
                GetCapsulePoints(_transientPosition, _transientRotation, out var bottom, out var top);
                var resolved = false;
                foreach (var c in Physics.OverlapCapsule(bottom, top, _capsuleRadius, Physics.AllLayers, QueryTriggerInteraction.Ignore))
                {
                    if (!IsValidCollider(c))
                        continue;
                    if (!Physics.ComputePenetration(Capsule, _transientPosition, _transientRotation, c, c.transform.position, c.transform.rotation,
                            out var direction, out var distance))
                        continue;
                    _transientPosition += direction * (distance + SkinWidth);
                    resolved = true;
                    CharacterController.OnDiscreteCollisionDetected(c);
                }
                if (!resolved)
                    break;
            }
        }

        private void ProbeGround(float distance)
        {
            if (!Sweep(-CharacterUp, distance + SkinWidth, out var hit))
                return;
            var report = EvaluateHitStability(hit.collider, hit.normal, hit.point);
            CharacterController.OnGroundHit(hit.collider, hit.normal, hit.point, ref report);
            GroundingStatus.FoundAnyGround = true;
            GroundingStatus.IsStableOnGround = report.IsStable;
            GroundingStatus.GroundNormal = hit.normal;
            GroundingStatus.GroundCollider = hit.collider;
            GroundingStatus.GroundPoint = hit.point;
            // Snapping keeps the character on the ground when walking down slopes and small steps.
            if (report.IsStable)
                _transientPosition -= CharacterUp * (hit.distance - SkinWidth);
        }

        /// <summary>Carries the character with the rigidbody it stands on (a PhysicsMover's planned move, or the body's velocity).</summary>
        private void RideAttachedRigidbody(float deltaTime)
        {
            var previous = AttachedRigidbody;
            AttachedRigidbody = GroundingStatus.IsStableOnGround && GroundingStatus.GroundCollider != null
                ? GroundingStatus.GroundCollider.attachedRigidbody
                : null;
            if (AttachedRigidbody == null)
            {
                if (previous != null && PreserveAttachedRigidbodyMomentum)
                    BaseVelocity += AttachedRigidbodyVelocity;
                AttachedRigidbodyVelocity = Vector3.zero;
                return;
            }

            var mover = AttachedRigidbody.GetComponent<PhysicsMover>();
            Vector3 newPosition;
            if (mover != null && mover.isActiveAndEnabled)
            {
                var moverTransform = mover.transform;
                var deltaRotation = mover.TransientRotation * Quaternion.Inverse(moverTransform.rotation);
                newPosition = mover.TransientPosition + deltaRotation * (_transientPosition - moverTransform.position);
                // Only the turn about the character's up is taken, so the character stays upright.
                var forward = Vector3.ProjectOnPlane(deltaRotation * CharacterForward, CharacterUp);
                if (forward.sqrMagnitude > 1e-8f)
                    _transientRotation = Quaternion.LookRotation(forward, CharacterUp);
            }
            else
            {
                newPosition = _transientPosition + AttachedRigidbody.velocity * deltaTime;
            }
            AttachedRigidbodyVelocity = deltaTime > 0f ? (newPosition - _transientPosition) / deltaTime : Vector3.zero;
            _transientPosition = newPosition;
        }

        /// <summary>Moves by velocity * deltaTime, sliding along what it hits; the velocity is bent the same way.</summary>
        private void Move(ref Vector3 velocity, float deltaTime)
        {
            var remaining = velocity * deltaTime;
            var grounded = GroundingStatus.IsStableOnGround && !MustUnground();
            for (var i = 0; i < MaxMovementIterations && remaining.sqrMagnitude > 1e-12f; i++)
            {
                var distance = remaining.magnitude;
                var direction = remaining / distance;
                if (!Sweep(direction, distance, out var hit))
                {
                    _transientPosition += remaining;
                    return;
                }
                _transientPosition += direction * hit.distance + hit.normal * SkinWidth;
                remaining = direction * (distance - hit.distance);

                var report = EvaluateHitStability(hit.collider, hit.normal, hit.point);
                CharacterController.OnMovementHit(hit.collider, hit.normal, hit.point, ref report);

                var stable = report.IsStable && !MustUnground();
                if (stable && grounded)
                {
                    velocity = GetDirectionTangentToSurface(velocity, hit.normal) * velocity.magnitude;
                    remaining = GetDirectionTangentToSurface(remaining, hit.normal) * remaining.magnitude;
                }
                else if (stable)
                {
                    // Landing: the part of the motion into the ground stops.
                    velocity = Vector3.ProjectOnPlane(velocity, hit.normal);
                    remaining = Vector3.ProjectOnPlane(remaining, hit.normal);
                    grounded = true;
                }
                else
                {
                    // A wall; seen from the ground it is upright, so it cannot be climbed.
                    var obstruction = hit.normal;
                    if (grounded)
                    {
                        var flat = Vector3.ProjectOnPlane(obstruction, CharacterUp);
                        if (flat.sqrMagnitude > 1e-8f)
                            obstruction = flat.normalized;
                    }
                    if (Vector3.Dot(velocity, obstruction) < 0f)
                        velocity = Vector3.ProjectOnPlane(velocity, obstruction);
                    remaining = Vector3.ProjectOnPlane(remaining, obstruction);
                }
            }
        }
    }
}
