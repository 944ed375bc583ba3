/*
 * Wraps an MQTT client failure together with its inner exception and reports MqttConnectionIssue
 * through IKnownException.
 */
using System;
using System.Net.Http;
using LorbeRel.Core.Interfaces.Errors;

namespace LorbeRel.Core.Errors
{
    public class MqttClientException : Exception, IKnownException
    {
        public MqttClientException(string message, Exception innerException)
            : base(message, innerException) { }

        public KnownExceptions Type => KnownExceptions.MqttConnectionIssue;
    }
}
