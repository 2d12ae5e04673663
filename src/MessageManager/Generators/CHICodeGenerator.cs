using torneTec.FlexRayMM.AbstractGenerator;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.CHICodeGenerator
{
    /// <summary>
    /// Generates the C defines of the HIL frames: their ids and fill bits.
    /// </summary>
    public class CHICodeGenerator : CodeGenerator
    {
        /// <summary>
        /// Instantiates the <see cref="CHICodeGenerator"/> class.
        /// </summary>
        public CHICodeGenerator(SendMessage sendMessage)
            : base(sendMessage, "CHICodeGenerator", ".h")
        {
        }

        /// <summary>
        /// Collects a define of each HIL frame.
        /// </summary>
        protected override void CollectLines(IDataStructure nodeData)
        {
            foreach (IElement hilFrame in nodeData.GetElements(EElementType.HILFRAME))
            {
                m_Lines.Add(string.Format("#define {0}_ID {1}u /* FillBit: {2} */", hilFrame.ShortName,
                    hilFrame.GetParameter("UserDefinedId").Value, hilFrame.GetParameter("FillBit").Value));
            }
        }
    }
}
