/*
 * Contract for an integer key/value store, with default methods that test a stored value against
 * an inclusive range and apply a tagged modification through Get, Set and Add.
 */
using System.Collections.Generic;

namespace ContextSystem.Blackboards
{
    public interface IBlackboard : IEnumerable<KeyValuePair<int,int>>
    {
        int Get(int key);

        void Set(int key, int value);

        void Add(int key, int value);

        bool Check(BlackboardCriterion criterion)
        {
            int value = Get(criterion.reference);
            // Both bounds are inclusive: with min 2 and max 5, values 2 and 5 pass and 6 fails.
            return value >= criterion.min && value <= criterion.max;
        }

        void Apply(BlackboardModification modification)
        {
            // Any operation not matched below leaves the board unchanged.
            switch (modification.operation)
            {
                case BlackboardModification.OperationType.Set:
                    Set(modification.factReference, modification.value);
                    break;
                case BlackboardModification.OperationType.SetReference:
                    // Here value is read as another key, and that key's current value is copied
                    // into factReference.
                    Set(modification.factReference, Get(modification.value));
                    break;
                case BlackboardModification.OperationType.Add:
                    Add(modification.factReference, modification.value);
                    break;
            }
        }
    }
}
