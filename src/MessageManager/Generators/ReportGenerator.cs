using torneTec.FlexRayMM.AbstractGenerator;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.ReportGenerator
{
    /// <summary>
    /// Generates a plain report of the HIL frames and signals.
    /// </summary>
    public class ReportGenerator : CodeGenerator
    {
        /// <summary>
        /// Instantiates the <see cref="ReportGenerator"/> class.
        /// </summary>
        public ReportGenerator(SendMessage sendMessage)
            : base(sendMessage, "ReportGenerator", ".txt")
        {
        }

        /// <summary>
        /// Collects each HIL frame with its id and each HIL signal with its data type.
        /// </summary>
        protected override void CollectLines(IDataStructure nodeData)
        {
            foreach (IElement hilFrame in nodeData.GetElements(EElementType.HILFRAME))
            {
                m_Lines.Add(string.Format("Frame {0}: id {1}", hilFrame.ShortName, hilFrame.GetParameter("UserDefinedId").Value));
            }
            foreach (IElement hilSignal in nodeData.GetElements(EElementType.HILSIGNAL))
            {
                m_Lines.Add(string.Format("Signal {0}: {1}", hilSignal.ShortName, hilSignal.GetParameter("DefaultSLDataType").Value));
            }
        }
    }
}
