/*
 * Serves as both provider and logger. CreateLogger hands out itself only for categories ending in
 * IMessageForwarder and a no-op logger for all others. Each Log call queues the level with the
 * state's fields copied into a dictionary.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace NTService.Tests
{
    /// <summary>
    /// Keeps the events logged under the forwarder's category, with their level and state fields
    /// </summary>
    public class CaptureLogger : ILoggerProvider, ILogger
    {
        /// <summary>
        /// A concurrent queue because the service logs on its own threads while a test reads the
        /// events.
        /// </summary>
        public ConcurrentQueue<(LogLevel Level, Dictionary<string, object> Fields)> Events { get; } = new ConcurrentQueue<(LogLevel, Dictionary<string, object>)>();

        public ILogger CreateLogger(string categoryName)
        {
            // Matching the end of the name accepts a full category such as a namespace followed by
            // IMessageForwarder.
            return categoryName.EndsWith("IMessageForwarder") ? this : (ILogger)Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance;
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            // The state must be key-value pairs, as structured logging passes; the formatted text
            // and exception are not kept.
            Events.Enqueue((logLevel, ((IEnumerable<KeyValuePair<string, object>>)state).ToDictionary(p => p.Key, p => p.Value)));
        }

        public bool IsEnabled(LogLevel logLevel) => true;

        public IDisposable BeginScope<TState>(TState state) => null;

        public void Dispose()
        {
        }
    }
}
