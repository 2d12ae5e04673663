using System;
using System.Collections.Generic;

using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;

namespace torneTec.FlexRayMM.AbstractGenerator.Interfaces
{
    /// <summary>
    /// A code generator.
    /// </summary>
    public interface IGenerator
    {
        /// <summary>
        /// Gets the id.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets the settings.
        /// </summary>
        IGeneratorSettings GetGeneratorSettings();

        /// <summary>
        /// Clears out the collected data.
        /// </summary>
        void ClearDataStructure();

        /// <summary>
        /// Writes the generator's file from the node data.
        /// </summary>
        /// <exception cref="IncompletedCodeGenerationException">The file can't be written.</exception>
        void GenerateCode(IDataStructure ecuNetworkData, IDataStructure nodeData);
    }

    /// <summary>
    /// The settings of a code generator.
    /// </summary>
    public interface IGeneratorSettings
    {
        /// <summary>
        /// Gets a parameter by its name.
        /// </summary>
        IParameter GetParameter(string name);

        /// <summary>
        /// Gets all parameters by their names.
        /// </summary>
        IDictionary<string, IParameter> GetParameters();
    }

    /// <summary>
    /// Is thrown when a generator could not complete its code.
    /// </summary>
    public class IncompletedCodeGenerationException : Exception
    {
    }
}
