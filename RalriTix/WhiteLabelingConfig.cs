namespace RalriTix
{
    /// <summary>
    /// The brand this build is made for. ImageSufixName is appended to image names in XAML, so
    /// each brand can ship its own images; this brand uses the plain names.
    /// </summary>
    public sealed class WhiteLabelingConfig
    {
        public static WhiteLabelingConfig Instance { get; } = new WhiteLabelingConfig();

        public string ImageSufixName { get; } = string.Empty;
    }
}
