/*
 * Makes an object wobble around the rotation and position it had at Start. Each frame the Euler
 * angles ease toward a target. Once they are within 0.1 of it, a new target is built from sine and
 * cosine waves of elapsed time plus Perlin noise, clamped per axis to maxRotationAngle. An
 * optional vertical sine bob is rebuilt from the stored base position. ResetRotation and the
 * SetNewBase methods let callers move or snap back to the anchor.
 */
using UnityEngine;

public class UnstableRotation : MonoBehaviour
{
    [Header("Настройки нестабильного вращения")]
    public float rotationIntensity = 0.5f;

    [Header("Колебания")]
    public float pitchFrequency = 1.2f;
    public float yawFrequency = 0.8f;
    public float rollFrequency = 1.5f;

    [Header("Ограничения")]
    public float maxRotationAngle = 2f;
    public float smoothness = 2f;
    
    [Header("Движение по синусоиде (Y позиция)")]
    public bool enableYSineMovement = true;
    public float ySineAmplitude = 0.1f;
    public float ySineFrequency = 1f;
    public float ySineOffset;
    
    private Vector3 baseRotation;
    private Vector3 basePosition;
    private Vector3 targetRotation;
    private Vector3 currentRotation;
    private float timeCounter;

    void Start()
    {
        baseRotation = transform.eulerAngles;
        basePosition = transform.position;
        currentRotation = baseRotation;
        targetRotation = baseRotation;
        timeCounter = 0f;

        GenerateNewTargetRotation();
    }

    void Update()
    {
        timeCounter += Time.deltaTime;

        // Lerp moves a fraction deltaTime × smoothness of the remaining gap. At 60 fps with
        // smoothness 2 that is about 3.3% per frame, so the motion slows as it nears the target.
        currentRotation = Vector3.Lerp(currentRotation, targetRotation, Time.deltaTime * smoothness);
        transform.eulerAngles = currentRotation;
        
        ApplyYSineMovement();

        // The distance spans all three Euler components in degrees, so a new target is picked only
        // once the current one is nearly reached.
        if (Vector3.Distance(currentRotation, targetRotation) < 0.1f)
        {
            GenerateNewTargetRotation();
        }
    }

    private void ApplyYSineMovement()
    {
        if (!enableYSineMovement) return;
        
        // Position is rebuilt from basePosition each frame, so the bob never accumulates drift.
        float yOffset = Mathf.Sin((timeCounter + ySineOffset) * ySineFrequency) * ySineAmplitude;
        
        Vector3 newPosition = basePosition;
        newPosition.y += yOffset;
        transform.position = newPosition;
    }

    private void GenerateNewTargetRotation()
    {
        float pitch = Mathf.Sin(timeCounter * pitchFrequency) * rotationIntensity;
        float yaw = Mathf.Cos(timeCounter * yawFrequency) * rotationIntensity;
        float roll = Mathf.Sin(timeCounter * rollFrequency * 1.3f) * rotationIntensity;

        // PerlinNoise gives roughly 0 to 1. Mapping it with ×2−1 centers it on zero, and ×0.3
        // limits it to about ±0.3.
        float noiseX = (Mathf.PerlinNoise(timeCounter * 2.0f, 0f) * 2f - 1f) * 0.3f;
        float noiseY = (Mathf.PerlinNoise(0f, timeCounter * 2.0f) * 2f - 1f) * 0.3f;
        float noiseZ = (Mathf.PerlinNoise(timeCounter * 1.7f, timeCounter * 1.7f) * 2f - 1f) * 0.3f;

        // The waves are scaled by rotationIntensity here and again in their own lines. With the
        // default 0.5, each axis offset is at most (0.5 + 0.3) × 0.5 = 0.4 degrees.
        targetRotation = baseRotation + new Vector3(
            (pitch + noiseX) * rotationIntensity,
            (yaw + noiseY) * rotationIntensity,
            (roll + noiseZ) * rotationIntensity
        );

        // Clamping keeps each component within maxRotationAngle of the base even if
        // rotationIntensity is raised.
        targetRotation.x = Mathf.Clamp(targetRotation.x, baseRotation.x - maxRotationAngle, baseRotation.x + maxRotationAngle);
        targetRotation.y = Mathf.Clamp(targetRotation.y, baseRotation.y - maxRotationAngle, baseRotation.y + maxRotationAngle);
        targetRotation.z = Mathf.Clamp(targetRotation.z, baseRotation.z - maxRotationAngle, baseRotation.z + maxRotationAngle);
    }

    public void ResetRotation()
    {
        // Current and target both equal the base, so the next Update sees zero distance and picks
        // a new target at once.
        currentRotation = baseRotation;
        targetRotation = baseRotation;
        transform.eulerAngles = baseRotation;
        transform.position = basePosition;
    }

    public void SetNewBaseRotation(Vector3 newRotation)
    {
        // Regenerating bases the target on the new base; currentRotation is left as it is and
        // eases over.
        baseRotation = newRotation;
        GenerateNewTargetRotation();
    }
    
    public void SetNewBasePosition(Vector3 newPosition)
    {
        // The new base affects only the bob, and only while enableYSineMovement is on; otherwise
        // the position is not written.
        basePosition = newPosition;
    }
}
