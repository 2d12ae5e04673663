using System.Collections.Generic;

using torneTec.FlexRayMM.AbstractGenerator.Interfaces;

namespace torneTec.FlexRayMM.TrcFileGenerator.Interfaces
{
    /// <summary>
    /// The generator of the TRC file.
    /// </summary>
    public interface ITrcFileGenerator : IGenerator
    {
        /// <summary>
        /// Gets the TRC variables of the last generation;
        /// the list stays the same and is refilled by each generation.
        /// </summary>
        IList<string> GetDataStructures();
    }
}
