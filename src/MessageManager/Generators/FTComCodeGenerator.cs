using torneTec.FlexRayMM.AbstractGenerator;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.FTComCodeGenerator
{
    /// <summary>
    /// Generates the C variables of the HIL signals.
    /// </summary>
    public class FTComCodeGenerator : CodeGenerator
    {
        /// <summary>
        /// Instantiates the <see cref="FTComCodeGenerator"/> class.
        /// </summary>
        public FTComCodeGenerator(SendMessage sendMessage)
            : base(sendMessage, "FTComCodeGenerator", ".c")
        {
            m_Settings.Add("TRCUsesPhysicalDataType", false);
        }

        /// <summary>
        /// Collects a variable of each HIL signal, physical when the TRC file uses physical data types.
        /// </summary>
        protected override void CollectLines(IDataStructure nodeData)
        {
            string dataType = GetSetting("TRCUsesPhysicalDataType") ? "double" : "UInt32";
            foreach (IElement hilSignal in nodeData.GetElements(EElementType.HILSIGNAL))
            {
                m_Lines.Add(string.Format("{0} {1};", dataType, hilSignal.ShortName));
            }
        }
    }
}
