/*
 * Plain mutable holder for an API request's limits, offset, fields, filters and transfer protocol,
 * plus its response code and summary.
 */
namespace FendaTo.BridaLia.Models
{

    public class ApiRequestParameters
    {
        public string Limits { get; set; }

        public string Offset { get; set; }

        public string RequestFields { get; set; }

        public string RequestFilters { get; set; }

        public int ResponseCode { get; set; }

        public string ResponseSummary { get; set; }

        public string TransferProtocol { get; set; }
    }
}
