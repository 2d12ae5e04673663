using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;

namespace torneTec.FlexRayMM.FlexRayConfigurationManager.Interfaces
{
    /// <summary>
    /// Provides the data of the ECU network and of the hardware node.
    /// </summary>
    public interface IFlexRayConfigurationManager
    {
        /// <summary>
        /// Gets the data structure of the hardware node.
        /// </summary>
        IDataStructure GetdSPACENodeData();

        /// <summary>
        /// Gets the data structure of the ECU network.
        /// </summary>
        IDataStructure GetECUNetworkData();

        /// <summary>
        /// Gets the wizard that configures the hardware node.
        /// </summary>
        IdSPACENodeConfigurationWizard GetdSPACENodeConfigurationWizard();

        /// <summary>
        /// Gets the supporter that prepares the hardware node.
        /// </summary>
        IdSPACENodeConfigurationSupporter GetdSPACENodeConfigurationSupporter();
    }

    /// <summary>
    /// Configures the hardware node.
    /// </summary>
    public interface IdSPACENodeConfigurationWizard
    {
        /// <summary>
        /// Assigns the frames of the node to communication controllers and buffers.
        /// </summary>
        /// <exception cref="System.ApplicationException">The frames can't be assigned.</exception>
        void AutomaticallyAssignFramesToCCsAndBuffers(string nodeId);
    }

    /// <summary>
    /// Prepares the hardware node.
    /// </summary>
    public interface IdSPACENodeConfigurationSupporter
    {
        /// <summary>
        /// Prepares the node for the code generation.
        /// </summary>
        void PrepareForCodeGeneration(string nodeId);
    }
}
