using System;
using System.IO;

using torneTec.FlexRayMM.FlexRayConfigurationManager;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;

namespace torneTec.FlexRayMM.Example
{
    /// <summary>
    /// Generates the code of a small hardware node held by the stand-in configuration manager.
    /// Arguments: the output folder and, optionally, a frame-id file.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The kinds of TRC variables a HIL port can generate.
        /// </summary>
        private static readonly string[] s_TrcVariables =
            "PDUTXControl PDURawData PDUCRC PDUUpdateBit PDUReceiveStatus SignalValue SignalValidity SignalAliveCounter SignalStatus".Split();

        /// <summary>
        /// Runs the generation and prints its messages and the files written.
        /// </summary>
        public static void Main(string[] args)
        {
            GeneratorsManager.GeneratorsManager manager = new GeneratorsManager.GeneratorsManager(CreateNode(),
                (id, priority, sender, data) => Console.WriteLine("{0} {1} from {2}: {3}", priority, id, sender.GetType().Name, data));
            manager.AbsoluteGenerationPath = Directory.CreateDirectory(args[0]).FullName;
            manager.GenerateCode(true, args.Length > 1 ? args[1] : null);
            foreach (string file in Directory.GetFiles(manager.AbsoluteGenerationPath))
            {
                Console.WriteLine("written: " + file);
            }
        }

        /// <summary>
        /// Creates a node with its ECU connection, HIL frames, signals and ports.
        /// </summary>
        public static ConfigurationManager CreateNode()
        {
            ConfigurationManager configManager = new ConfigurationManager();
            configManager.NodeData.Add(new Element(EElementType.ECUCONNECTION, "HIL_Node", "HIL_Node"));
            AddFrame(configManager, "EngineStatus", EElementType.HILOUTPORT, "EngineSpeed", "EngineTemperature");
            AddFrame(configManager, "BrakeCommand", EElementType.HILINPORT, "BrakePressure");
            AddFrame(configManager, "Diagnosis", EElementType.HILINPORT, "DiagnosisCode");
            return configManager;
        }

        /// <summary>
        /// Adds a HIL frame with a HIL signal and a simulated HIL port of each signal;
        /// only signals whose name doesn't start with "Diagnosis" can use a physical data type.
        /// </summary>
        private static void AddFrame(ConfigurationManager configManager, string name,
            EElementType hilPortType, params string[] signalNames)
        {
            configManager.NodeData.Add(new Element(EElementType.HILFRAME, "HIL_" + name, name)
                .Set("FillBit", false).Set("UserDefinedId", 0u));
            foreach (string signalName in signalNames)
            {
                Element ecuSignal = new Element(null, "ECU_" + signalName, signalName)
                    .Add(new Element(EElementType.CO_ECUCODING, "Coding_" + signalName, signalName)
                    .Set("IsPhysicalDataTypeUsable", !signalName.StartsWith("Diagnosis")));
                configManager.NetworkData.Add(ecuSignal);
                configManager.NodeData.Add(new Element(EElementType.HILSIGNAL, "HIL_" + signalName, signalName)
                    .Set("ECUSignalRef", ecuSignal).Set("DefaultSLDataType", EDataTypeTypes.DefaultDataType));
                Element hilPort = configManager.NodeData.Add(
                    new Element(hilPortType, "Port_" + signalName, signalName).Set("IsSimulated", true));
                foreach (string trcVariables in s_TrcVariables)
                {
                    hilPort.Set("GenerateTRC" + trcVariables + "Variables", true);
                }
            }
        }
    }
}
