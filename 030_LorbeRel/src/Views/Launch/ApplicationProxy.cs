using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Liberation.ServiceModel.Client;
using Liberation.ServiceModel.Server;
using LorbeRel.Shared;

namespace LorbeRel.Views.Launch
{
    /// <summary>
    /// Keeps one running instance per unique name. Later launches forward their arguments to the
    /// first one over the endpoint the first one hosts on this machine, then report that they are not first.
    /// </summary>
    public class ApplicationProxy : IDisposable
    {
        private static Mutex _singleInstanceMutex;
        private static SafeServiceHost _host;
        private static App _app;

        public void ListenForInvoke(App app)
        {
            _app = app;
        }

        public async Task<bool> CreateOrInvoke(string uniqueName, string[] args)
        {
            bool firstInstance;
            // The mutex is created initially owned, so the first process holds it until Dispose
            // closes it; later processes get firstInstance false.
            _singleInstanceMutex = new Mutex(true, uniqueName, out firstInstance);
            try
            {
                if (firstInstance)
                {
                    // Only the first instance hosts the endpoint; the others connect to the same
                    // address as clients.
                    _host = new InprocHostFactory().Create<AppProxy>("lorberel-app/initialization");
                    _host.Open(TimeSpan.FromSeconds(10));
                }
                else
                {
                    var channel = new InprocChannelFactory().Create<IApplicationProxy>("lorberel-app/initialization");
                    try
                    {
                        await channel.Proxy.InvokeRunningInstance(args);
                    }
                    finally
                    {
                        // The channel is closed even when the call throws, before the exception
                        // reaches the catches below.
                        await channel.CloseAsync();
                    }
                }
            }
            catch (CommunicationException)
            {
                // The first instance was likely shutting down asynchronously.
                // No action necesary. 
            }
            catch (TimeoutException)
            {
                // The first instance was likely shutting down asynchronously.
                // No action necesary.
            }

            // The mutex result is returned even if forwarding failed, so a second instance still
            // reports false.
            return firstInstance;
        }


        public void Dispose()
        {
            if (_singleInstanceMutex != null)
            {
                _singleInstanceMutex.Close();
                _singleInstanceMutex = null;
            }

            if (_host != null)
            {
                _host.Dispose();
                _host = null;
            }
        }

        /// <summary>
        /// Single mode means one AppProxy serves every call. It reads the static _app, so calls
        /// that arrive before ListenForInvoke are dropped. The attribute is WCF's server side, which
        /// only .NET Framework holds (here InprocHostFactory serves the one instance it creates).
        /// </summary>
#if NETFRAMEWORK
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
#endif
        private class AppProxy : IApplicationProxy
        {
            public async Task InvokeRunningInstance(IList<string> args)
            {
                if (_app != null)
                {
                    // Running through the app's Dispatcher puts the handling on the UI thread.
                    await _app.Dispatcher.InvokeAsync(() => _app.InvokeRunningInstance(args.SafeToArray()));
                }
            }
        }

        [ServiceContract]
        public interface IApplicationProxy
        {
            /// <summary>
            /// One-way, so the sender does not wait for the running instance to handle the
            /// arguments.
            /// </summary>
            [OperationContract(IsOneWay = true)]
            Task InvokeRunningInstance(IList<string> args);
        }
    }
}
