using System;

namespace FeatureConfig.Abstractions.Contracts
{
    /// <summary>
    /// A downloaded file's text and its Last-Modified time, null when the server sent none.
    /// </summary>
    public record FileDownloadResult(string Content, DateTimeOffset? LastModified);
}
