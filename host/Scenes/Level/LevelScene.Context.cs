/*
 * Builds the level's context layer: one entry table asset holding a scope, facts, events, a rule,
 * a dialogue entry and quests, registered in the context database, plus the installers that
 * receive the database, the dialogue runner, the history view, the quest view and the trigger
 * configs. Entry ids come from Id, which hashes scope and key. An id written into a criterion,
 * modification, trigger helper or config therefore matches an entry only if it is built from that
 * entry's scope and key. BuildEntries and BuildQuests fill the table that BuildContext creates,
 * and the HUD parts hang under level.Hud, which must already be set.
 */
using System.Collections.Generic;
using ContextSystem;
using ContextSystem.Blackboards;
using ContextSystem.Entries;
using ContextSystem.EntryTables;
using DialogueSystem;
using InteractionSystem;
using Normerix.DialogueSystem;
using Normerix.QuestSystem;
using PolyAndCode.UI;
using QuestSystem;
using TMPro;
using TriggerSystem;
using UnityEngine;
using Yarn.Unity;

namespace Normerix.Host.Scenes
{
    public static partial class LevelScene
    {
        /// <summary>
        /// Facts, rules, events and the objects that write them, the dialogue runner with its
        /// presenters, the dialogue history and the quest tracker.
        /// </summary>
        private static void BuildContext(Level level)
        {
            // The table starts with empty facts, rules and events lists; everything BuildEntries
            // and BuildQuests create reaches it through table.Add in Entry.
            var table = Scenes.Build.Asset<EntryTableSO>("LevelEntries")
                .Set("facts", new List<FactEntry>()).Set("rules", new List<RuleEntry>()).Set("events", new List<EventEntry>());
            var database = Scenes.Build.Asset<ContextDatabase>("ContextDatabase");
            // Adding the table to the database's tables list is what ties these entries to the
            // database handed to ContextSystemInstaller below.
            database.Get<List<EntryTableSO>>("tables").Add(table);
            BuildEntries(level, table);

            // This one runner also goes to ContextSystemInstaller, so the context system and the
            // dialogue presenters built on the HUD share it; the out value is discarded.
            var runner = DialogueRig.Build(level.Hud, DialogueRig.Project("Level.yarn"), out _);
            Installer<ContextSystemInstaller>(level)
                .Set("contextDatabase", database)
                .Set("dialogueRunner", runner);
            Installer<NormerixDialogueInstaller>(level).Set("config", DialogueRig.Config());

            // The history panel sits at x 1160 on the HUD, and the scroll area inside it has the
            // same 400 by 800 size.
            var history = Ui.Rect(level.Hud, "DialogueHistory", new Vector2(1160f, 0f), new Vector2(400f, 800f));
            var scroll = Ui.Rect(history, "Scroll", Vector2.zero, new Vector2(400f, 800f));
            var scrollRect = scroll.gameObject.AddComponent<RecyclableScrollRect>();
            // Content starts at height 0; the prototype cell, a child of the scroll area, is the
            // template row given to the recyclable scroll rect.
            scrollRect.content = Ui.Rect(scroll, "Content", Vector2.zero, new Vector2(400f, 0f));
            scrollRect.PrototypeCell = HistoryCell(scroll);
            var historyView = history.gameObject.AddComponent<DialogueHistoryView>()
                .Set("container", history)
                .Set("recyclableScrollRect", scrollRect);
            Installer<DialogueHistoryInstaller>(level).Set("view", historyView);

            // The quest panel is 400 by 300 at (750, 300) and serves as the container for the
            // quest lines.
            var quests = Ui.Rect(level.Hud, "Quests", new Vector2(750f, 300f), new Vector2(400f, 300f));
            var questView = quests.gameObject.AddComponent<QuestView>()
                .Set("questLinePrefab", QuestLinePrefab())
                .Set("quesLineContainer", quests);
            // Quest entries go into the same table before QuestInstaller gets the view, and
            // BuildQuests also fills the view's quests list.
            BuildQuests(table, questView);
            Installer<QuestInstaller>(level).Set("questView", questView);

            // Each config field holds an entry id computed the way Entry computes it. The two
            // photo events use the level scope, matching the album_photo and item_photo events
            // made in BuildEntries, and the last-value facts use the global scope, matching the
            // global facts there.
            Installer<TriggersIntaller>(level).Set("photoableConfig", Scenes.Build.Asset<PhotoableTriggersConfig>("PhotoableTriggersConfig", config =>
            {
                config.albumPhotoEvent = Id("level", "album_photo");
                config.itemPhotoEvent = Id("level", "item_photo");
                config.lastItemTitle = Id("global", "last_item_title");
                config.lastItemDataset = Id("global", "last_item_dataset");
                config.lastPhotoAccuracy = Id("global", "last_photo_accuracy");
            })).Set("inputConfig", Scenes.Build.Asset<InputTriggersConfig>("InputTriggersConfig", config => config.lastInputTime = Id("global", "last_input_time")));
        }

        /// <summary>
        /// An entry's id as the editor stores it: the hash of "scope_key".
        /// </summary>
        public static int Id(string scope, string key) => AlexTools.Hash.Hash.DefaultFunc(scope + "_" + key);

        /// <summary>
        /// Creates an entry of type T and sets its key, its id from Id(scope, key) and its scope
        /// reference. It adds the entry to the table before returning it, so callers can still fill
        /// in criteria or text. A global entry gets scope 0. Any other scope points at Id("global",
        /// scope), the id of the ScopeEntry registered under that key. For example,
        /// Entry&lt;EventEntry&gt;(table, "album_photo", "level") gets id Id("level",
        /// "album_photo") and scope Id("global", "level"), the id of the entry made by
        /// Entry&lt;ScopeEntry&gt;(table, "level").
        /// </summary>
        internal static T Entry<T>(IEntryTable table, string key, string scope = "global") where T : BaseEntry, new()
        {
            var entry = new T().Set("key", key).Set("id", Id(scope, key))
                .Set("scope", (EntryReference)(scope == "global" ? 0 : Id("global", scope)));
            table.Add(entry);
            return entry;
        }

        /// <summary>
        /// The level's facts (a HUD button's presses, the fact zone, the last photo, the last input,
        /// the console's use), the "level" scope whose events count themselves, the photo and terminal
        /// events, a rule that counts the presses made inside the zone and one that starts the zone's
        /// dialogue once; the button, the zone, the terminal and the console that write them.
        /// </summary>
        private static void BuildEntries(Level level, IEntryTable table)
        {
            // The scope entry is itself global, so its id is Id("global", "level"), the value each
            // level-scoped entry stores as its scope.
            Entry<ScopeEntry>(table, "level");
            // All eleven facts are global, so each id is the hash of "global_" plus the key, which
            // is what the criteria, modifications, helpers and configs recompute.
            foreach (var key in new[] { "button_presses", "in_zone", "zone_presses", "presses_in_zone", "zone_dialogue_seen", "zone_briefed", "last_item_title", "last_item_dataset", "last_photo_accuracy", "last_input_time", "console_used" })
                Entry<FactEntry>(table, key);
            Entry<EventEntry>(table, "album_photo", "level");
            Entry<EventEntry>(table, "item_photo", "level");
            Entry<EventEntry>(table, "terminal_used", "level");
            // The rule matches while in_zone is exactly 1 and button_presses is 1 or more, and
            // then adds 1 to both zone_presses and presses_in_zone; those two facts feed the
            // study_zone and three_presses quests.
            var rule = Entry<RuleEntry>(table, "press_in_zone");
            rule.criteria = new[]
            {
                new BlackboardCriterion { reference = Id("global", "in_zone"), min = 1, max = 1 },
                new BlackboardCriterion { reference = Id("global", "button_presses"), min = 1, max = int.MaxValue },
            };
            rule.modifications = new[]
            {
                new BlackboardModification { factReference = Id("global", "zone_presses"), value = 1, operation = BlackboardModification.OperationType.Add },
                new BlackboardModification { factReference = Id("global", "presses_in_zone"), value = 1, operation = BlackboardModification.OperationType.Add },
            };

            // The dialogue needs in_zone at 1 and zone_dialogue_seen at 0. Its modification writes
            // 1 to zone_dialogue_seen and leaves the operation at its default. Once that fact
            // reads 1, the 0-to-0 criterion fails and the FactZone node cannot start again.
            var zoneDialogue = Entry<YarnDialogueEntry>(table, "zone_dialogue");
            zoneDialogue.startNode = "FactZone";
            zoneDialogue.criteria = new[]
            {
                new BlackboardCriterion { reference = Id("global", "in_zone"), min = 1, max = 1 },
                new BlackboardCriterion { reference = Id("global", "zone_dialogue_seen"), min = 0, max = 0 },
            };
            zoneDialogue.modifications = new[] { new BlackboardModification { factReference = Id("global", "zone_dialogue_seen"), value = 1 } };

            // The button is built with no click handler of its own; its helper points at the
            // button_presses fact id, and each click calls PlusPlus on the helper.
            var button = Ui.Button(level.Hud, "FactButton", "Press", null, new Vector2(750f, -450f));
            var helper = button.gameObject.AddComponent<ContextTriggerHelper>().Set("eventEntryToCall", (EntryReference)Id("global", "button_presses"));
            Ui.Wire(button.onClick, helper.PlusPlus);
            // These listeners come from UnityEditor, so they are stored as persistent listeners on
            // the interaction events and this code only builds inside the editor. The terminal
            // calls its level-scoped terminal_used event, and the console calls Set on
            // console_used with the constant argument 1.
            UnityEditor.Events.UnityEventTools.AddVoidPersistentListener(UseEvent(level, "Terminal", out var terminal, Id("level", "terminal_used")), terminal.Call);
            UnityEditor.Events.UnityEventTools.AddIntPersistentListener(UseEvent(level, "Console", out var console, Id("global", "console_used")), console.Set, 1);

            // The zone is a 2-unit trigger cube centred at (6, 1, 0), so it spans x 5 to 7, y 0 to
            // 2 and z -1 to 1; its TriggerZone points at in_zone, the fact both the rule and the
            // dialogue check.
            var zone = Scenes.Build.Go("FactZone");
            zone.transform.position = new Vector3(6f, 1f, 0f);
            var box = zone.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(2f, 2f, 2f);
            zone.AddComponent<TriggerZone>().Set("entryReference", (EntryReference)Id("global", "in_zone"));
        }

        /// <summary>
        /// The use event of a usable object, and a trigger helper on it for the entry.
        /// </summary>
        private static UnityEngine.Events.UnityEvent<IInteractable> UseEvent(Level level, string name, out ContextTriggerHelper helper, int entry)
        {
            // Only the scene's root objects are searched, by exact name, so Terminal and Console
            // must be root objects carrying an InteractableObject; Array.Find returns null when no
            // name matches. The returned event is the interactionEvent field, read by name.
            var usable = System.Array.Find(level.Scope.scene.GetRootGameObjects(), g => g.name == name);
            helper = usable.AddComponent<ContextTriggerHelper>().Set("eventEntryToCall", (EntryReference)entry);
            return usable.GetComponent<InteractableObject>().Get<UnityEngine.Events.UnityEvent<IInteractable>>("interactionEvent");
        }

        /// <summary>
        /// "Explore the station": try the button, and study the fact zone (hear its briefing, which
        /// sets zone_briefed, and press inside it); then "Practice": three presses inside the zone.
        /// </summary>
        private static void BuildQuests(IEntryTable table, QuestView view)
        {
            // try_button needs button_presses at 1 or more, study_zone needs both zone_briefed and
            // zone_presses at 1 or more, and three_presses needs presses_in_zone at 3 or more.
            var tryButton = Quest(table, "try_button", "Try the button", "Press the button on the panel", (Id("global", "button_presses"), 1));
            var studyZone = Quest(table, "study_zone", "Study the fact zone", "Hear the briefing, then press the button inside the zone",
                (Id("global", "zone_briefed"), 1), (Id("global", "zone_presses"), 1));
            var threePresses = Quest(table, "three_presses", "Press three times in the zone", "Presses made inside the zone count", (Id("global", "presses_in_zone"), 3));
            foreach (var sub in new[] { tryButton, studyZone, threePresses })
                sub.IsSubQuest = true;
            // The parent quests use the sub-quests' own ids as criteria, each at 1 or more:
            // explore needs try_button and study_zone, and practice needs three_presses.
            var explore = Quest(table, "explore", "Explore the station", "", (tryButton.ID, 1), (studyZone.ID, 1));
            var practice = Quest(table, "practice", "Practice", "", (threePresses.ID, 1));

            // QuestView keeps its list as an array of a non-public nested type named Quest, so the
            // array and its items are made through reflection. Only explore and practice are
            // listed, in that order; the sub-quests are not put in the array.
            var questType = typeof(QuestView).GetNestedType("Quest", System.Reflection.BindingFlags.NonPublic);
            var quests = System.Array.CreateInstance(questType, 2);
            foreach (var (quest, i) in new[] { (explore, 0), (practice, 1) })
            {
                var item = System.Activator.CreateInstance(questType);
                questType.GetField("reference").SetValue(item, (EntryReference)quest);
                quests.SetValue(item, i);
            }
            view.Set("quests", quests);
        }

        /// <summary>
        /// A quest entry whose criteria need each entry (a fact, or a sub-quest) at least at its value.
        /// </summary>
        private static QuestEntry Quest(IEntryTable table, string key, string name, string description, params (int id, int min)[] criteria)
        {
            // Each criterion keeps the pair's minimum and caps the maximum at int.MaxValue, so
            // (presses_in_zone, 3) matches any count from 3 up.
            var quest = Entry<QuestEntry>(table, key);
            quest.name = name;
            quest.description = description;
            quest.criteria = System.Array.ConvertAll(criteria, c => new BlackboardCriterion { reference = c.id, min = c.min, max = int.MaxValue });
            return quest;
        }

        /// <summary>
        /// The cell is 400 by 80 and sits under the scroll area; the portrait, name and line fields
        /// of DialogueHistoryCell point at its own children.
        /// </summary>
        private static RectTransform HistoryCell(Transform parent)
        {
            var cell = Ui.Rect(parent, "HistoryCell", Vector2.zero, new Vector2(400f, 80f));
            cell.gameObject.AddComponent<DialogueHistoryCell>()
                .Set("characterImage", Ui.Image(cell, "Portrait", Color.white))
                .Set("characterName", (TMP_Text)Ui.Text(cell, "Name", string.Empty))
                .Set("dialogueLine", (TMP_Text)Ui.Text(cell, "Line", string.Empty));
            return cell;
        }

        private static QuestLine QuestLinePrefab()
        {
            // The quest line's progress, label and description texts are children of the prefab;
            // the component is returned so it can go straight into questLinePrefab.
            var prefab = UnityEngine.SceneManagement.SceneManager.CreatePrefab("QuestLine", typeof(RectTransform));
            var line = prefab.AddComponent<QuestLine>();
            line.progress = Ui.Text(prefab.transform, "Progress", string.Empty);
            line.label = Ui.Text(prefab.transform, "Label", string.Empty);
            line.description = Ui.Text(prefab.transform, "Description", string.Empty);
            return line;
        }
    }
}
