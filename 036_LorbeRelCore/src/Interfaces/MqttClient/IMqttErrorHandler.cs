/*
 * Handles MQTT errors, and connection issues also pass the number of failed attempts so far.
 */
using System;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.MqttClient
{
    public interface IMqttErrorHandler
    {
        Task HandleConnectionIssue(Exception exception, string message, int numberOfFailedAttempts);
        Task Handle(Exception exception, string message);
    }
}
