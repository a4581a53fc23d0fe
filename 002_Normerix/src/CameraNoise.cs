/*
 * Drives the virtual camera's Perlin noise from the photo module's enabled state. While photo mode
 * is off, the amplitude and frequency gains tween over _transitionDuration towards the upper
 * amplitude and 0.2. While it is on, they tween towards the lower amplitude and 0.1. Both
 * amplitude targets are scaled by the shake intensity at the moment the tween starts. A change of
 * intensity replaces the amplitude immediately, using whichever factor matches the current photo
 * state.
 */
using Cinemachine;
using Normerix.Atomic;
using Normerix.Gameplay;
using DG.Tweening;
using R3;
using Reflex.Attributes;
using UnityEngine;
using Random = UnityEngine.Random;

public class CameraNoise : MonoBehaviour
{
    [SerializeField] 
    private CinemachineVirtualCamera _camera;
    [SerializeField]
    private FloatAtom _shakeIntensity;
    [SerializeField]
    private float _lowCameraShakeAmplitude = 1f;
    [SerializeField]
    private float _upCameraShakeAmplitude = 2f;
        
    [SerializeField]
    private float _transitionDuration = 3f;
        
    [Inject]
    private readonly PhotoModule _photoModule;
    private CinemachineBasicMultiChannelPerlin _noise;
    private Tween _amplitudeTween;
    private Tween _frequencyTween;
    
    private void Start()
    {
        // Fetched before subscribing because every handler below reads or writes the noise
        // component.
        _noise = _camera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
        
        // The subscription is disposed with this GameObject; the shake intensity handler is removed
        // in OnDestroy.
        _photoModule.EnabledProperty.Subscribe(value =>
        {
            if (!value)
            {
                EnableNoise(); 
                return; 
            }
            
            DisableNoise();
        }).AddTo(gameObject);
        _shakeIntensity.OnValueChanged += HandleShakeValueChanged;
    }

    /// <summary>
    /// Stops only the amplitude tween and snaps the gain, so a running frequency tween keeps going.
    /// With lower 1, upper 2 and intensity 0.5, the gain becomes 0.5 with photo mode on and 1.0
    /// with it off.
    /// </summary>
    private void HandleShakeValueChanged(float newValue)
    {
        _amplitudeTween?.Kill();
        _noise.m_AmplitudeGain = _photoModule.Enabled 
            ?  _lowCameraShakeAmplitude * _shakeIntensity
            : _upCameraShakeAmplitude * _shakeIntensity;
    }

    private void EnableNoise()
    {
        // Both gain tweens are killed first so old and new tweens never write the same gain at
        // once.
        KillTweens();
        
        _amplitudeTween = DOTween.To(
            () => _noise.m_AmplitudeGain,
            x => _noise.m_AmplitudeGain = x,
            _upCameraShakeAmplitude * _shakeIntensity,
            _transitionDuration
        );

        _frequencyTween = DOTween.To(
            () => _noise.m_FrequencyGain,
            x => _noise.m_FrequencyGain = x,
            0.2f,
            _transitionDuration
        );
    }

    private void DisableNoise()
    {
        KillTweens();
        
        _amplitudeTween = DOTween.To(
            () => _noise.m_AmplitudeGain,
            x => _noise.m_AmplitudeGain = x,
            _lowCameraShakeAmplitude  * _shakeIntensity,
            _transitionDuration
        );

        _frequencyTween = DOTween.To(
            () => _noise.m_FrequencyGain,
            x => _noise.m_FrequencyGain = x,
            0.1f,
            _transitionDuration
        );
    }

    private void KillTweens()
    {
        _amplitudeTween?.Kill();
        _frequencyTween?.Kill();
    }

    private void OnDestroy()
    {
        KillTweens();
        _shakeIntensity.OnValueChanged -= HandleShakeValueChanged;
    }
}
