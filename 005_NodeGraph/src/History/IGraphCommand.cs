using System;

namespace NodeGraph.History
{
    /// <summary>
    /// Базовый интерфейс всех команд редактора графа узлов
    /// </summary>
    public interface IGraphCommand : IDisposable
    {
        /// <summary>
        /// Вызывается при выполнении действия
        /// </summary>
        void Execute();

        /// <summary>
        /// Вызывается при отмене действия
        /// </summary>
        void Undo();

        /// <summary>
        /// Вызывается при возвращении действия
        /// </summary>
        void Redo();

        /// <summary>
        /// Default no-op, so commands holding no resources need not implement disposal.
        /// </summary>
        void IDisposable.Dispose()
        {
            //do nothing
        }
    }
}
