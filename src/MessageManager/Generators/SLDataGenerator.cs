using torneTec.FlexRayMM.AbstractGenerator;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.SLDataGenerator
{
    /// <summary>
    /// Generates the M script of the Simulink data types of the HIL signals.
    /// </summary>
    public class SLDataGenerator : CodeGenerator
    {
        /// <summary>
        /// Instantiates the <see cref="SLDataGenerator"/> class.
        /// </summary>
        public SLDataGenerator(SendMessage sendMessage)
            : base(sendMessage, "SLDataGenerator", ".m")
        {
            // Off by default, so only a physical DefaultSLDataType makes a signal double until
            // this setting is turned on.
            m_Settings.Add("UsePhysicalDataType", false);
        }

        /// <summary>
        /// Collects the Simulink data type of each HIL signal from its default data type, physical
        /// when the setting asks for it and the coding of its ECU signal allows it.
        /// </summary>
        protected override void CollectLines(IDataStructure nodeData)
        {
            foreach (IElement hilSignal in nodeData.GetElements(EElementType.HILSIGNAL))
            {
                // && binds tighter than ||, so the setting and the first ECU coding must both
                // allow it. A physical default short-circuits, so that coding is never read.
                bool physical = EDataTypeTypes.PhysicalDataType.Equals(hilSignal.GetParameter("DefaultSLDataType").Value)
                    || GetSetting("UsePhysicalDataType") && (bool)((IElement)hilSignal.GetParameter("ECUSignalRef").Value)
                        .GetChildren(EElementType.CO_ECUCODING)[0].GetParameter("IsPhysicalDataTypeUsable").Value;
                // Physical gives double, else uint32.
                m_Lines.Add(string.Format("{0} = Simulink.AliasType('{1}');", hilSignal.ShortName,
                    physical ? "double" : "uint32"));
            }
        }
    }
}
