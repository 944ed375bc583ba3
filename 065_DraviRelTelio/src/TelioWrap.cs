/*
 * Concrete TelioInstance that creates its Telio object at construction, routing library log
 * messages to the supplied ITelioLogging and turning JSON event strings into TelioEvent objects
 * for OnEventAction.
 */
using DraviRel.Telio.Results;
using DraviRel.Telio.Common;
using DraviRel.Telio.Entities;
using DraviRel.Telio.Entities.TelioFeatures;

namespace DraviRel.Telio
{
    public class TelioWrap : TelioInstance
    {
        private readonly ITelioLogging _telioLogging;
        private readonly Telio.EventDelegate _onEvent;
        private readonly Telio.LoggerDelegate _onLog;

        public TelioWrap(ITelioLogging telioLogging, TelioFeaturesBuilder telioFeatures = null)
        {
            _telioLogging = telioLogging;
            // The delegates are kept in fields so they stay referenced for the wrapper's lifetime.
            _onEvent = OnEvent;
            _onLog = telioLogging.Log;
            telioFeatures = telioFeatures ?? new TelioFeaturesBuilder();
            Instance = CreateNewTelio(telioFeatures, _onEvent, _telioLogging.LogLevel, _onLog);
        }

        private void OnEvent(string message)
        {
            // Raw event text goes to OnLogAction, not to the injected logger.
            OnLogAction.Invoke(TelioLogLevel.LogTrace, "OnEvent: " + message);
            var telioEvent = message.JsonToObject<TelioEvent>();
            OnEventAction.Invoke(telioEvent);
        }
    }
}
