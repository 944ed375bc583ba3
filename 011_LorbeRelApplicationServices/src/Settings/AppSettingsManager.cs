/*
 * Loads and saves SettingsDto through a settings repository and maps it to and from other settings
 * types by copying properties whose names match. Typed reads build a new T from the loaded DTO.
 * Typed saves load the DTO, project it to T, run the caller's action, copy T's properties back and
 * save the whole DTO. Saves run under one lock and raise SaveSettingsCalled after the repository
 * write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared;

namespace LorbeRel.Application.Services.Settings;

public sealed class AppSettingsManager : IAppSettingsManager, BrareVan.LorbeRel.Shell.Abstractions.Settings.IAppSettings
{
    private static readonly Type _settingsDtoType = typeof(SettingsDto);

    /// <summary>
    /// This is static, so it is shared by every instance, and each constructor rewrites the same
    /// name-to-property entries.
    /// </summary>
    private static readonly Dictionary<string, PropertyInfo> _settingsProperties = new();
    private readonly ISettingsRepository _settings;

    public event EventHandler<EventArgs<SettingsDto>>? SaveSettingsCalled;

    public AppSettingsManager(ISettingsRepository settings)
    {
        _settings = settings;

        // Cache all available properties from SettingsDto for better performance.
        var availableSettings = _settingsDtoType.GetProperties();
        foreach (var property in availableSettings)
        {
            _settingsProperties[property.Name] = property;
        }
    }

    T BrareVan.LorbeRel.Shell.Abstractions.Settings.IAppSettings.Get<T>()
    {
        var settings = Get();
        // Returns a detached copy, so changes made to it are not stored.
        return GetTypedSettings<T>(settings, typeof(T).GetProperties());
    }

    private readonly object _lock = new object();

    public SettingsDto Get()
    {
        return _settings.Load();
    }

    private void MergeAndSaveSettings<T>(Action<T> modifyAction)
    {
        var existingSettingsDto = Get();
        var specificTypeProperties = typeof(T).GetProperties();
        var interfaceSettings = GetTypedSettings<T>(existingSettingsDto, specificTypeProperties);

        // Apply the modifications to the specific type
        modifyAction(interfaceSettings);

        // Update the SettingsDto with the modified values
        foreach (var specificProperty in specificTypeProperties)
        {
            // A property of T with no same-named SettingsDto property throws before anything is
            // saved.
            if (!_settingsProperties.TryGetValue(specificProperty.Name, out var dtoProperty))
            {
                throw new ArgumentException($"Property {specificProperty.Name} not found in SettingsDto");
            }

            var modifiedValue = specificProperty.GetValue(interfaceSettings);
            // SettingsDto properties that T lacks keep the values just loaded, so only T's slice
            // is overwritten.
            dtoProperty.SetValue(existingSettingsDto, modifiedValue);
        }

        // Save the merged SettingsDto
        Save(existingSettingsDto);
    }

    public void Save<T>(Action<T> modifyAction)
    {
        // Lock to prevent race conditions when multiple threads are saving settings
        lock (_lock)
        {
            // The lock covers the load, the modify and the save, so two concurrent saves can't
            // both start from the same loaded DTO and lose one change.
            MergeAndSaveSettings(modifyAction);
        }
    }

    public void Save(Action<SettingsDto> modifyAction)
    {
        // Lock to prevent race conditions when multiple threads are saving settings
        lock (_lock)
        {
            var settings = Get();
            modifyAction(settings);
            // This calls the locked Save(SettingsDto) while already holding _lock; C# locks are
            // reentrant, so it doesn't deadlock.
            Save(settings);
        }
    }

    public void Save(SettingsDto settings)
    {
        // Lock to prevent race conditions when multiple threads are saving settings
        lock (_lock)
        {
            _settings.Save(settings);
        }
        // Raised after the lock is released, with the same DTO instance that was saved.
        SaveSettingsCalled?.Invoke(this, new EventArgs<SettingsDto>(settings));
    }

    public void SetQuestionnaireCompletion(string campaignId)
    {
        Save(s => s.QuestionnaireCampaigns = s.QuestionnaireCampaigns.ConcatItem(new(campaignId, true)).ToArray());
    }

    private static T GetTypedSettings<T>(SettingsDto settings, PropertyInfo[] specificTypeProperties)
    {
        // T needs a public parameterless constructor. For example, a T with properties A and B
        // gets both values copied from the DTO's A and B.
        var settingsInstance = Activator.CreateInstance<T>();

        foreach (var specificProperty in specificTypeProperties)
        {
            if (!_settingsProperties.TryGetValue(specificProperty.Name, out var dtoProperty))
            {
                throw new ArgumentException($"Property {specificProperty.Name} not found in SettingsDto");
            }

            var modifiedValue = dtoProperty.GetValue(settings);
            specificProperty.SetValue(settingsInstance, modifiedValue);
        }

        return settingsInstance;
    }
}
