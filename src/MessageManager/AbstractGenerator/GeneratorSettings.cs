using System;
using System.Collections.Generic;

using torneTec.FlexRayMM.AbstractGenerator.Interfaces;
using torneTec.FlexRayMM.FlexRayDataModel;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;

namespace torneTec.FlexRayMM.AbstractGenerator
{
    /// <summary>
    /// The settings of a code generator.
    /// </summary>
    [Serializable]
    public class GeneratorSettings : IGeneratorSettings
    {
        /// <summary>
        /// The parameters by their names.
        /// </summary>
        private readonly Dictionary<string, IParameter> m_Parameters = new Dictionary<string, IParameter>();

        /// <summary>
        /// Adds a configurable parameter.
        /// </summary>
        public void Add(string name, object value)
        {
            m_Parameters.Add(name, new Parameter(value, true));
        }

        /// <summary>
        /// Gets a parameter by its name.
        /// </summary>
        public IParameter GetParameter(string name)
        {
            return m_Parameters[name];
        }

        /// <summary>
        /// Gets all parameters by their names.
        /// </summary>
        public IDictionary<string, IParameter> GetParameters()
        {
            return m_Parameters;
        }
    }
}
