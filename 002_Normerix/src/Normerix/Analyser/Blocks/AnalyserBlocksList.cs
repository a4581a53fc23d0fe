/*
 * Asset listing the block prefabs available to the analyser, each with a per-pipeline count limit.
 * Both lookups key their results by the prefab's BlockInfo.UniqueId and skip entries with no
 * prefab assigned.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace Normerix.Analyser.Blocks
{
    [CreateAssetMenu(fileName = "Blocks List", menuName = "DorlatroAiEdu/Blocks List")]
    public class AnalyserBlocksList : ScriptableObject
    {
        [field: SerializeField] public BlockPrefabConfig[] BlockPrefabs { get; private set; }

        /// <summary>
        /// Maps UniqueId to prefab. ToDictionary throws if two prefabs share a UniqueId, so ids
        /// must be distinct across the list.
        /// </summary>
        public Dictionary<string, AnalyserBlock> GetMappedBlocks()
        {
            return BlockPrefabs.Where(config => config.Prefab != null)
                .ToDictionary(config => config.Prefab.GetComponent<BlockInfo>().UniqueId,
                    config => config.Prefab);
        }

        /// <summary>
        /// Keyed the same way as GetMappedBlocks, so both dictionaries line up for the same ids.
        /// </summary>
        public Dictionary<string, int> GetMaxCountOnPipeline()
        {
            return BlockPrefabs.Where(config => config.Prefab != null)
                .ToDictionary(config => config.Prefab.GetComponent<BlockInfo>().UniqueId,
                    config => config.MaxCountOnPipeline);
        }
    }

    [System.Serializable]
    public class BlockPrefabConfig
    {
        [field: SerializeField] public AnalyserBlock Prefab { get; private set; }
        /// <summary>
        /// The tooltip states that 0 means no limit; this class only stores the value and does not
        /// enforce it.
        /// </summary>
        [field: SerializeField, Tooltip("Сколько блоков этого типа может быть на одном пайплайне. 0 - без ограничений.")] public int MaxCountOnPipeline { get; private set; }
    }
}
