/*
 * Asset of movement and camera tuning values, created from the asset menu. Each property's backing
 * field is serialized so it can be edited in the inspector, while code mostly only reads it.
 */
using Normerix.Atomic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewPlayerConfig", menuName = "VelreTec/Player Config")]
public class PlayerConfig : ScriptableObject
{
    [field: Header("Movement Parameters")]
    [field: SerializeField]
    public float Speed { get; private set; } = 5f;

    [field: SerializeField] 
    public float RunSpeed { get; private set; } = 7f;

    [field: SerializeField]
    public float AirAccelerationSpeed { get; private set; } = 10f;

    [field: SerializeField]
    public float MaxAirMoveSpeed { get; private set; } = 5f;

    [field: SerializeField]
    public float Drag { get; private set; } = 0.1f;

    [field: SerializeField]
    public Vector3 Gravity { get; private set; } = new Vector3(0f, -30f, 0f);

    [field: SerializeField]
    public float JumpPower { get; private set; } = 10f;

    [field: SerializeField]
    public float JumpGraceTime { get; private set; } = 0.1f;

    /// <summary>
    /// Unlike the other properties, this one can also be set from code.
    /// </summary>
    [field: Header("Camera Options")]
    [field: SerializeField, Range(0.01f, 1f)]
    public float Sensitivity { get; set; } = 0.1f;

    /// <summary>
    /// The Range attributes limit inspector values, and PlayerCamera clamps pitch between these
    /// two.
    /// </summary>
    [field: SerializeField, Range(-90f, 90f)]
    public float MinVerticalAngle { get; private set; } = -90f;
    [field: SerializeField, Range(-90f, 90f)]
    public float MaxVerticalAngle { get; private set; } = 90f;
    /// <summary>
    /// PlayerCamera multiplies look input by this value.
    /// </summary>
    [field: SerializeField]
    public FloatAtom MouseSensitivity { get; private set; }
    [field: SerializeField]
    public float DefaultVerticalAngle { get; private set; }
}
