/*
 * Moves a camera transform towards a follow target and turns it from look input. Yaw and pitch are
 * kept as Euler angles, and LateUpdate eases the transform toward the resulting rotation.
 * Initialize must run first: it supplies the config that UpdateRotation reads and that LateUpdate
 * waits for. Look speed is scaled by the current zoom value relative to the configured maximum.
 */
using CameraSystem.Zoom;
using Reflex.Attributes;
using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
    [SerializeField]
    private Transform cameraTransform;

    public Transform CameraTransform => cameraTransform;

    [Header("Smoothing Settings")]
    [SerializeField]
    private bool smoothPosition = true;
    [SerializeField]
    private bool smoothRotation = true;
    [SerializeField]
    private float positionSmoothTime = 0.1f;
    [SerializeField]
    private float rotationSmoothSpeed = 10f;

    private PlayerConfig _config;
    private Vector3 _eulerAngles;
    private Vector3 _positionVelocity;
    private Quaternion _targetRotation;

    /// <summary>
    /// Set only by OnZoomValueChanged and starts at zero.
    /// </summary>
    private float _sensitivityMult;

    [Inject] private ZoomHandler _zoomHandler;
    [Inject] private ZoomConfig _zoomConfig;

    public void Initialize(PlayerConfig config, Transform cameraTarget)
    {
        _config = config;

        cameraTransform.position = cameraTarget.position;

        _eulerAngles = cameraTransform.eulerAngles;
        // eulerAngles.x comes back in the 0 to 360 range, so 350 is mapped to -10 to keep the
        // pitch clamp meaningful.
        _eulerAngles.x = Mathf.DeltaAngle(0f, _eulerAngles.x);
        _targetRotation = cameraTransform.rotation;
    }

    public void UpdateRotation(Vector2 lookDelta)
    {
        // Mouse y is negated so moving up pitches the view up, and roll stays unchanged.
        _eulerAngles += new Vector3(-lookDelta.y, lookDelta.x) * _config.MouseSensitivity * _sensitivityMult;
        _eulerAngles.x = Mathf.Clamp(_eulerAngles.x, _config.MinVerticalAngle, _config.MaxVerticalAngle);

        _targetRotation = Quaternion.Euler(_eulerAngles);
    }

    public void UpdatePosition(Transform cameraTarget)
    {
        if (smoothPosition)
        {
            cameraTransform.position = Vector3.SmoothDamp(
                cameraTransform.position,
                cameraTarget.position,
                ref _positionVelocity,
                positionSmoothTime
            );
        }
        else
        {
            cameraTransform.position = cameraTarget.position;
        }
    }

    public void SetTargetRotation(Quaternion targetRotation)
    {
        // Snaps the transform and rebuilds the stored angles so later look input continues from
        // this rotation; the pitch is not clamped here.
        _eulerAngles = targetRotation.eulerAngles;
        _eulerAngles.x = Mathf.DeltaAngle(0f, _eulerAngles.x);
        _targetRotation = targetRotation;
        cameraTransform.rotation = targetRotation;
    }

    private void LateUpdate()
    {
        if (_config == null) return;

        if (smoothRotation)
        {
            // The blend factor is speed times frame time: 10 at 60 fps closes about 0.17 of the
            // remaining angle each frame.
            cameraTransform.rotation = Quaternion.Slerp(
                cameraTransform.rotation,
                _targetRotation,
                rotationSmoothSpeed * Time.deltaTime
            );
        }
        else
        {
            cameraTransform.rotation = _targetRotation;
        }
    }

    private void OnEnable()
    {
        _zoomHandler.ValueChanged += OnZoomValueChanged;
    }

    private void OnDisable()
    {
        _zoomHandler.ValueChanged -= OnZoomValueChanged;
    }

    private void OnZoomValueChanged(float value)
    {
        // A zoom value of 30 with a maximum of 60 halves look sensitivity.
        _sensitivityMult = value / _zoomConfig.Max;
    }
}
