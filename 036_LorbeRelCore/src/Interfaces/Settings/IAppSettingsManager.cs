/*
 * Get reads the settings, two Save overloads write a whole object or apply an edit action, and
 * SaveSettingsCalled carries a settings object.
 */
using System;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Core.Interfaces.Settings
{
    public interface IAppSettingsManager
    {
        event EventHandler<EventArgs<SettingsDto>> SaveSettingsCalled;

        SettingsDto Get();

        void Save(Action<SettingsDto> modifyAction);

        void Save(SettingsDto settingsDto);

        void SetQuestionnaireCompletion(string campaignId);
    }
}
