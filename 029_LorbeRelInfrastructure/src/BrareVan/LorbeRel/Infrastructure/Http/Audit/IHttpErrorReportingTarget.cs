using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.Http.Audit;

/// <summary>
/// Receives the errors the HTTP pipeline reports.
/// </summary>
public interface IHttpErrorReportingTarget
{
    Task Report(Exception exception);
}
