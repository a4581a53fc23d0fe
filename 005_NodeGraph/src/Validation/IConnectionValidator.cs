namespace NodeGraph.Validation
{
    /// <summary>
    /// Interface for validating connections.
    /// </summary>
    public interface IConnectionValidator
    {
        /// <summary>
        /// Validates a connection based on the given out port and in port.
        /// </summary>
        /// <param name="outPort">The out port of the connection.</param>
        /// <param name="inPort">The in port of the connection.</param>
        /// <returns>A <see cref="ValidationResult"/> indicating the result of the validation.</returns>
        ValidationResult Validate(Port outPort, Port inPort);
    }
}
