/*
 * Shows a block's execution status by tinting an image with one configurable color per status. The
 * setters only change the stored colors. The image is recolored on the next SetExecutionStatus
 * call, not at once.
 */
using Reflex.Attributes;
using UnityEngine;
using UnityEngine.UI;

namespace Normerix.Analyser.Workflow
{
    public class ColorExecutionStatusSetter : AExecutionStatusSetter
    {
        [SerializeField] private Image targetImage;
        [SerializeField] private Color idleColor;
        [SerializeField] private Color calculatingColor;
        [SerializeField] private Color completedColor;
        [SerializeField] private Color errorColor;

        public void SetIdleColor(Color newIdleColor)
        {
            idleColor = newIdleColor;
        }

        public void SetCalculatingColor(Color newCalculatingColor)
        {
            calculatingColor = newCalculatingColor;
        }

        public void SetCompletedColor(Color newCompletedColor)
        {
            completedColor = newCompletedColor;
        }

        public void SetErrorColor(Color newErrorColor)
        {
            errorColor = newErrorColor;
        }

        public override void SetExecutionStatus(ExecutionStatus status)
        {
            // With no target image assigned, status changes are ignored without any message.
            if (targetImage == null)
            {
                return;
            }

            // A status outside these four cases leaves the current color unchanged.
            switch (status)
            {
                case ExecutionStatus.Idle:
                    targetImage.color = idleColor;
                    break;
                case ExecutionStatus.Calculating:
                    targetImage.color = calculatingColor;
                    break;
                case ExecutionStatus.Completed:
                    targetImage.color = completedColor;
                    break;
                case ExecutionStatus.Error:
                    targetImage.color = errorColor;
                    break;
            }
        }
    }
}
