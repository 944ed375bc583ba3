/*
 * Adds an Elasticsearch sink to NLog's active configuration at runtime. Enable builds a target
 * that turns each log event into a JSON document with trace, thread, process, call-site,
 * event-property and exception fields. It wraps that target in an asynchronous buffer and puts a
 * catch-all rule at the front of the rule list. Then it tells loggers that already exist to pick
 * up the change. LogManager.Configuration must already be set, and each call adds one more rule
 * and one more target.
 */
using System;
using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;
using NLog.Targets.ElasticSearch;
using NLog.Targets.Wrappers;

namespace Melranex.Logging.Sinks.Elastic
{
    public static class ElasticSearchLogger
    {
        /// <summary>
        /// Created once when the type is initialized, so every document from one process run
        /// carries the same id and separate runs can be told apart.
        /// </summary>
        private static readonly string _launchId = Guid.NewGuid().ToString();

        public static void Enable()
        {
            // The nested "properties" and "exception" layouts are passed with encoding off, so
            // they go into the document as JSON objects rather than quoted strings.
            // MaxRecursionLimit 2 limits how deep nested property objects are serialized. Index
            // names one index per day from the event date.
            var elasticSearchTarget = new ElasticSearchTarget
            {
                Uri = "http://localhost:9200/",
                Layout = new JsonLayout()
                {
                    Attributes =
                    {
                        new JsonAttribute( "correlationId", "${traceId}" ),
                        new JsonAttribute( "threadId", "${threadId}" ),
                        new JsonAttribute( "threadName", "${threadName}" ),
                        new JsonAttribute( "instanceLaunchId", _launchId ),
                        new JsonAttribute( "timestamp", "${date:universalTime=true:format=yyyy-MM-ddTHH\\:mm\\:ss.fffZ}" ),
                        new JsonAttribute( "level", "${level}" ),

                        new JsonAttribute( "message", "${message}" ),
                        new JsonAttribute( "message-template", "${message:raw=true}" ),
                        new JsonAttribute( "callsite", "${callsite}" ),
                        new JsonAttribute( "callsite-filename", "${callsite-filename}" ),
                        new JsonAttribute( "callsite-linenumber", "${callsite-linenumber}" ),

                        new JsonAttribute( "activityId", "${activityid}" ),
                        new JsonAttribute( "appdomain", "${appdomain}" ),
                        new JsonAttribute( "assembly-version", "${assembly-version}" ),
                        new JsonAttribute( "processinfo", "${processinfo}" ),
                        new JsonAttribute( "processname", "${processname}" ),
                        new JsonAttribute( "processtime", "${processtime}" ),
                        new JsonAttribute( "loggerName", "${logger}" ),

                        new JsonAttribute(
                            "properties",
                            new JsonLayout
                            {
                                IncludeEventProperties = true,
                                MaxRecursionLimit = 2
                            },
                            false ),
                        new JsonAttribute(
                            "exception",
                            new JsonLayout
                            {
                                Attributes =
                                {
                                    new JsonAttribute( "type", "${exception:format=type}" ),
                                    new JsonAttribute( "message", "${exception:format=message}" ),
                                    new JsonAttribute( "stacktrace", "${exception:format=tostring}" )
                                }
                            },
                            false )
                    }
                },
                IncludeAllProperties = true,
                OpCodeCreate = true,
                Index = "logs-${date:format=yyyy.MM.dd}",
                DocumentType = "",
                DisableCertificateValidation = false,
                EnableJsonLayout = true,
                IncludeDefaultFields = true
            };

            // Events are queued and sent on a background thread, so logging calls don't wait on
            // HTTP requests to the cluster.
            var target = new AsyncTargetWrapper( "elastic", elasticSearchTarget );

            // Position 0 puts this rule ahead of existing ones, and Final = false lets the later
            // rules still see each event. The "*" pattern at Trace matches every logger at every
            // level.
            LogManager.Configuration.LoggingRules.Insert( 0, new LoggingRule( "*", LogLevel.Trace, target ) { Final = false } );
            LogManager.Configuration.AddTarget( target );
            // Loggers created earlier keep their cached target routing until this call, so without
            // it they would not write to the new target.
            LogManager.ReconfigExistingLoggers();
        }
    }
}
