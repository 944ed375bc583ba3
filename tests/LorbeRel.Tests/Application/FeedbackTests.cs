using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Resources;
using System.Text;
using Autofac;
using Liberation.Configuration;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Models.HelpDesk;
using LorbeRel.Resources;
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
    /// Report a problem: the main screen's entry (FeedbackMainScreenButton, run as the main screen runs a button
    /// entry) opens the dialog (BugReportContainerViewModel, as UserFeedbackService shows it); the form refuses a
    /// blank description and a topic's unanswered questions, the view's answer boxes fill them, and the accent
    /// button (the action the dialog's Message names, its caption Text) sends the form
    /// through BugReportManager, HelpDeskService and the app's help desk client (042's HelpDeskRepository),
    /// from the app's container, to the started service, which files the ticket with the help desk (a
    /// stand-in on 127.0.0.1, its address the HelpDeskUrl setting) and calls the app back: the dialog shows
    /// the sent screen (the ticket carries the diagnostics archive), whose accent button closes it; a second
    /// report within the hour shows the already-sent screen. The dialog's window is WPF's, so it isn't shown here.
    /// </summary>
    [Fact]
    public async Task AReportFromTheMainScreenEntryIsFiledWithTheHelpDeskAndTheDialogShowsItWasSent()
    {
        var tickets = new List<string>();
        var uploads = new List<string>();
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
                var upload = context.Request.Url!.AbsolutePath == "/api/v2/uploads.json";
                if (context.Request.Url!.AbsolutePath == "/api/v2/requests.json")
                {
                    lock (tickets) tickets.Add(body);
                }
                else if (upload)
                {
                    lock (uploads) uploads.Add(context.Request.QueryString["filename"]!);
                }
                await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(upload ? """{"upload":{"token":"t1"}}""" : """{"request":{"id":42}}"""));
                context.Response.Close();
            }
        });
        var resourceManager = typeof(ConstResources).GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static)!;
        var shipped = ConstResources.ResourceManager;
        resourceManager.SetValue(null, new HelpDeskUrlResources(address, shipped));
        try
        {
            SandboxAssembliesCache.Initialize(typeof(LorbeRel.Service.Service).Assembly, Environment.ProcessPath);
            using var serviceContainer = LorbeRel.Service.Configuration.ServiceContainerBuilder.Build(LorbeRel.Service.Logging.ServiceLoggingConfigurator.CreateConfiguration(isQa: false));
            var service = serviceContainer.ResolveWithoutLifeTimeScope<LorbeRel.Service.Service>();
            await service.Start();
            Melranex.Communication.Ipc.Annotations.IpcOptions.Instance.PipesPattern = "DraviRel\\LorbeRel\\LorbeRel*";
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("lorberel-feedback-").FullName);
            using var app = ClientContainer.Build();
            app.Resolve<Melranex.Communication.Ipc.Routing.Server.MelranexGrpcServerRouter>(); // the app's IPC server, as OnStartup starts it
            var discovery = app.Resolve<Melranex.Communication.Ipc.Discovery.IPipeDiscovery>();
            await discovery.InitialSetup();
            await IpcTestWait.For(() => discovery.GetCaller<LorbeRel.ServiceProxy.HelpDesk.IHelpDeskGrpc>().ChannelsImplementing.Any());
            await IpcTestWait.For(() => serviceContainer.ResolveWithoutLifeTimeScope<Melranex.Communication.Ipc.Discovery.IPipeDiscovery>()
                .GetCaller<LorbeRel.ServiceProxy.HelpDesk.IHelpDeskEventCallbackGrpc>().ChannelsImplementing.Any());

            app.Resolve<BrareVan.LorbeRel.Security.Contracts.Models.Users.ICurrentUser>().SetUser(
                new LorbeRel.Core.Models.Authentication.User(7, new LorbeRel.Core.Models.Authentication.Credentials("user7", new System.Security.SecureString(), []), "user7"));
            // Report a problem from the main screen's entry, a button the main screen runs instead of showing it: the
            // dialog gets the form; its popup window is WPF's, so the dialog is activated here as the popup does.
            var tabs = new Autofac.Core.TypedService(typeof(LorbeRel.Application.Core.ViewModels.Shell.IMainScreenTab));
            var button = app.ComponentRegistry.RegistrationsFor(tabs).Single(r => r.Activator.LimitType == typeof(LorbeRel.Application.Core.ViewModels.UserFeedback.Form.Modal.FeedbackMainScreenButton));
            var entry = (LorbeRel.Application.Core.ViewModels.Shell.IMainScreenTab)app.ResolveComponent(
                new Autofac.ResolveRequest(tabs, new Autofac.Core.ServiceRegistration(button.ResolvePipeline, button), []));
            var feedback = app.Resolve<LorbeRel.Application.UIServices.UserFeedback.UserFeedbackService>(); // built with the app's container
            var dialog = app.Resolve<LorbeRel.Application.ViewModels.BugReport.BugReportContainerViewModel>();
            Assert.True(entry.IsButton);
            await entry.OnNavigationRequested();
            await IpcTestWait.For(() => dialog.ActiveItem is LorbeRel.Application.ViewModels.BugReport.BugReportFormViewModel);
            var form = (LorbeRel.Application.ViewModels.BugReport.BugReportFormViewModel)dialog.ActiveItem;
            Assert.Equal(TranslationKeys.BusyFeedbackReport.GetEnumValue(), dialog.Text); // the form's text, not the already-sent one
            var changed = new List<string?>();
            dialog.PropertyChanged += (_, e) => { lock (changed) changed.Add(e.PropertyName); };
            await ((Caliburn.Micro.IActivate)dialog).ActivateAsync();
            Assert.True(dialog.IsDiagnosticsChecked);
            lock (changed) Assert.Contains(nameof(dialog.IsDiagnosticsChecked), changed); // the check box follows
            form.CurrentIssueType = form.IssueTypes.Single(t => t.IssueType == BugReportIssueTypes.UnableToConnect);
            form.IssueDescription = " ";
            Assert.False(dialog.AccentButtonEnabled); // a blank description isn't sent
            form.IssueDescription = "The VPN never connects";
            Assert.Equal(2, form.CurrentQuestions.Count); // the provider and the location
            Assert.False(dialog.AccentButtonEnabled); // nor unanswered questions
            foreach (var (question, answer) in form.CurrentQuestions.Zip(new[] { "Example ISP", "Lithuania" }))
            {
                question.Answer = answer; // each question's text box, as the form's view hands it
                form.OnAnswerChanged();
            }

            await IpcTestWait.For(() => dialog.AccentButtonEnabled);
            lock (changed) Assert.Contains(nameof(dialog.AccentButtonEnabled), changed); // the Send button follows

            await AccentButton(dialog);

            await IpcTestWait.For(() => dialog.ActiveItem is LorbeRel.Application.ViewModels.BugReport.ReportSentSuccessfullyViewModel);
            Assert.Single(tickets);
            Assert.Contains("The VPN never connects", tickets[0]);
            Assert.Contains("Example ISP", tickets[0]);
            Assert.Contains("Lithuania", tickets[0]);
            Assert.Contains("Report a problem", tickets[0]);
            Assert.Contains(uploads, u => u.EndsWith("-logs.zip")); // include diagnostics (on by default): the archive
            Assert.Equal("Close", dialog.Message);
            lock (changed) Assert.Contains(nameof(dialog.Text), changed); // the button's caption follows

            // The sent screen's accent button closes the popup (WPF's, so its closing deactivates the dialog here);
            // a second report within the hour opens on the already-sent screen.
            await AccentButton(dialog);
            await ((Caliburn.Micro.IDeactivate)dialog).DeactivateAsync(true);
            await Assert.ThrowsAnyAsync<Exception>(() => feedback.Show(new BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common.BugReportDialogOptions()));
            Assert.IsType<LorbeRel.Application.ViewModels.BugReport.AlreadySentWarningViewModel>(dialog.ActiveItem);
            Assert.Equal(TranslationKeys.AlreadySentWarning.GetEnumValue(), dialog.Text);
            service.Stop();
        }
        finally
        {
            resourceManager.SetValue(null, shipped);
        }
    }

    /// <summary>The dialog's accent button, as its view runs it: the action the dialog's Message names.</summary>
    private static Task AccentButton(LorbeRel.Application.ViewModels.BugReport.BugReportContainerViewModel dialog) =>
        (Task)dialog.GetType().GetMethod(dialog.Message)!.Invoke(dialog, null)!;
}
