/*
 * An immutable outcome holding IsValid and an optional message. The factories return success with
 * a null message, or failure with an empty or a given message; subclasses preset their failure
 * text.
 */
namespace NodeGraph.Validation
{
    /// <summary>
    /// Describes whether a connection is valid, and why not if invalid.
    /// </summary>
    public class ValidationResult
    {
        public bool IsValid { get; }
        public string ErrorMessage { get; }

        public ValidationResult(bool isValid, string errorMessage = null)
        {
            IsValid = isValid;
            ErrorMessage = errorMessage;
        }

        public static ValidationResult Success() => new ValidationResult(true, null);

        /// <summary>
        /// The message is an empty string, not null, so a logger printing ErrorMessage shows an
        /// empty part.
        /// </summary>
        public static ValidationResult Failure() => new ValidationResult(false, string.Empty);

        public static ValidationResult Failure(string errorMessage) => new ValidationResult(false, errorMessage);
    }
}
