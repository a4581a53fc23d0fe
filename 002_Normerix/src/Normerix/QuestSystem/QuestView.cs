/*
 * Shows quest progress and steps through the serialized quest list. Each quest's criteria point to
 * sub-entries. For each sub-entry the view instantiates one QuestLine showing its name,
 * description and a done/total count. A line redraws whenever the database reports a change to any
 * blackboard value its criteria use. When a sub-entry finishes, TrySetupNextQuest checks every
 * sub-entry, and if all pass it removes the lines and listeners and moves on. The index starts at
 * -1 and is incremented before each use.
 */
using System;
using AlexTools.Extensions;
using ContextSystem;
using ContextSystem.Blackboards;
using ContextSystem.Entries;
using ContextSystem.Attributes;
using ContextSystem.ContextProviders;
using QuestSystem;
using Reflex.Attributes;
using R3;
using UnityEngine;

namespace Normerix.QuestSystem
{
    public class QuestView : MonoBehaviour
    {
        /// <summary>
        /// SetupNextQuest increments before reading, so a written value of 2 makes the next setup
        /// show quest 3.
        /// </summary>
        public int CurrentQuestIndex { get => _currentQuestIndex; set => _currentQuestIndex = value; }
        private int _currentQuestIndex = -1;
        
        [Serializable]
        private struct Quest
        {
            [EntryFilter(BaseType = typeof(QuestEntry))]
            public EntryReference reference;
        }

        [SerializeField]
        private Quest[] quests;
        [SerializeField]
        private QuestLine questLinePrefab;
        [SerializeField]
        private RectTransform quesLineContainer;

        private QuestEntry _currentQuest;
        
        private ContextDatabase _contextDatabase;
        private IContextProvider _contextProvider;

        private QuestLine[] _questLines;

        private IDisposable _disposable;

        [Inject]
        private void Construct(ContextDatabase contextDatabase, IContextProvider contextProvider)
        {
            _contextDatabase = contextDatabase;
            _contextProvider = contextProvider;
        }

        private void Start()
        {
            SetupNextQuest();
        }

        private void OnDestroy()
        {
            _disposable?.Dispose();
        }

        private void TrySetupNextQuest()
        {
            // Returns at the first failing check; a sub-entry missing from the database is skipped
            // and does not block advancing.
            foreach (BlackboardCriterion blackboardCriterion in _currentQuest.criteria)
            {
                if (_contextDatabase.TryGetEntry(blackboardCriterion.reference, out QuestEntry entry))
                {
                    foreach (BlackboardCriterion data in entry.criteria)
                    {
                        if (!_contextProvider.Check(data))
                        {
                            return;
                        }
                    }
                }
            }

            SetupNextQuest();
        }

        private void SetupNextQuest()
        {
            // Old lines and listeners are cleared before the index moves, even when the list is
            // exhausted, so finishing the last quest leaves nothing shown.
            _questLines?.ForEach(x => Destroy(x.gameObject));
            _disposable?.Dispose();
            // With 3 quests the index goes -1→0 on Start, then to 1 and 2; the fourth call makes
            // it 3 and returns.
            if (++CurrentQuestIndex >= quests.Length) return;
            EntryReference reference = quests[_currentQuestIndex].reference;
            if (!_contextDatabase.TryGetEntry(reference, out _currentQuest))
                return;
            
            DisposableBuilder builder = Disposable.CreateBuilder();
            // Advancing during the first render would destroy the partly filled line array and
            // dispose listeners still being built. So a completion found while settingUp only sets
            // advanceAsked, and the advance runs once setup ends.
            bool settingUp = true, advanceAsked = false;
            _questLines = new QuestLine[_currentQuest.criteria.Length];
            for (int i = 0; i < _currentQuest.criteria.Length; i++)
            {
                EntryReference entryReference = _currentQuest.criteria[i].reference;
                QuestLine questLine = Instantiate(questLinePrefab, quesLineContainer);
                _questLines[i] = questLine;
                // A sub-entry missing from the database still gets an empty line, but no text or
                // listener.
                if (_contextDatabase.TryGetEntry(entryReference, out QuestEntry entry))
                {
                    void SubEntryDataChanged(BaseEntry _, IContextProvider __)
                    {
                        UpdateText();
                    }

                    void UpdateText()
                    {
                        int amount = 0;
                        foreach (BlackboardCriterion blackboardCriterion in entry.criteria)
                        {
                            if (_contextProvider.Check(blackboardCriterion))
                            {
                                // Counts passing criteria. Completion fires when the last one
                                // passes; for example, with 3 criteria it fires when amount
                                // reaches 3.
                                if(++amount >= entry.criteria.Length)
                                {
                                    if (settingUp) advanceAsked = true;
                                    else TrySetupNextQuest();
                                }
                            }
                        }

                        questLine.progress.text = GetProgressString();
                        questLine.label.text = entry.name;
                        questLine.description.text = entry.description;
                        
                        string GetProgressString()
                        {
                            // Single-criterion lines show no counter; 2 of 3 passing shows "2/3".
                            if (entry.criteria.Length <= 1) return "";
                            return $"{amount}/{entry.criteria.Length}";
                        }
                    }

                    UpdateText();

                    foreach (BlackboardCriterion data in entry.criteria)
                    {
                        // One listener per criterion reference, each paired with a disposable that
                        // removes it, so disposing _disposable unhooks the whole quest.
                        _contextDatabase.AddListener(data.reference, SubEntryDataChanged);
                        Disposable.Create(() => _contextDatabase.RemoveListener(data.reference, SubEntryDataChanged)).AddTo(ref builder);
                    }
                }
            }

            _disposable = builder.Build();
            settingUp = false;
            // Runs a deferred advance only after the listeners are registered and setup is marked
            // over.
            if (advanceAsked) TrySetupNextQuest();
        }
    }
}
