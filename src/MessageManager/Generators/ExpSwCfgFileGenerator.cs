using System.Collections.Generic;

using torneTec.FlexRayMM.AbstractGenerator;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.ExpSwCfgFileGenerator
{
    /// <summary>
    /// Generates the experiment software configuration of the TRC variables.
    /// </summary>
    public class ExpSwCfgFileGenerator : CodeGenerator
    {
        /// <summary>
        /// The TRC variables of the TRC file generator.
        /// </summary>
        private readonly IList<string> m_TrcDataStructures;

        /// <summary>
        /// Instantiates the <see cref="ExpSwCfgFileGenerator"/> class.
        /// </summary>
        public ExpSwCfgFileGenerator(SendMessage sendMessage, IList<string> trcDataStructures)
            : base(sendMessage, "ExpSwCfgFileGenerator", ".xml")
        {
            m_TrcDataStructures = trcDataStructures;
        }

        /// <summary>
        /// Collects an XML element of each TRC variable.
        /// </summary>
        protected override void CollectLines(IDataStructure nodeData)
        {
            m_Lines.Add("<ExpSwCfg>");
            foreach (string variable in m_TrcDataStructures)
            {
                m_Lines.Add(string.Format("  <variable name=\"{0}\" />", variable));
            }
            m_Lines.Add("</ExpSwCfg>");
        }
    }
}
