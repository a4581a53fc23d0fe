/*
 * Asset holding the prefabs for inspector rows. StandartInspectorBuilder instantiates one per
 * field call, and BlockInspector takes the visualisation toggle from it. Each property is set in
 * the Unity inspector through its serialized backing field and is read-only in code.
 */
using Normerix.Analyser.UI.AboutBlock;
using Normerix.Analyser.Views;
using UnityEngine;

namespace Normerix.Analyser.UI
{
    [CreateAssetMenu(
        fileName = "New Block Inspector Elements",
        menuName = "DorlatroAiEdu/Block Inspector Elements")]
    public class BlockInspectorElements : ScriptableObject
    {
        [field: SerializeField] public VisualisationToggleEditor VisualisationToggle { get; private set; }
        [field: SerializeField] public IntFieldEditor Int { get; private set; }
        [field: SerializeField] public FloatFieldEditor Float { get; private set; }
        [field: SerializeField] public TextFieldEditor Text { get; private set; }
        [field: SerializeField] public BooleanFieldEditor Boolean { get; private set; }
        [field: SerializeField] public DropdownFieldEditor Dropdown { get; private set; }
        [field: SerializeField] public InfoText InfoText { get; private set; }
    }
}
