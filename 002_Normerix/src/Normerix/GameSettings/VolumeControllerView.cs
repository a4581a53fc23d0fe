/*
 * Keeps a UI slider in step with the audio manager's master volume: one initialization-phase frame
 * after injection it shows the current volume, then sends each later slider change back to the
 * audio manager until the object is destroyed.
 */
using JSAM;
using R3;
using Reflex.Attributes;
using Reflex.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Normerix.GameSettings
{
    public class VolumeControllerView : MonoBehaviour
    {
        [SerializeField] private Slider masterVolumeSlider;

        [Inject]
        private void Construct(Container _)
        {
            Observable.EveryUpdate(UnityFrameProvider.Initialization).Take(1)
                .Subscribe(_ =>
                {
                    // Setting the value without notify keeps this first sync from calling
                    // SetMasterVolume.
                    masterVolumeSlider.SetValueWithoutNotify(AudioManager.MasterVolume);
                    masterVolumeSlider.onValueChanged.AddListener(SetMasterVolume);
                });
        }

        private void OnDestroy()
        {
            masterVolumeSlider.onValueChanged.RemoveListener(SetMasterVolume);
        }

        private void SetMasterVolume(float volume)
        {
            AudioManager.MasterVolume = volume;
        }
    }
}
