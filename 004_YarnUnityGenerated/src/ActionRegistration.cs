using System;
using System.CodeDom.Compiler;
using System.Reflection;
using UnityEngine;
using Yarn.Unity;

namespace Yarn.Unity.Generated
{
    [GeneratedCode("YarnActionAnalyzer", "1.0.0.0")]
    public class ActionRegistration
    {
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void AddRegisterFunction()
        {
            Actions.AddRegistrationMethod(RegisterActions);
        }
        
        [GeneratedCode("YarnActionAnalyzer", "1.0.0.0")]
        public static void RegisterActions(IActionRegistration target, RegistrationType registrationType)
        {
            target.AddCommandHandler("turn_on", typeof(global::Yarn.Unity.Samples.AnimationBool).GetMethod("TurnOn", System.Type.EmptyTypes));
            target.AddCommandHandler("turn_off", typeof(global::Yarn.Unity.Samples.AnimationBool).GetMethod("TurnOff", System.Type.EmptyTypes));
            target.AddCommandHandler("expression", typeof(global::Yarn.Unity.Samples.MouthView).GetMethod("SetFacialExpression", new System.Type[] { typeof(string) }));
            target.AddCommandHandler("tilt_forward", typeof(global::Yarn.Unity.Samples.SimpleCharacter).GetMethod("TiltForward", new System.Type[] { typeof(float), typeof(float), typeof(bool) }));
            target.AddCommandHandler("tilt_side", typeof(global::Yarn.Unity.Samples.SimpleCharacter).GetMethod("TiltSide", new System.Type[] { typeof(float), typeof(float), typeof(bool) }));
            target.AddCommandHandler("turn", typeof(global::Yarn.Unity.Samples.SimpleCharacter).GetMethod("TurnCharacter", new System.Type[] { typeof(float), typeof(float), typeof(bool) }));
            target.AddCommandHandler("tween_animation_parameter", typeof(global::Yarn.Unity.Samples.SimpleCharacter).GetMethod("TweenParameter", new System.Type[] { typeof(string), typeof(float), typeof(float), typeof(bool) }));
            target.AddCommandHandler("set_animator_bool", typeof(global::Yarn.Unity.Samples.SimpleCharacter).GetMethod("SetAnimatorBool", new System.Type[] { typeof(string), typeof(bool) }));
            target.AddCommandHandler("play_animation", typeof(global::Yarn.Unity.Samples.SimpleCharacter).GetMethod("PlayAnimation", new System.Type[] { typeof(string), typeof(string), typeof(bool) }));
            target.AddCommandHandler("face", typeof(global::Yarn.Unity.Samples.SimpleCharacter).GetMethod("SetFacialExpression", new System.Type[] { typeof(string), typeof(float) }));
            target.AddCommandHandler("set_alive", typeof(global::Yarn.Unity.Samples.SimpleCharacter).GetMethod("SetAlive", new System.Type[] { typeof(bool), typeof(bool) }));
            target.AddCommandHandler("pause_path_movement", typeof(global::Yarn.Unity.Samples.SimpleCharacter).GetMethod("StopFollowingPath", System.Type.EmptyTypes));
            target.AddCommandHandler("resume_path_movement", typeof(global::Yarn.Unity.Samples.SimpleCharacter).GetMethod("ResumeFollowingPath", System.Type.EmptyTypes));
            target.AddCommandHandler("pause_walking", typeof(global::Yarn.Unity.Samples.SimplePathMovement).GetMethod("PauseWalking", System.Type.EmptyTypes));
            target.AddCommandHandler("unpause_walking", typeof(global::Yarn.Unity.Samples.SimplePathMovement).GetMethod("UnpauseWalking", System.Type.EmptyTypes));
        }
    }
}
