/*
 * Base asset type for analysis models, each carrying a raw or localized title.
 */
using Normerix.Localization;
using UnityEngine;

namespace Normerix.Analyser.Workflow
{
    public abstract class AModelSo : ScriptableObject
    {
        [field: SerializeField] public RawOrLocalizedString Title { get; private set; }
    }
}
