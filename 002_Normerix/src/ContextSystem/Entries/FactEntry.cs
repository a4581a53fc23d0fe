/*
 * Fact entries register in a table's fact list, and their check always passes; ScopeEntry is a
 * fact subtype with no extra behaviour, used by scene scope mapping.
 */
using System;
using System.Collections.Generic;
using ContextSystem.ContextProviders;
using ContextSystem.EntryTables;
using UnityEngine;

namespace ContextSystem.Entries
{
    [Serializable]
    public class FactEntry : BaseEntry
    {
        public override void AddToTable(IEntryTable table) => table.Facts.Add(this);
        public override void RemoveFromTable(IEntryTable table) => table.Facts.Remove(this);

        public override bool Check(IContextProvider contextProvider) => true;
    }

    public class ScopeEntry : FactEntry
    {
    }
}
