using System;

using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;

namespace torneTec.FlexRayMM.FlexRayDataModel
{
    /// <summary>
    /// A named value of an element or of generator settings.
    /// </summary>
    [Serializable]
    public class Parameter : IParameter
    {
        /// <summary>
        /// Instantiates the <see cref="Parameter"/> class.
        /// </summary>
        public Parameter(object value, bool configurable)
        {
            Value = value;
            Configurable = configurable;
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Gets or sets whether the user may change the value.
        /// </summary>
        public bool Configurable { get; set; }
    }
}
