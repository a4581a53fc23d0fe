/*
 * Registers the context system's services with the Reflex container: a context provider built by a
 * factory, the database (the serialized asset, or the shared instance when none is assigned), and
 * the dialogue runner. Separately, Awake creates a rule evaluator listening on the shared database
 * instance, and OnDestroy disposes it, so that listener lasts as long as this component.
 */
using ContextSystem.Miscs;
using ContextSystem.ContextProviders;
using Reflex.Core;
using UnityEngine;
using Yarn.Unity;

namespace ContextSystem
{
    public class ContextSystemInstaller : MonoBehaviour, IInstaller
    {
        [SerializeField]
        private ContextDatabase contextDatabase;

        [SerializeField]
        private DialogueRunner dialogueRunner;

        [SerializeReference]
        private IContextProvider provider;
        private RuleEvaluator _ruleEvaluator;

        private void Awake()
        {
            _ruleEvaluator = new RuleEvaluator(ContextDatabase.Instance);
        }

        public void InstallBindings(ContainerBuilder containerBuilder)
        {
            containerBuilder
                    .AddSingleton(CreateContextProvider)
                    .AddSingleton(CreateContextDatabase())
                    .AddSingleton(dialogueRunner);
        }

        private IContextProvider CreateContextProvider(Container container)
        {
            // The factory overwrites the serialized provider field with a new
            // GlobalContextProvider and registers that object.
            provider = new GlobalContextProvider();
            return provider;
        }

        private ContextDatabase CreateContextDatabase()
        {
            if (!contextDatabase)
                return ContextDatabase.Instance;

            return contextDatabase;
        }

        private void OnDestroy()
        {
            _ruleEvaluator.Dispose();
        }
    }
}
