using System;
using System.Windows;
using Autofac;
using Caliburn.Micro;
using LorbeRel.DiagnosticsTool.ViewModels;
using Microsoft.Extensions.Logging;

namespace LorbeRel.DiagnosticsTool.Ioc
{
    /// <summary>
    /// Starts the tool: the container of both modules, then the diagnostics flow (warning dialog,
    /// sending, report-sent popup); the tool exits when the flow ends.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var app = new System.Windows.Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            var builder = new ContainerBuilder();
            builder.RegisterModule<DiagnosticsModule>();
            builder.RegisterModule<DiagnosticsToolModelsModule>();
            builder.RegisterInstance(LoggerFactory.Create(_ => { })).As<ILoggerFactory>();
            builder.RegisterGeneric(typeof(Logger<>)).As(typeof(ILogger<>));
            builder.RegisterType<WindowManager>().As<IWindowManager>().SingleInstance();
            using var container = builder.Build();

            PlatformProvider.Current = new XamlPlatformProvider();
            app.Startup += async (_, _) =>
            {
                try
                {
                    await container.Resolve<DiagnosticsViewModel>().SendDiagnostics();
                }
                finally
                {
                    app.Shutdown();
                }
            };
            app.Run();
        }
    }
}
