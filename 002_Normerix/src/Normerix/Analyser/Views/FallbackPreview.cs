/*
 * Visualisation element that shows a text message in a TextMeshPro field.
 */
using UnityEngine;
using TMPro;

namespace Normerix.Analyser.Views
{
    public class FallbackPreview : MonoBehaviour
    {
        [SerializeField] private TMP_Text messageField;

        public void SetMessage(string message)
        {
            messageField.text = message;
        }
    }
}
