/*
 * Subscribes to a context database's entry actions when constructed and unsubscribes on Dispose.
 * Each entry whose exact runtime type is RuleEntry or QuestEntry goes to the provider for
 * processing.
 */
using System;
using ContextSystem.ContextProviders;
using DialogueSystem;
using ContextSystem.Entries;
using Normerix.QuestSystem;

namespace ContextSystem.Miscs
{
    public sealed class RuleEvaluator : IDisposable
    {
        private readonly ContextDatabase _contextDatabase;

        public RuleEvaluator(ContextDatabase contextDatabase)
        {
            _contextDatabase = contextDatabase;
            Initialize();
        }

        private void OnEntryAction(BaseEntry entry, IContextProvider provider)
        {
            var type = entry.GetType();

            // This is an exact type match, not inheritance, so a YarnDialogueEntry or any other
            // RuleEntry subclass is ignored.
            if (type == typeof(RuleEntry) ||
                type == typeof(QuestEntry))
            {
                provider.Process(entry);
            }
        }

        private void Initialize()
        {
            _contextDatabase.AddListener(OnEntryAction);
        }

        public void Dispose()
        {
            _contextDatabase.RemoveListener(OnEntryAction);
        }
    }
}
