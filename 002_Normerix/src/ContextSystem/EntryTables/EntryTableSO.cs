/*
 * Asset holding three lists of facts, rules and events, exposed through IEntryTable. Context-menu
 * items on each list call the private Create methods to append new entries, and SerializeReference
 * keeps their concrete subtypes. Enumeration yields every fact, then every rule, then every event,
 * each in list order.
 */
using System.Collections;
using System.Collections.Generic;
using ContextSystem.Attributes;
using ContextSystem.Entries;
using DialogueSystem;
using Normerix.QuestSystem;
using UnityEngine;

namespace ContextSystem.EntryTables
{
    [CreateAssetMenu(menuName = "Normerix/ContextSystem/Create EntryTableSO")]
    public class EntryTableSO : ScriptableObject, IEntryTable
    {
        /// <summary>
        /// SerializeReference lets this list hold ScopeEntry instances as well as plain FactEntry
        /// ones.
        /// </summary>
        [SerializeReference]
        [ContextMenuItem("Create FactEntry", "CreateFactEntry")]
        [ContextMenuItem("Create ScopeEntry", "CreateScopeEntry")]
        private List<FactEntry> facts;

        /// <summary>
        /// Holds RuleEntry and its YarnDialogueEntry and QuestEntry subtypes.
        /// </summary>
        [SerializeReference]
        [ContextMenuItem("Create RuleEntry", "CreateRuleEntry")]
        [ContextMenuItem("Create YarnDialogueEntry", "CreateYarnDialogueEntry")]
        [ContextMenuItem("Create QuestEntry", "CreateQuestEntry")]
        private List<RuleEntry> rules;

        [SerializeReference]
        [ContextMenuItem("Create EventEntry", "CreateEventEntry")]
        private List<EventEntry> events;


        /// <summary>
        /// The table's name is the asset's object name.
        /// </summary>
        public string Name => name;

        public IList<FactEntry> Facts => facts;
        public IList<RuleEntry> Rules => rules;
        public IList<EventEntry> Events => events;

        private void CreateFactEntry() => facts.Add(new FactEntry());
        private void CreateScopeEntry() => facts.Add(new ScopeEntry());
        private void CreateRuleEntry() => rules.Add(new RuleEntry());
        private void CreateYarnDialogueEntry() => rules.Add(new YarnDialogueEntry());
        private void CreateQuestEntry() => rules.Add(new QuestEntry());
        private void CreateEventEntry() => events.Add(new EventEntry());

        [ContextMenu("ToJson")]
        private void ToJson()
        {
            // Logs the asset's serialized form, pretty-printed, for inspection in the console.
            Debug.Log(JsonUtility.ToJson(this, true));
        }

        public IEnumerator<BaseEntry> GetEnumerator()
        {
            foreach (FactEntry entry in facts)
                yield return entry;

            foreach (RuleEntry entry in rules)
                yield return entry;

            foreach (EventEntry entry in events)
                yield return entry;
        }

        /// <summary>
        /// The non-generic form forwards to the typed iterator.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
