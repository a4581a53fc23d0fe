/*
 * A UI component that receives pointer enter and exit events and holds an injected AnalyserHub;
 * its handlers and OnDisable take no action.
 */
using Normerix.UI;
using Reflex.Attributes;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Normerix.Analyser.UI
{
    public class TaskListButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [Inject] private readonly AnalyserHub _analyserHub;
        
        private void OnDisable()
        {
        }
        
        public void OnPointerEnter(PointerEventData eventData)
        {
        }

        public void OnPointerExit(PointerEventData eventData)
        {
        }
    }
}
