/*
 * Base component for showing a block's execution status; by default every status is ignored.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Normerix.Analyser.Workflow
{
    public abstract class AExecutionStatusSetter : MonoBehaviour
    {
        public virtual void SetExecutionStatus(ExecutionStatus status)
        {
        }
    }
}
