/*
 * Fills the date and location labels once at start from the injected level data; the location text
 * is the level's pattern formatted with the location name as argument {0}.
 */
using Normerix.Gameplay;
using Reflex.Attributes;
using TMPro;
using UnityEngine;

namespace Normerix.Analyser.UI
{
    public class DateLocationView : MonoBehaviour
    {
        [SerializeField] private TMP_Text dateField;
        [SerializeField] private TMP_Text locationField;
        
        [Inject] private readonly LevelData _levelData;
        
        private void Start()
        {
            dateField.SetText(_levelData.Date, true);
            locationField.SetText(string.Format(_levelData.LocationPattern, _levelData.LocationName), true);
        }
    }
}
