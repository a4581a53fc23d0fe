/*
 * Lets a node save its state to an INodeMemento and restore it.
 */
namespace NodeGraph
{
    public interface INodeOriginator
    {
        INodeMemento Save();
        void Restore(INodeMemento memento);
    }
}
