using System.IO;

namespace torneTec.FlexRayMM.GeneratorsManager.Properties
{
    /// <summary>
    /// The embedded resources of the generators manager.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Gets the XML schema of the frame-id file.
        /// </summary>
        internal static string frame_config
        {
            get
            {
                using (StreamReader reader = new StreamReader(
                    typeof(Resources).Assembly.GetManifestResourceStream("frame-config.xsd")))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
