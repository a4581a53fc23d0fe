/*
 * Defines a logging contract that takes several message parts for info, errors and warnings, plus
 * a default method that reports a failed validation result as an error.
 */
using NodeGraph.Validation;

namespace NodeGraph.Logging
{
    public interface IGraphLogger
    {
        void Info(params string[] messages);

        void Error(params string[] messages);

        void Warning(params string[] messages);

        void ValidationError(ValidationResult result)
        {
            Error("Validation failed:", result.ErrorMessage);
        }
    }
}
