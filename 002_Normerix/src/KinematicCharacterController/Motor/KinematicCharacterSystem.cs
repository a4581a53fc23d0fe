// Stand-in for KinematicCharacterController's KinematicCharacterSystem (package not served): the
// singleton that steps every PhysicsMover and KinematicCharacterMotor each fixed update.
using System.Collections.Generic;
using UnityEngine;

namespace KinematicCharacterController
{
    /// <summary>
    /// Created on first use (DontDestroyOnLoad). Each FixedUpdate: movers plan their move, motors run
    /// phase 1 (grounding, riding movers), movers move, motors run phase 2 (rotation, velocity,
    /// movement) and their transforms take the result.
    /// </summary>
    public class KinematicCharacterSystem : MonoBehaviour
    {
        private static KinematicCharacterSystem _instance;

        public static readonly List<KinematicCharacterMotor> CharacterMotors = new();
        public static readonly List<PhysicsMover> PhysicsMovers = new();

        static KinematicCharacterSystem()
        {
            Engine.Resetting += () =>
            {
                CharacterMotors.Clear();
                PhysicsMovers.Clear();
                _instance = null;
            };
        }

        public static void EnsureCreation()
        {
            if (_instance != null)
                return;
            var go = new GameObject("KinematicCharacterSystem");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<KinematicCharacterSystem>();
        }

        public static void RegisterCharacterMotor(KinematicCharacterMotor motor)
        {
            EnsureCreation();
            if (!CharacterMotors.Contains(motor))
                CharacterMotors.Add(motor);
        }

        public static void UnregisterCharacterMotor(KinematicCharacterMotor motor) => CharacterMotors.Remove(motor);

        public static void RegisterPhysicsMover(PhysicsMover mover)
        {
            EnsureCreation();
            if (!PhysicsMovers.Contains(mover))
                PhysicsMovers.Add(mover);
        }

        public static void UnregisterPhysicsMover(PhysicsMover mover) => PhysicsMovers.Remove(mover);

        private void FixedUpdate() => Simulate(Time.deltaTime, CharacterMotors, PhysicsMovers);

        /// <summary>One step of every given mover and motor.</summary>
        public static void Simulate(float deltaTime, List<KinematicCharacterMotor> motors, List<PhysicsMover> movers)
        {
            var motorList = motors.ToArray();
            var moverList = movers.ToArray();
            foreach (var mover in moverList)
            {
                if (mover)
                    mover.VelocityUpdate(deltaTime);
            }
            foreach (var motor in motorList)
            {
                if (motor)
                    motor.UpdatePhase1(deltaTime);
            }
            foreach (var mover in moverList)
            {
                if (mover)
                    mover.transform.SetPositionAndRotation(mover.TransientPosition, mover.TransientRotation);
            }
            foreach (var motor in motorList)
            {
                if (!motor)
                    continue;
                motor.UpdatePhase2(deltaTime);
                motor.transform.SetPositionAndRotation(motor.TransientPosition, motor.TransientRotation);
            }
        }
    }
}
