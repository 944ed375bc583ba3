 /*
  * Opens the "learn more" Meshnet page: the URL is read from remote configuration settings and
  * then passed to the browser, each step awaited in order.
  */
 using System.Threading.Tasks;
 using LorbeRel.Core.Interfaces.Application;
 using LorbeRel.Core.Interfaces.Settings;
 
 namespace LorbeRel.Application.Services.OnboardingV2
 {
   public class OpenMeshnetUrl : IOpenMeshnetUrl
   {
     private IRemoteConfigSettingsManager _remoteSettingsManager;
     private IBrowser _browser;
 
     public OpenMeshnetUrl(IRemoteConfigSettingsManager settingsManager, IBrowser browser)
     {
       _remoteSettingsManager = settingsManager;
       _browser = browser;
     }
 
     public async Task OpenLearnMoreMeshnet()
     {
       var url = await _remoteSettingsManager.GetLearnMoreAboutMeshnetUrl();
       await _browser.Open(url);
     }
   }
 }
