/*
 * Asset that holds the three result preview prefabs and registers each one as a singleton in a
 * Reflex container, so injected code asking for one of these preview types receives the prefab.
 */
using Reflex.Core;
using UnityEngine;

namespace Normerix.Analyser.UI
{
    [CreateAssetMenu(
        fileName = "NewResultPreviewPrefabsList", 
        menuName = "Normerix/Analyser/Result Preview Prefabs")]
    public class ResultPreviewPrefabs : ScriptableObject
    {
        [SerializeField] private ResultImagePreview imagePreviewPrefab;
        [SerializeField] private ResultTablePreview tablePreviewPrefab;
        [SerializeField] private ResultChartPreview pointsChartPreview;
        
        public void InstallBindings(ContainerBuilder containerBuilder)
        {
            containerBuilder.AddSingleton(imagePreviewPrefab);
            containerBuilder.AddSingleton(tablePreviewPrefab);
            containerBuilder.AddSingleton(pointsChartPreview);
        }
    }
}
