/*
 * Shows a side panel of editing controls for one analyser block at a time. The editor's
 * options-click event calls OpenInspector, which clears the old rows and lets an IInspectable
 * block add rows through StandartInspectorBuilder. It then adds a visualisation toggle for a
 * VisualizableBlock, injects the new rows and opens the panel. A pipeline change, disabling the
 * inspected block, or a second click on the same block closes the panel, and the panel's onClosed
 * event then removes the rows.
 */
using Normerix.Analyser.Blocks;
using Normerix.Analyser.Core;
using Normerix.Analyser.UI.AboutBlock;
using Normerix.Analyser.Views;
using Reflex.Attributes;
using Reflex.Core;
using Reflex.Injectors;
using UnityEngine;

namespace Normerix.Analyser.UI
{
    public class BlockInspector : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private SidePanel sidePanel;
        [SerializeField] private Transform contentParent;
        [SerializeField] private BlockInspectorElements inspectorElements;
        [SerializeField] private AboutBlockPanel aboutBlockPanel;

        [Inject] private readonly AnalyserEditor _analyserEditor;
        [Inject] private Container _container;
        
        /// <summary>
        /// Block whose controls are shown, or null while closed. OpenInspector reads its old value
        /// to choose between opening and reopening the panel, so it is assigned last.
        /// </summary>
        public AnalyserBlock InspectableBlock { get; private set; }

        private void Awake()
        {
            _analyserEditor.PipelineChanged += OnPipelineChanged;
            _analyserEditor.OnBlockDisabled += OnBlockRemoved;
            _analyserEditor.OnOptionsClicked += OpenInspector;

            sidePanel.onClosed.AddListener(OnClosed);
        }

        public void OpenInspector(AnalyserBlock block)
        {
            // Clicking the inspected block again, or any click while the editor is read-only, acts
            // as a close.
            if (InspectableBlock == block || _analyserEditor.IsReadonly)
            {
                CloseInspector();
                return;
            }

            ClearInspector();
            
            if (block is IInspectable inspectableBlock)
            {
                var standardInspectorBuilder = new StandartInspectorBuilder(inspectorElements, contentParent);
                inspectableBlock.BuildInspector(standardInspectorBuilder);
            }
            
            if (block is VisualizableBlock visualizableBlock)
                CreateVisualisationToggle(visualizableBlock);
            
            // Rows made by Instantiate get their [Inject] members only here, after the builder and
            // the toggle's Initialize have already run.
            GameObjectInjector.InjectRecursive(contentParent.gameObject, _container);

            if (InspectableBlock != null)
                sidePanel.PlayReopenAnimation();
            else
                sidePanel.Open();

            InspectableBlock = block;
        }
        
        public void OpenAboutBlock()
        {
            if (InspectableBlock != null)
                aboutBlockPanel.Open(InspectableBlock);
        }

        public void CloseInspector()
        {
            sidePanel.Close();
            InspectableBlock = null;
        }

        private void OnClosed()
        {
            ClearInspector();
        }

        private void OnBlockRemoved(AnalyserBlock block)
        {
            if (block == InspectableBlock)
                CloseInspector();
        }

        private void OnPipelineChanged()
        {
            CloseInspector();
        }

        private void CreateVisualisationToggle(VisualizableBlock visualizableBlock)
        {
            VisualisationToggleEditor visualisationToggle = Instantiate(
                inspectorElements.VisualisationToggle,
                contentParent);

            visualisationToggle.Initialize(visualizableBlock);
        }

        public void ClearInspector()
        {
            // Each child is detached before Destroy because Destroy only takes effect at the end
            // of the frame. Without SetParent(null), childCount would stay above zero and the loop
            // would never end.
            while (contentParent.childCount > 0)
            {
                Transform child = contentParent.GetChild(0);
                child.SetParent(null);
                Destroy(child.gameObject);
            }
        }
    }
}
