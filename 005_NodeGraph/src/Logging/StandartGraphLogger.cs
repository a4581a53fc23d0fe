/*
 * Sends graph log messages to the Unity console at info, warning or error level. The parts of each
 * call are joined with single spaces.
 */
using UnityEngine;

namespace NodeGraph.Logging
{
    /// <summary>
    /// Implements the basic logger.
    /// </summary>
    public class StandartGraphLogger : IGraphLogger
    {
        public void Info(params string[] messages)
        {
            // For example, Info("Node", "added") logs "Node added".
            Debug.Log(string.Join(" ", messages));
        }

        public void Error(params string[] messages)
        {
            Debug.LogError(string.Join(" ", messages));
        }

        public void Warning(params string[] messages)
        {
            Debug.LogWarning(string.Join(" ", messages));
        }
    }
}
