/*
 * Exposes one public method, for UI event wiring, that forwards to the injected editor's
 * RecenterViewport.
 */
using Normerix.Analyser.Core;
using Reflex.Attributes;
using UnityEngine;
using UnityEngine.UI;

namespace Normerix.Analyser.UI.Widgets
{
    public class ViewportControls : MonoBehaviour
    {
        [Inject] private readonly AnalyserEditor _editor;
        
        public void GoToBlocksCenter()
        {
            _editor.RecenterViewport();
        }
    }
}
