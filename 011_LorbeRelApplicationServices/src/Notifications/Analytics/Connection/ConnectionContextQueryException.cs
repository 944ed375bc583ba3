/*
 * Wraps a failed connection context query and keeps the failure as the inner exception.
 */
using System;

namespace LorbeRel.Application.Services.Notifications.Analytics.Connection;

public class ConnectionContextQueryException(Exception innerException)
    : Exception("Connection context query failed", innerException);
