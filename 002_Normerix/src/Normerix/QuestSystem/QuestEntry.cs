/*
 * Rule entry that adds a sub-quest flag and a raw-or-localized name and description.
 */
using ContextSystem.Entries;
using Normerix.Localization;

namespace Normerix.QuestSystem
{
    public class QuestEntry : RuleEntry
    {
        public bool IsSubQuest;
        public RawOrLocalizedString name;
        public RawOrLocalizedString description;
    }
}
