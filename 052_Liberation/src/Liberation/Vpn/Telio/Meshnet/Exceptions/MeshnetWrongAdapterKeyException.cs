/*
 * Derives directly from Exception, not MeshnetException, so MeshnetException handlers miss it; it
 * reports a known error type and may carry extra key-value details.
 */
using System;
using System.Collections.Generic;
using LorbeRel.Core.Errors;

namespace Liberation.Vpn.Telio.Meshnet.Exceptions
{
    public class MeshnetWrongAdapterKeyException : Exception, LorbeRel.Core.Interfaces.Errors.IKnownException, LorbeRel.Core.Interfaces.Errors.IAdditionalInfoException
    {
        public Dictionary<string, object> AdditionalContent { get; set; }

        public MeshnetWrongAdapterKeyException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        public MeshnetWrongAdapterKeyException(string message, Exception innerException, bool keysUpdatingEnabled)
            : base(message, innerException)
        {
            // The two-argument constructor leaves AdditionalContent null; only this overload fills
            // it, with one boolean entry.
            AdditionalContent = new Dictionary<string, object>{{"Keys updating enabled", keysUpdatingEnabled}};
        }

        public KnownExceptions Type => KnownExceptions.MeshnetWrongAdapterKeyException;
    }
}
