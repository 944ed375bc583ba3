using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using Autofac;
using Caliburn.Micro;
using LorbeRel.DiagnosticsTool.ViewModels;
using LorbeRel.DiagnosticsTool.Views;
using LorbeRel.Logging.NLog;
using Microsoft.Extensions.Logging;
using NLog.Extensions.Logging;
using ApplicationPaths = LorbeRel.Core.Common.ApplicationPaths;

namespace LorbeRel.DiagnosticsTool.Ioc
{
    /// <summary>
    /// Starts the tool: logging to diagnostics-DATE.log beside the app's logs (the archive takes it),
    /// the container of both modules, and Caliburn's start, which shows the shell of the tool's
    /// screens; the tool exits when its window closes.
    /// </summary>
    public static class Program
    {
        /// <summary>The tool's log file, one a day.</summary>
        public static readonly string LogFile = Path.Combine(ApplicationPaths.LocalAppDataLogs, "diagnostics-${shortdate}.log");

        [STAThread]
        public static void Main()
        {
            LorbeRelLogConfiguration.Configure(LogFile);
            var app = new System.Windows.Application();
            using var container = CreateContainerBuilder().Build();
            new Bootstrapper(container).Initialize();
            app.Run();
        }

        public static ContainerBuilder CreateContainerBuilder()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<DiagnosticsModule>();
            builder.RegisterModule<DiagnosticsToolModelsModule>();
            builder.RegisterInstance(LoggerFactory.Create(b => b.AddNLog())).As<ILoggerFactory>();
            builder.RegisterGeneric(typeof(Logger<>)).As(typeof(ILogger<>));
            builder.RegisterType<WindowManager>().As<IWindowManager>().SingleInstance();
            return builder;
        }

        /// <summary>
        /// Caliburn's start over the container: IoC answers from it, views are searched in the
        /// tool's assemblies, and the shell is the root window.
        /// </summary>
        private sealed class Bootstrapper(IContainer container) : BootstrapperBase
        {
            protected override IEnumerable<Assembly> SelectAssemblies() => [typeof(ShellViewModel).Assembly, typeof(ShellView).Assembly];

            protected override object GetInstance(Type service, string? key) =>
                key == null ? container.Resolve(service) : container.ResolveNamed(key, service);

            protected override IEnumerable<object> GetAllInstances(Type service) =>
                (IEnumerable<object>)container.Resolve(typeof(IEnumerable<>).MakeGenericType(service));

            protected override void BuildUp(object instance) => container.InjectProperties(instance);

            protected override async void OnStartup(object sender, StartupEventArgs e) => await DisplayRootViewFor<ShellViewModel>();
        }
    }
}
