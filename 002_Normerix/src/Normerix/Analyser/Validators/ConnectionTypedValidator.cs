/*
 * Decides whether an out-port may connect to an in-port by comparing the TypedPort components on
 * both. A connection passes when the in-port lists the out-port's data type among its supported
 * types, or when both ports share the same data type.
 */
using System.Runtime.ConstrainedExecution;
using Normerix.Analyser.Ports;
using NodeGraph;
using NodeGraph.Validation;
using UnityEngine;

namespace Normerix.Analyser.Validators
{
    public class ConnectionTypedValidator : IConnectionValidator
    {
        public ValidationResult Validate(Port outPort, Port inPort)
        {
            TypedPort inTypedPort = inPort.GetComponent<TypedPort>();
            TypedPort outTypedPort = outPort.GetComponent<TypedPort>();
            // A port without a TypedPort component is rejected outright.
            if (inTypedPort == null || outTypedPort == null)
            {
                return ValidationResult.Failure("One of the ports is not a TypedPort.");
            }

            if (!inTypedPort.SupportedTypes.Contains(outTypedPort.DataType) &&
                inTypedPort.DataType != outTypedPort.DataType)
            {
                return new TryingConnectPortsOfDifferentDataType(inPort);
            }

            return ValidationResult.Success();
        }
    }
}
