/*
 * Classification model asset with unchanged base behaviour, only its own type and asset menu
 * entry.
 */
using UnityEngine;

namespace Normerix.Analyser.Workflow
{
    [CreateAssetMenu(
        fileName = "New FallbackClassificationModel",
        menuName = "Normerix/Analyser/Models/Fallback/Classification")]
    public class FallbackClassificationModel : ClassificationModel
    {
    }
}
