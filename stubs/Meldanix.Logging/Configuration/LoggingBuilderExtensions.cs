// Stand-in for the logging set-up of Meldanix.Logging, the maker's logging library (not served here):
// a logger that writes each event's state fields as one JSON object per line to standard output.
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Meldanix.Logging.Configuration
{
    /// <summary>
    /// The configuration argument and each logger's category name are ignored. Every event at a
    /// level other than None is written as one JSON line on standard output with the profile added,
    /// and scopes are not kept because BeginScope returns null.
    /// </summary>
    public static class LoggingBuilderExtensions
    {
        public static ILoggingBuilder UseMeldanixLogging(this ILoggingBuilder builder, IConfiguration configuration, string profile)
        {
            return builder.AddProvider(new JsonLoggerProvider(profile));
        }

        private class JsonLoggerProvider : ILoggerProvider
        {
            private readonly string _profile;

            public JsonLoggerProvider(string profile)
            {
                _profile = profile;
            }

            public ILogger CreateLogger(string categoryName)
            {
                return new JsonLogger(_profile);
            }

            public void Dispose()
            {
            }
        }

        private class JsonLogger : ILogger
        {
            private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { Converters = { new StringEnumConverter() } };
            private readonly string _profile;

            public JsonLogger(string profile)
            {
                _profile = profile;
            }

            public IDisposable BeginScope<TState>(TState state)
            {
                return null;
            }

            public bool IsEnabled(LogLevel logLevel)
            {
                return logLevel != LogLevel.None;
            }

            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            {
                if (!IsEnabled(logLevel))
                {
                    return;
                }

                var fields = new Dictionary<string, object>();
                if (state is IEnumerable<KeyValuePair<string, object>> pairs)
                {
                    //plain values and collections as they are, other objects (types, methods...) as their text
                    foreach (var pair in pairs)
                    {
                        fields[pair.Key] = pair.Value is IConvertible || pair.Value is IEnumerable ? pair.Value : pair.Value?.ToString();
                    }
                }
                else if (state != null)
                {
                    fields["Message"] = state.ToString();
                }

                fields.TryAdd("Profile", _profile);

                Console.Out.WriteLine(JsonConvert.SerializeObject(fields, Settings));
            }
        }
    }
}
