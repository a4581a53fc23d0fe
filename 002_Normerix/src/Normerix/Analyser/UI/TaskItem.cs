/*
 * Shows one numbered task line and can redraw it wrapped in TextMeshPro strikethrough tags; the
 * index and text are kept so MarkCompleted can rebuild the same line.
 */
using TMPro;
using UnityEngine;

namespace Normerix.Analyser.UI
{
    public class TaskItem : MonoBehaviour
    {
        [SerializeField] private TMP_Text textField;
        
        private int _taskIndex;
        private string _taskText;
        
        public void SetInfo(int index, string text)
        {
            _taskIndex = index;
            _taskText = text;
            
            textField.text = $"{_taskIndex}. {_taskText}";
        }

        public void MarkCompleted()
        {
            textField.text = $"<s>{_taskIndex}. {_taskText}</s>";
        }
    }
}
