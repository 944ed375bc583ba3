// Stand-in for the NLog.Targets.ElasticSearch package (not served here): only the members that
// Melranex.Logging.Sinks.Elastic sets. Each event is sent as one document through the _bulk API.
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using NLog.Config;
using NLog.Layouts;

namespace NLog.Targets.ElasticSearch
{
    [Target("ElasticSearch")]
    public class ElasticSearchTarget : TargetWithLayout
    {
        private HttpClient _client;

        public string Uri { get; set; } = "http://localhost:9200";
        public Layout Index { get; set; } = "logstash-${date:format=yyyy.MM.dd}";
        public Layout DocumentType { get; set; } = "";
        /// <summary>Send "create" instead of "index" as the bulk operation.</summary>
        public bool OpCodeCreate { get; set; }
        public bool DisableCertificateValidation { get; set; }
        /// <summary>The rendered Layout is the whole document (otherwise fields are built here).</summary>
        public bool EnableJsonLayout { get; set; }
        public bool IncludeAllProperties { get; set; }
        public bool IncludeDefaultFields { get; set; } = true;

        protected override void InitializeTarget()
        {
            base.InitializeTarget();
            var handler = new HttpClientHandler();
            if (DisableCertificateValidation)
                handler.ServerCertificateCustomValidationCallback = (_, _, _, _) => true;
            _client = new HttpClient(handler);
        }

        protected override void CloseTarget()
        {
            _client?.Dispose();
            base.CloseTarget();
        }

        /// <summary>
        /// Each call makes one blocking POST and returns only when the server has replied. The
        /// package's target instead sends the events NLog hands it in a batch together in a single
        /// bulk request.
        /// </summary>
        protected override void Write(LogEventInfo logEvent)
        {
            var action = new Dictionary<string, object> { ["_index"] = RenderLogEvent(Index, logEvent) };
            var type = RenderLogEvent(DocumentType, logEvent);
            if (!string.IsNullOrEmpty(type))
                action["_type"] = type;

            var body = new StringBuilder()
                .Append(JsonSerializer.Serialize(new Dictionary<string, object> { [OpCodeCreate ? "create" : "index"] = action }))
                .Append('\n').Append(RenderDocument(logEvent)).Append('\n');

            using var content = new StringContent(body.ToString(), Encoding.UTF8, "application/x-ndjson");
            using var response = _client.PostAsync(Uri.TrimEnd('/') + "/_bulk", content).GetAwaiter().GetResult();
            response.EnsureSuccessStatusCode();
        }

        private string RenderDocument(LogEventInfo logEvent)
        {
            if (EnableJsonLayout)
                return RenderLogEvent(Layout, logEvent);

            var document = new Dictionary<string, object>();
            if (IncludeDefaultFields)
            {
                document["@timestamp"] = logEvent.TimeStamp.ToUniversalTime();
                document["level"] = logEvent.Level.Name;
                document["message"] = RenderLogEvent(Layout, logEvent);
                if (logEvent.Exception != null)
                    document["exception"] = logEvent.Exception.ToString();
            }
            if (IncludeAllProperties && logEvent.HasProperties)
                foreach (var property in logEvent.Properties)
                    document[property.Key.ToString()] = property.Value?.ToString();
            return JsonSerializer.Serialize(document);
        }
    }
}
