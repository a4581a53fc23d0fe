/*
 * Holds the photos taken for one dataset config and tracks whether every item the config asks for
 * has a photo. AddOrUpdateEntry keeps one photo per photoable, swapping in a new shot only when
 * its accuracy is higher, and then recomputes the AllCaptured flag. Remove also recomputes the
 * flag, while RemoveWithoutNotify leaves it as it was. Visualize builds a dropdown over the photos
 * that switches an image preview between them.
 */
using System.Collections.Generic;
using System.Linq;
using Normerix.Analyser.UI;
using Normerix.Analyser.Views;
using Normerix.Datasets;
using PhotoSystem;
using R3;

namespace Normerix.Analyser.Data
{
    public class PhotoDataset : IDataset, Visualisation.IVisualisable
    {
        public string Id { get; }
        public DatasetConfig Config { get; }
        public List<TakenPhoto> Photos { get; } = new List<TakenPhoto>();
        public Observable<bool> AllCaptured => _allCaptured;

        /// <summary>
        /// Starts false and changes only in RecalculateCapturedItems, so it stays false until the
        /// first add or remove.
        /// </summary>
        private readonly ReactiveProperty<bool> _allCaptured = new ReactiveProperty<bool>(false);

        public PhotoDataset(DatasetConfig config)
        {
            Id = config.Id;
            Config = config;
        }

        public bool ReadyToVisualise => Photos?.Count > 0;

        public void Visualize(Visualisation.IVisualisationBuilder builder)
        {
            if (Photos.Count <= 0)
            {
                builder.AddFallback("Нет изображений для визуализации");
                return;
            }
            // The dropdown callback indexes this snapshot, so later adds or removes on Photos
            // cannot shift or break the indices it already shows.
            var photos = new List<TakenPhoto>(Photos);

            string[] dropDownList = new string[photos.Count];
            for (int i = 0; i < photos.Count; i++)
            {
                dropDownList[i] = $"Изображение {i + 1}";
            }
            // Dropdown index i matches photos[i], and the preview starts on the first photo to
            // match the initial value 0.
            DropdownFieldEditor dropdownField = builder.AddDropdown(dropDownList).SetTitle("Выберите·изображение").SetValue(0);
            RawImagePreview imagePreview = builder.AddRawImagePreview(photos[0].texture);
            dropdownField.OnValueChanged(value =>
            {
                imagePreview.SetRawImage(photos[value].texture);
            });
        }
        
        private void RecalculateCapturedItems()
        {
            // Set difference of wanted items minus photographed items. Example: the config wants A
            // and B, and the photos cover A and C, so missing is {B} and the flag is false. Photos
            // of items outside the config never count.
            HashSet<PhotoableData> itemsToCaptureSet = Config.ItemsToCapture.ToHashSet();
            HashSet<PhotoableData> itemPhotosSet = Photos.Select(photo => photo.photoable).ToHashSet();
            List<PhotoableData> missingPhotos = itemsToCaptureSet.Except(itemPhotosSet).ToList();
            _allCaptured.Value = missingPhotos.Count == 0;
        }

        private void Add(ItemPhoto itemPhoto)
        {
            Photos.Add(new TakenPhoto(itemPhoto));
        }
        
        public bool AddOrUpdateEntry(ItemPhoto itemPhoto)
        {
            var existingItem = Photos.Find(item => item.photoable == itemPhoto.data);
            
            if (existingItem != null)
            {
                // Ties keep the existing photo. An existing accuracy of 0.8 and a new 0.8 returns
                // false and changes nothing.
                if (existingItem.accuracy >= itemPhoto.accuracy) return false;
                // No recalculation here because Add is followed by RecalculateCapturedItems in
                // this same method.
                RemoveWithoutNotify(existingItem);
            }
            Add(itemPhoto);
            RecalculateCapturedItems();
            return true;
        }
        
        public bool RemoveWithoutNotify(TakenPhoto photo)
        {
            // AllCaptured is not recomputed, so it can report a stale value until the next Add or
            // Remove.
            return Photos.Remove(photo);
        }
        
        public bool Remove(TakenPhoto photo)
        {
            bool removed = Photos.Remove(photo);
            RecalculateCapturedItems();
            return removed;
        }
    }
}
