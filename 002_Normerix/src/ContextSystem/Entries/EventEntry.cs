/*
 * Event entries register in a table's event list; invoking a scoped event first adds one to its
 * stored count without notifying, then runs the base invocation.
 */
using ContextSystem.ContextProviders;
using ContextSystem.EntryTables;

namespace ContextSystem.Entries
{
    [System.Serializable]
    public class EventEntry : BaseEntry
    {
        public override void AddToTable(IEntryTable table) => table.Events.Add(this);
        public override void RemoveFromTable(IEntryTable table) => table.Events.Remove(this);

        public override void Invoke(IContextProvider contextProvider)
        {
            // Events without a scope skip the counter.
            if(scope.HasValue)
                contextProvider.AddWithoutNotify(this, 1);
            
            base.Invoke(contextProvider);
        }
    }
}
