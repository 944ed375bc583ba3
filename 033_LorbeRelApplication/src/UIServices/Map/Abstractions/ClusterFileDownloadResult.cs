/*
 * Download outcome: on success the content, otherwise the error type and a message.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace LorbeRel.Application.UIServices.Map.Abstractions;

public record ClusterFileDownloadResult(bool Success, ErrorType ErrorType, string? Data, string ErrorMessage);
