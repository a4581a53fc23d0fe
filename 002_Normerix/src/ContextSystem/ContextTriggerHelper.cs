/*
 * Exposes simple methods that forward to the injected context provider for one configured entry:
 * invoke it, add one to its value, or set its value.
 */
using ContextSystem.ContextProviders;
using ContextSystem.Entries;
using Reflex.Attributes;
using UnityEngine;

namespace ContextSystem
{
    public class ContextTriggerHelper : MonoBehaviour
    {
        [SerializeField]
        private EntryReference eventEntryToCall;

        [Inject]
        private readonly IContextProvider _context;

        public void Call()
        {
            _context.TryInvokeNext(eventEntryToCall);
        }

        public void PlusPlus()
        {
            _context.Add(eventEntryToCall, 1);
        }

        public void Set(int value)
        {
            _context.Set(eventEntryToCall,value);
        }
    }
}
