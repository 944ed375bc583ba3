using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Resources;
using System.Text;
using Autofac;
using BrareVan.Communication.InProcess;
using Liberation.Configuration;
using LorbeRel.Application.Services.BugReport;
using LorbeRel.Application.Services.HelpDesk;
using LorbeRel.Application.UIServices.Settings;
using LorbeRel.Application.ViewModels.BugReport;
using LorbeRel.Application.ViewModels.BugReport.Attachments;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.BugReport;
using LorbeRel.Core.Interfaces.HelpDesk;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Feedback;
using LorbeRel.Core.Models.HelpDesk;
using LorbeRel.Infrastructure.Windows.HelpDesk;
using LorbeRel.Resources.Properties;
using LorbeRel.Tests.Ipc;

namespace LorbeRel.Tests.Application;

[Collection(LorbeRel.Tests.Service.ServiceStartCollection.Name)]
public class FeedbackTests
{
    private sealed class HelpDeskUrlResources(string address, ResourceManager shipped) : ResourceManager
    {
        public override string? GetString(string name, CultureInfo? culture) =>
            name == nameof(ConstResources.HelpDeskUrl) ? address : shipped.GetString(name, culture);
    }

    /// <summary>
    /// Report a problem: the form refuses a blank description; a described problem goes from the form
    /// through BugReportManager, HelpDeskService and the app's help desk client to the started service,
    /// which files the ticket with the help desk (a stand-in on 127.0.0.1, its address the HelpDeskUrl
    /// setting) and calls the app back: the form hears the report was sent.
    /// </summary>
    [Fact]
    public async Task AReportedProblemIsFiledWithTheHelpDeskAndTheFormHearsItWasSent()
    {
        var tickets = new List<string>();
        using var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        var address = $"http://127.0.0.1:{((IPEndPoint)socket.LocalEndpoint).Port}/";
        socket.Stop();
        using var desk = new HttpListener();
        desk.Prefixes.Add(address);
        desk.Start();
        _ = Task.Run(async () =>
        {
            while (desk.IsListening)
            {
                var context = await desk.GetContextAsync();
                var body = await new StreamReader(context.Request.InputStream).ReadToEndAsync();
                if (context.Request.Url!.AbsolutePath == "/api/v2/requests.json")
                {
                    lock (tickets) tickets.Add(body);
                }
                await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes("""{"request":{"id":42}}"""));
                context.Response.Close();
            }
        });
        var resourceManager = typeof(ConstResources).GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static)!;
        var shipped = ConstResources.ResourceManager;
        resourceManager.SetValue(null, new HelpDeskUrlResources(address, shipped));
        try
        {
            // The feedback path as UIModule and InfrastructureModule register it; the browser, the
            // file dialog (Windows') and the translation provider (WPF weak events) are stood in.
            await using var app = await ConnectionTests.App.Start(register: b =>
            {
                b.RegisterType<HelpDeskRepository>().As<IHelpDeskRepository>().As<Melranex.Communication.Ipc.Annotations.IGrpcServiceBuilder>().SingleInstance();
                b.RegisterType<HelpDeskService>().As<IHelpDeskService>().SingleInstance();
                b.RegisterType<BugReportManager>().As<IBugReportManager>().SingleInstance();
                b.RegisterType<BugReportFormViewModel>().SingleInstance();
                b.RegisterType<ScreenshotAttachmentViewModel>().SingleInstance();
                b.RegisterType<SandboxAssembliesCacheProvider>().As<ISandboxAssembliesCacheProvider>().SingleInstance();
                b.RegisterType<RemoteConfigSettingsManager>().As<IRemoteConfigSettingsManager>().SingleInstance();
                b.RegisterInstance(InterfaceFake.Of<IBrowser>());
                b.RegisterInstance(InterfaceFake.Of<IFileDialogService>());
                b.RegisterInstance(InterfaceFake.Of<LorbeRel.Application.Localization.Interfaces.ITranslationProvider>());
            });
            var sent = new List<OpenFeedbackSent>();
            app.Container.Resolve<IEventFacade>().Subscribe<OpenFeedbackSent>((e, _) => { lock (sent) sent.Add(e); return Task.CompletedTask; });
            var form = app.Container.Resolve<BugReportFormViewModel>();
            await IpcTestWait.For(() => app.Container.Resolve<Melranex.Communication.Ipc.Discovery.IPipeDiscovery>()
                .GetCaller<LorbeRel.ServiceProxy.HelpDesk.IHelpDeskGrpc>().ChannelsImplementing.Any());

            form.CurrentIssueType = new BugReportIssueTypeListEntry(InterfaceFake.Of<LorbeRel.Application.Localization.Interfaces.ITranslationProvider>(), BugReportIssueTypes.Other);
            form.IssueDescription = "   ";
            Assert.False(form.IsValid);
            form.IssueDescription = "The map never loads";
            Assert.True(form.IsValid);

            await form.Send(false);

            await IpcTestWait.For(() => { lock (sent) return sent.Count == 1; });
            Assert.False(form.IsSending);
            var ticket = Assert.Single(tickets);
            Assert.Contains("The map never loads", ticket);
            Assert.Contains("Report a problem", ticket);
        }
        finally
        {
            resourceManager.SetValue(null, shipped);
        }
    }
}
