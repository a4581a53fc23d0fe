/*
 * Stores one object's inspection and interaction settings as an asset and exposes them through
 * both data interfaces. Each of the three text properties looks up its localized string every time
 * it is read rather than caching it.
 */
#region

using AlexTools.Attributes;
using UnityEngine;
using UnityEngine.InputSystem;

#endregion

namespace InspectionSystem
{
    [CreateAssetMenu(menuName = "Normerix/InteractionSystem/Create InspectionDataSO")]
    public class InspectionDataSO : ScriptableObject, IInspectableData, InteractionSystem.IInteractionData
    {
        [SerializeField, Header("Main")]
        private float maxActivationDistance = 2f;

        [SerializeField, Header("Unused"), Disable]
        private InputActionReference inputActionReference;

        [SerializeField, Disable] private float holdDuration;

        /// <summary>
        /// Added to the camera's near clip plane to set how far in front of the camera the
        /// inspected object is placed.
        /// </summary>
        [SerializeField] private float distanceToCamera;
        [SerializeField] private Vector3 pivotPoint;

        [SerializeField, Header("Localization")]
        private UnityEngine.Localization.LocalizedString objectName;

        [SerializeField] private UnityEngine.Localization.LocalizedString actionPrompt;
        [SerializeField] private UnityEngine.Localization.LocalizedString description;

        public InputAction InputAction => inputActionReference.action;
        public float MaxActivationDistance => maxActivationDistance;
        public float DistanceToCamera => distanceToCamera;
        public Vector3 PivotPoint => pivotPoint;
        public string ObjectName => objectName.GetLocalizedString();
        public string ActionPrompt => actionPrompt.GetLocalizedString();
        public string Descripion => description.GetLocalizedString();
    }
}
