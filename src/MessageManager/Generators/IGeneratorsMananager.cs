using torneTec.FlexRayMM.ProjectManager.Interfaces;

namespace torneTec.FlexRayMM.GeneratorsManager.Interfaces
{
    /// <summary>
    /// The manager of all code generators of the hardware node.
    /// </summary>
    public interface IGeneratorsMananager : IProjectComponent
    {
        /// <summary>
        /// Gets or sets the path all generators write into.
        /// </summary>
        string AbsoluteGenerationPath { get; set; }
    }
}
