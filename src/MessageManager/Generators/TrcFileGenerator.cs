using System.Collections.Generic;

using torneTec.FlexRayMM.AbstractGenerator;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;

namespace torneTec.FlexRayMM.TrcFileGenerator
{
    /// <summary>
    /// Generates the TRC file of the signal values of the HIL ports.
    /// </summary>
    public class TrcFileGenerator : CodeGenerator, ITrcFileGenerator
    {
        /// <summary>
        /// The TRC variables of the last generation.
        /// </summary>
        private readonly List<string> m_DataStructures = new List<string>();

        /// <summary>
        /// Instantiates the <see cref="TrcFileGenerator"/> class.
        /// </summary>
        public TrcFileGenerator(SendMessage sendMessage)
            : base(sendMessage, "TRCFileGenerator", ".trc")
        {
            m_Settings.Add("UsePhysicalDataType", false);
            m_Settings.Add("IncludeSendingData", true);
            m_Settings.Add("IncludeReceivingData", true);
        }

        /// <summary>
        /// Gets the TRC variables of the last generation.
        /// </summary>
        public IList<string> GetDataStructures()
        {
            return m_DataStructures;
        }

        /// <summary>
        /// Clears out the collected lines and TRC variables.
        /// </summary>
        public override void ClearDataStructure()
        {
            base.ClearDataStructure();
            m_DataStructures.Clear();
        }

        /// <summary>
        /// Collects a TRC variable of each included HIL port that generates its signal value.
        /// </summary>
        protected override void CollectLines(IDataStructure nodeData)
        {
            if (GetSetting("IncludeSendingData"))
            {
                CollectVariables(nodeData, EElementType.HILOUTPORT);
            }
            if (GetSetting("IncludeReceivingData"))
            {
                CollectVariables(nodeData, EElementType.HILINPORT);
            }
            string dataType = GetSetting("UsePhysicalDataType") ? "flt(64,IEEE)" : "uint(32)";
            foreach (string variable in m_DataStructures)
            {
                m_Lines.Add(string.Format("{0} {{ type: {1} }}", variable, dataType));
            }
        }

        private void CollectVariables(IDataStructure nodeData, EElementType hilPortType)
        {
            foreach (IElement hilPort in nodeData.GetElements(hilPortType))
            {
                if ((bool)hilPort.GetParameter("GenerateTRCSignalValueVariables").Value)
                {
                    m_DataStructures.Add(hilPort.ShortName);
                }
            }
        }
    }
}
