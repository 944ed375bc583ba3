/*
 * Declares two asynchronous update steps, each returning an Option: finding an Update for a
 * channel and user version, then getting a setup file path for that Update, given certificate
 * information.
 */
using System;
using System.Threading.Tasks;
using Melranex.Common.Validation.FileSigning;
using Flare.Net.Internals.Feed.Models;
using Flare.Net.Internals.Utility;

namespace Flare.Net.Internals
{
    internal interface IUpdateFacade
    {
        Task<Option<Update>> GetUpdate(string updateChannel, Version userVersion);

        Task<Option<string>> GetSetupFile(string updateChannel, Version userVersion, Update update, CertificateInfo certificateInfo);
    }
}
