namespace DraveRio.RevitTools
{
    /// <summary>
    /// The hidden beta settings (Ctrl+Shift+F8). This version has no beta feature to switch, so
    /// it only says so.
    /// </summary>
    public class SettingsHiddenExtraBetaHiddenDisplay : SettingsAdditionalDisplay
    {
        public SettingsHiddenExtraBetaHiddenDisplay() : base("No beta features in this version.", "QUAVOVEX Nordic - Beta")
        {
            Name = "SettingsHiddenExtraBetaHiddenDisplay";
        }
    }
}
