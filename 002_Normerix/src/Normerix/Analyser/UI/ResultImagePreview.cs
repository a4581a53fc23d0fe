/*
 * Shows a photo result one image at a time, with previous and next buttons. SetInfo fills the
 * common header, hands the drag handler and previews parent to the drag element, then shows the
 * first photo. SetImage swaps the displayed texture, points the drag element at the same photo and
 * refreshes the buttons, so the shown image and the draggable one match.
 */
using Normerix.Analyser.Data;
using Normerix.Analyser.Pipelines.Results;
using Normerix.DragAndDrop;
using UnityEngine;
using UnityEngine.UI;

namespace Normerix.Analyser.UI
{
    public class ResultImagePreview : ResultPreview
    {
        [SerializeField] private RawImage rawImage;
        [SerializeField] private Button previousButton;
        [SerializeField] private Button nextButton;
        [SerializeField] private DndResultElement dndResultElement;
        
        private PhotoDataset _photoDataset;
        private int _currentIndex;
        
        private void Start()
        {
            UpdateButtons();
        }
        
        private void UpdateButtons()
        {
            // Example with 3 photos: index 0 disables only previous, index 2 disables only next,
            // and index 1 enables both.
            previousButton.interactable = _currentIndex > 0;
            // A null dataset counts as no photos, so the button stays off.
            nextButton.interactable = _currentIndex < (_photoDataset?.Photos.Count ?? 0) - 1;
        }

        private void SetImage(int index)
        {
            // An out-of-range index logs a warning and leaves the current image, index and buttons
            // unchanged.
            if (index < 0 || index >= _photoDataset.Photos.Count)
            {
                Debug.LogWarning("Index out of bounds for photo dataset.");
                return;
            }
            
            _currentIndex = index;
            
            TakenPhoto tp = _photoDataset.Photos[index];
            rawImage.texture = tp.texture;
            dndResultElement.SetTargetPhotoable(tp.texture, tp.photoable);
            
            UpdateButtons();
        }
        
        public void SetInfo(RectTransform dndPreviewContainer, DndDragHandler dndDragHandler, PhotoResult result)
        {
            SetCommonInfo(result);

            dndResultElement.SetDragHandler(dndDragHandler);
            dndResultElement.SetPreviewsParent(dndPreviewContainer);
            
            _photoDataset = result.Photos;
            // For null or empty data the method stops before SetImage, so this call sets neither
            // the raw image nor the drag target.
            if (_photoDataset == null || _photoDataset.Photos.Count == 0)
            {
                Debug.LogWarning("Photo dataset is empty or null.");
                return;
            }
            
            SetImage(0);
        }
        
        public void Previous()
        {
            if (_currentIndex > 0)
            {
                SetImage(_currentIndex - 1);
            }
        }
        
        public void Next()
        {
            // Needs a non-null dataset; without one UpdateButtons keeps the button off.
            if (_currentIndex < _photoDataset.Photos.Count - 1)
            {
                SetImage(_currentIndex + 1);
            }
        }
    }
}
