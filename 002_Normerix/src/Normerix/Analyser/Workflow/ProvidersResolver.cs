/*
 * Finds the provider blocks connected to a block's input ports and collects any failures instead
 * of throwing. A caller resolves each port with Resolve, then calls ReportIfErrors once and stops
 * if it returns true, because a failed Resolve returns null. TryResolve is the quiet variant for
 * optional ports and records nothing. Errors accumulate until Clear is called.
 */
using System;
using System.Collections.Generic;
using Normerix.Analyser.Blocks;
using Normerix.Analyser.Logging;

namespace Normerix.Analyser.Workflow
{
    using System;
    using NodeGraph;
    using UnityEngine;
    using Normerix.Analyser.Core;
    using Normerix.Analyser.Ports;

    public sealed class ProvidersResolver
    {
        /// <summary>
        /// One failed resolution: the port (null when the port itself was missing), the provider
        /// type expected and the message to show.
        /// </summary>
        public sealed class ResolveError
        {
            public Port Port { get; }
            public Type ExpectedType { get; }
            public string Message { get; }

            public ResolveError(Port port, Type expectedType, string message)
            {
                Port = port;
                ExpectedType = expectedType ?? throw new ArgumentNullException(nameof(expectedType));
                Message = message ?? throw new ArgumentNullException(nameof(message));
            }
        }

        private readonly AnalyserBlock _target;
        private readonly IAnalyserEditorLogger _logger;
        private readonly List<ResolveError> _errors = new List<ResolveError>();

        public IReadOnlyList<ResolveError> Errors => _errors;
        public bool HasErrors => _errors.Count > 0;

        public ProvidersResolver(AnalyserBlock target, IAnalyserEditorLogger logger)
        {
            _target = target ?? throw new ArgumentNullException(nameof(target));
            // The logger may be null; errors are then still collected and signalled by
            // ReportIfErrors' return value, just not shown.
            _logger = logger;
        }

        /// <summary>
        /// Checks run in order: a missing port, then a disconnected port, then a connected node
        /// that does not implement T. Each failure adds one error and returns null.
        /// </summary>
        public T Resolve<T>(Port port) where T : class
        {
            if (port == null)
            {
                AddError(null, typeof(T), $"Port is null for expected provider {typeof(T).Name}.");
                return null;
            }

            if (!port.IsConnected)
            {
                string message = BuildDisconnectedPortErrorMessage(port);
                AddError(port, typeof(T), message);

                return null;
            }

            if (port.GetConnectedNode() is not T provider)
            {
                AddError(
                    port,
                    typeof(T),
                    $"Connected node does not implement {typeof(T).Name}."
                );

                return null;
            }

            return provider;
        }

        /// <summary>
        /// Unlike Resolve, a missing or disconnected port or a wrong node type just returns false
        /// without adding an error.
        /// </summary>
        public bool TryResolve<T>(Port port, out T provider) where T : class
        {
            provider = null;

            if (port == null || !port.IsConnected)
            {
                return false;
            }

            if (port.GetConnectedNode() is T resolved)
            {
                provider = resolved;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sends every collected error to the logger in the order added and returns true. The list
        /// is not cleared, so a second call reports the same errors again.
        /// </summary>
        public bool ReportIfErrors()
        {
            if (!HasErrors)
            {
                return false;
            }

            if (_logger != null)
            {
                foreach (ResolveError error in _errors)
                {
                    _logger.NotifyError(error.Message);
                }
            }

            return true;
        }

        public void Clear()
        {
            _errors.Clear();
        }

        private void AddError(Port port, Type expectedType, string message)
        {
            _errors.Add(
                new ResolveError(
                    port,
                    expectedType,
                    message
                )
            );
        }

        private string BuildDisconnectedPortErrorMessage(Port port)
        {
            // A TypedPort supplies its own localized message, formatted with the owning block's
            // title; other ports get a generic message with the port's name.
            TypedPort typedPort = port.GetComponent<TypedPort>();
            if (typedPort != null)
            {
                return typedPort.ErrorMessage.GetLocalizedString(_target.Info.Title);
            }

            return $"Port '{port.name}' is not connected.";
        }
    }
}
