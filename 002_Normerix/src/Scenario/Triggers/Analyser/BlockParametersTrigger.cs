/*
 * Trigger that is set while a block, found by object ID, has parameters matching a configured
 * name-to-value dictionary. It waits for the ID to register, looks for an AnalyserBlock in the
 * registered object's children, and follows that block's parameter observer. A new registration
 * under the ID switches over to the new block's stream. An object without a block, or with a block
 * that does not expose its parameters, logs a warning and produces no values.
 */
using System.Collections.Generic;
using Normerix.Analyser.Blocks;
using Normerix.Extensions;
using Normerix.UniqueId;
using Reflex.Attributes;
using R3;
using UnityEngine;
using Scenario.Attributes;
using AYellowpaper.SerializedCollections;

namespace Scenario.Triggers.Analyser
{
    [ScenarioTrigger("Analyser/Block Parameters")]
    public class BlockParametersTrigger : AScenarioTriggerWithSubscription
    {
        [SerializeField] private ObjectIdReference targetBlockId;
        [SerializeField] private SerializedDictionary<string, string> parameters;
        
        [Inject] private readonly ObjectIdsRepository _repository = null;

        protected override void OnStartObserve()
        {
            // Switch drops the previous block's stream whenever a new GameObject registers under
            // the ID, so only the latest block drives the flag.
            Subscription = targetBlockId
                .ObserveRegistration(_repository)
                .Select(ObserveBlockParameters)
                .Switch()
                .Subscribe(OnParametersMeet);
        }

        private Observable<bool> ObserveBlockParameters(GameObject gameObject)
        {
            if (gameObject.TryGetComponentInChildren(out AnalyserBlock block))
            {
                if (block is IInspectableParameters inspectableParameters)
                {
                    // Each parameter snapshot is turned into a bool by comparing it with the
                    // target dictionary.
                    return inspectableParameters.ParametersObserver
                        .StartObserving().Select(MatchesTargetParameters);
                }
                else
                {
                    Debug.LogWarning(
                        $"GameObject {gameObject.name} with ID '{targetBlockId}' is not a IInspectableParameters.",
                        gameObject);
                }
            }
            else
            {
                Debug.LogWarning(
                    $"GameObject {gameObject.name} with ID '{targetBlockId}' is not a AnalyserBlock.",
                    gameObject);
            }

            // The empty stream emits no value, so IsTriggered keeps whatever it held before.
            return Observable.Empty<bool>();
        }

        /// <summary>
        /// Every configured pair must be present with an equal value, and extra block parameters
        /// are ignored. For example, the target {mode: fast} gives true against {mode: fast, size:
        /// 3} and false against {mode: slow}. An empty target matches any snapshot.
        /// </summary>
        private bool MatchesTargetParameters(IReadOnlyDictionary<string, string> blockParameters)
        {
            foreach ((string targetParameterName, string targetParameterValue) in parameters)
            {
                if (!blockParameters.TryGetValue(targetParameterName, out string blockParameterValue)
                    || blockParameterValue != targetParameterValue)
                {
                    return false;
                }
            }

            return true;
        }

        private void OnParametersMeet(bool state)
        {
            IsTriggered.Value = state;
        }

        public override IScenarioTrigger Clone()
        {
            // Clone builds a new ID reference and a new dictionary. There are no check flags to
            // copy here.
            return new BlockParametersTrigger
            {
                targetBlockId = new ObjectIdReference(targetBlockId.Value),
                parameters = new SerializedDictionary<string, string>(parameters)
            };
        }
    }
}
