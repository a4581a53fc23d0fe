/*
 * Table contract over three typed entry lists; Add and Remove dispatch to the entry itself, which
 * chooses the list matching its kind.
 */
using System.Collections.Generic;
using ContextSystem.Entries;

namespace ContextSystem.EntryTables
{
    public interface IEntryTable : IEnumerable<BaseEntry>
    {
        string Name { get; }

        IList<FactEntry> Facts { get; }
        IList<RuleEntry> Rules { get; }
        IList<EventEntry> Events { get; }

        public void Add(BaseEntry entry) => entry.AddToTable(this);
        public void Remove(BaseEntry entry) => entry.RemoveFromTable(this);
    }
}
