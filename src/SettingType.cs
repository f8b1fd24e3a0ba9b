/// <summary>
/// The option buttons pass these as 0-3 to SettingsManager.ToggleSettings.
/// </summary>
public enum SettingType { music, orientation, vibration, zoom }
