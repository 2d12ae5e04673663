/*
 * Holds a fixed set of code generators and runs a full code generation over the node data taken
 * from the configuration manager. It also stores the generators' settings as project data and
 * restores them. The constructor fills the generator list and caches the node data. GenerateCode
 * writes fill-bit and frame id parameters on HILFRAME elements, can import ids from a
 * schema-validated XML file, assigns frames, prepares the node and then calls each generator in
 * list order. Errors are reported through the SendMessage delegate, and ArgumentException is used
 * inside the class to unwind a failed frame-id import. The DataObject setter hands each stored
 * settings object to a matching generator and, for stored versions below 3, runs steps that adjust
 * TRC port parameters, SL default data types and the com generator's physical-type flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using torneTec.FlexRayMM.GeneratorsManager.Interfaces;
using torneTec.FlexRayMM.AbstractGenerator.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.FlexRayConfigurationManager.Interfaces;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.ProjectManager.Interfaces;

using System.Reflection;
using System.IO;
using System.Xml;
using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;

namespace torneTec.FlexRayMM.GeneratorsManager
{
    /// <summary>
    /// The driver-class whiche holds all code-generators 
    /// and manages them and their data.
    /// </summary>
    public class GeneratorsManager : IGeneratorsMananager
    {
        /// <summary>
        /// All code generators.
        /// </summary>
        private readonly IList<IGenerator> m_CodeGenerators;

        /// <summary>
        /// Provides the delegate for signaling the host.
        /// </summary>
        protected SendMessage m_SendMessage;

        /// <summary>
        /// Shows if this manager component has pending modifications.
        /// </summary>
        private bool m_IsChanged;

        /// <summary>
        /// Provides the complete data structure.
        /// </summary>
        private IFlexRayConfigurationManager m_FlexRayConfigurationManager;

        /// <summary>
        /// Provides the data structure of the ECU network.
        /// </summary>
        private IDataStructure m_TORNETECNodeData;

        /// <summary>
        /// Instantiates the <see cref="GeneratorsManager"/> class.
        /// </summary>
        public GeneratorsManager(IFlexRayConfigurationManager configManager, SendMessage sendMessage)
        {
            // Must be assigned before InstantiateGenerators, because each generator constructor
            // receives this delegate and would otherwise get null.
            m_SendMessage = sendMessage;
            m_CodeGenerators = new List<IGenerator>();
            m_FlexRayConfigurationManager = configManager;

            InstantiateGenerators();
            // The field is set directly rather than through IsChanged, so building the manager
            // raises no change event.
            m_IsChanged = false;

            // Stays null unless a DataObject with a stored version below 2 is loaded.
            UpdateGeneratorsAfterGUILoad = null;

            m_TORNETECNodeData = m_FlexRayConfigurationManager.GetdSPACENodeData();
        }

        /// <summary>
        /// Creates and adds all available code generators.
        /// </summary>
        /// <returns>Instantiated generators.</returns>
        public IList<IGenerator> InstantiateGenerators()
        {
            // Clearing first means a repeated call rebuilds the list instead of adding duplicates.
            // Earlier generator instances and their settings are dropped.
            m_CodeGenerators.Clear();
            m_CodeGenerators.Add(new torneTec.FlexRayMM.CHICodeGenerator.CHICodeGenerator(m_SendMessage));
            m_CodeGenerators.Add(new torneTec.FlexRayMM.FTComCodeGenerator.FTComCodeGenerator(m_SendMessage));
            m_CodeGenerators.Add(new torneTec.FlexRayMM.SLDataGenerator.SLDataGenerator(m_SendMessage));
            // Kept in a local because the ExpSwCfg generator below takes its data structures, so
            // the TRC generator must be created first. The list order is also the order in which
            // GenerateCode runs the generators.
            ITrcFileGenerator trcFileGenerator = new torneTec.FlexRayMM.TrcFileGenerator.TrcFileGenerator(m_SendMessage);
            m_CodeGenerators.Add(trcFileGenerator);
            m_CodeGenerators.Add(new torneTec.FlexRayMM.ExpSwCfgFileGenerator.ExpSwCfgFileGenerator(
              m_SendMessage, trcFileGenerator.GetDataStructures()));
            m_CodeGenerators.Add(new torneTec.FlexRayMM.ReportGenerator.ReportGenerator(m_SendMessage));

            return m_CodeGenerators;
        }

        /// <summary>
        /// Gets all instantiated code generators.
        /// </summary>
        /// <returns>Instantiated generators.</returns>
        public IList<IGenerator> GetGenerators()
        {
            return m_CodeGenerators;
        }

        /// <summary>
        /// Gets a generator by its id.
        /// </summary>
        /// <param name="generatorName">Id of the generator 
        /// as <see cref="string"/>.</param>
        /// <returns>The generator as <see cref="IGenerator"/>.</returns>
        public IGenerator GetGenerator(string generatorName)
        {
            // Linear scan that compares each generator's "Id" settings parameter, as a string,
            // with the name. The first match wins, and null is returned when none matches, for
            // example for an unknown name.
            foreach (IGenerator generator in m_CodeGenerators)
            {
                if (generator.GetGeneratorSettings().GetParameter("Id").Value.ToString() == generatorName)
                {
                    return generator;
                }
            }
            return null;
        }

        /// <summary>
        /// Clears out the data structures of all code-generators.
        /// </summary>
        public void ClearDataStructure()
        {
            foreach (IGenerator generator in m_CodeGenerators)
            {
                // The manager keeps no data structure of its own, so clearing only passes the call
                // on to each generator.
                generator.ClearDataStructure();
            }
        }

        /// <summary>
        /// Gets the deserialization type.
        /// This method relies on an implicit naming convention
        /// whereby settings object for code generators are named in a certain way.
        /// </summary>
        /// <param name="assemblyName"><see cref="AssemblyName"/> of the assembly to be searched for the specified type.</param>
        /// <param name="typeName">Name of the Type to return.</param>
        /// <returns>The <see cref="Type"/> identified by the specified 
        /// or <c>null</c>.</returns>
        public Type GetDeserializationType(AssemblyName assemblyName, string typeName)
        {
            // First rule: this exact interface type name is mapped to the settings interface in
            // the AbstractGenerator interfaces assembly. The comparison is case-sensitive.
            if (string.Compare("torneTec.FlexRayMM.GeneratorsManager.Interfaces", assemblyName.Name) == 0 &&
              typeName == "torneTec.FlexRayMM.GeneratorsManager.Interfaces.IGeneratorSettings")
            {
                //Settings entries are pretty much fixed so when trying to load such things 
                //then this generator is used
                return typeof(torneTec.FlexRayMM.AbstractGenerator.Interfaces.IGeneratorSettings);
            }

            // Second rule: for any torneTec.FlexRayMM assembly and a type name ending in
            // "GeneratorSettings", the concrete settings type of the first generator whose
            // settings class lives in an assembly with the same simple name is returned. Only the
            // suffix of typeName is checked.
            if (assemblyName.Name.StartsWith("torneTec.FlexRayMM.") && typeName.EndsWith("GeneratorSettings"))
            {
                foreach (IGenerator generator in m_CodeGenerators)
                {
                    IGeneratorSettings generatorSettings = generator.GetGeneratorSettings();
                    // The full name is parsed into an AssemblyName so only the simple Name is
                    // compared. Version, culture and key token are ignored.
                    AssemblyName settingsAssemblyName = new AssemblyName(generatorSettings.GetType().Assembly.FullName);
                    if (settingsAssemblyName.Name.Equals(assemblyName.Name))
                    {
                        return generatorSettings.GetType();
                    }
                }
            }

            // Third rule: names from AbstractGenerator assemblies are resolved against the
            // assembly of a known, already loaded type, so the stored type name binds to the
            // running build.
            if (assemblyName.Name.StartsWith("torneTec.FlexRayMM.AbstractGenerator"))
            {
                string dll;
                // try to get the needed types from a base class object
                if (assemblyName.Name.StartsWith("torneTec.FlexRayMM.AbstractGenerator.Interfaces"))
                {
                    dll = typeof(torneTec.FlexRayMM.AbstractGenerator.Interfaces.IGeneratorSettings).Assembly.FullName;
                }
                else
                {
                    dll = typeof(torneTec.FlexRayMM.AbstractGenerator.GeneratorSettings).Assembly.FullName;
                }

                try
                {
                    // Builds an assembly-qualified name of the form "TypeName,AssemblyFullName".
                    // With throwOnError false, a missing type gives null, and the catches turn
                    // load failures that are still thrown into null as well.
                    return Type.GetType(string.Format("{0},{1}",
                                    typeName,
                                    dll), false);
                }
                catch (TypeLoadException)
                {
                    return null;
                }
                catch (FileLoadException)
                {
                    return null;
                }
            }
            // Any assembly and type pair that matches none of the three rules is not resolved
            // here.
            return null;
        }

        /// <summary>
        /// Sets the specified properties for all generators and initiates the code generation.
        /// </summary>
        /// <param name="useFillBits">When set to <c>true</c> <see cref="IFrame"/>s will be padden with fill bits 
        /// if needed.</param>
        /// <param name="frameIdFilePath">When the path is specified this file will be used
        /// for assigning frame identifiers.</param>
        public void GenerateCode(bool useFillBits, string frameIdFilePath)
        {
            // Each exit path below sends M_FINISHED_GENERATEFILE, so start and finish messages
            // come in pairs for every handled outcome.
            m_SendMessage(MessageIDList.M_STARTED_GENERATEFILE, MessagePriority.B_DEFAULT, this, null);
            // Fill bits are set and ids reset before any import. Frames not named in the id file
            // therefore end with id 0 instead of keeping an id from an earlier run.
            SetFillBitsParameterOfAllHilFrames(useFillBits);
            ResetFrameIds();

            // A null or empty path skips the import, so every frame keeps the id 0 set just above.
            if (!string.IsNullOrEmpty(frameIdFilePath))
            {
                try
                {
                    LoadFrameIds(frameIdFilePath);
                }
                catch (ArgumentException)
                {
                    // LoadFrameIds has already sent the specific error before throwing. Here only
                    // the general incomplete message is added, and the run stops before any
                    // generator runs.
                    m_SendMessage(MessageIDList.E_CODEGENERATION_UNCOMPLETED, MessagePriority.D_ERROR, this, null);
                    m_SendMessage(MessageIDList.M_FINISHED_GENERATEFILE, MessagePriority.B_DEFAULT, this, null);
                    return;
                }
            }

            IElement torneTecNode = TORNETECNode;
            // Without an ECUCONNECTION element there is no node, and the run ends with just the
            // finish message.
            if (torneTecNode == null)
            {
                m_SendMessage(MessageIDList.M_FINISHED_GENERATEFILE, MessagePriority.B_DEFAULT, this, null);
                return;
            }

            try
            {
                // Frame-to-controller and buffer assignment runs before preparation and
                // generation. If it throws ApplicationException, the run stops with no error
                // message sent from here.
                m_FlexRayConfigurationManager
                  .GetdSPACENodeConfigurationWizard().AutomaticallyAssignFramesToCCsAndBuffers(torneTecNode.Id);
            }
            catch (ApplicationException)
            {
                m_SendMessage(MessageIDList.M_FINISHED_GENERATEFILE, MessagePriority.B_DEFAULT, this, null);
                return;
            }

            m_FlexRayConfigurationManager.GetdSPACENodeConfigurationSupporter().PrepareForCodeGeneration(torneTecNode.Id);

            // Collects IncompletedCodeGenerationException across all generators, so one incomplete
            // generator does not stop the others, and a single error is sent after the loop. Any
            // other exception type leaves the method without the finish message.
            bool generationUncompleted = false;
            foreach (IGenerator generator in GetGenerators())
            {
                try
                {
                    // The ECU network data is fetched anew for each generator, while the node data
                    // is the object cached in the constructor.
                    generator.GenerateCode(
                        m_FlexRayConfigurationManager.GetECUNetworkData(), m_TORNETECNodeData);
                }
                catch (IncompletedCodeGenerationException)
                {
                    generationUncompleted = true;
                }
            }

            if (generationUncompleted)
            {
                m_SendMessage(MessageIDList.E_CODEGENERATION_UNCOMPLETED, MessagePriority.D_ERROR, this, null);
            }

            m_SendMessage(MessageIDList.M_FINISHED_GENERATEFILE, MessagePriority.B_DEFAULT, this, null);
        }

        private void SetFillBitsParameterOfAllHilFrames(bool useFillBits)
        {
            foreach (IElement hilFrame in m_TORNETECNodeData.GetElements(EElementType.HILFRAME))
            {
                // Every HILFRAME gets the same boolean, whatever its previous value.
                hilFrame.GetParameter("FillBit").Value = useFillBits;
            }
        }

        private void ResetFrameIds()
        {
            foreach (IElement hilFrame in m_TORNETECNodeData.GetElements(EElementType.HILFRAME))
            {
                // The literal 0u keeps the parameter a uint, the same type as the ids written
                // during the XML import.
                hilFrame.GetParameter("UserDefinedId").Value = 0u;
            }
        }

        private void LoadFrameIds(string frameIdFilePath)
        {
            // The path is announced first. The outer finally sends the import-finished message
            // whether the import succeeds or throws.
            m_SendMessage(MessageIDList.I_FRAMEIDFILEPATH, MessagePriority.B_DEFAULT, this, frameIdFilePath);
            try
            {
                FileStream fileStream;
                try
                {
                    // Each open failure is mapped to its own message and rethrown as a bare
                    // ArgumentException, which GenerateCode catches. FileNotFound,
                    // DirectoryNotFound and PathTooLong derive from IOException, so they must be
                    // caught before the IOException handler.
                    fileStream = new FileStream(frameIdFilePath, FileMode.Open, FileAccess.Read);
                }
                catch (NotSupportedException)
                {
                    m_SendMessage(MessageIDList.E_INVALID_PATH_FORMAT, MessagePriority.D_ERROR, this, null);
                    throw new ArgumentException();
                }
                catch (DirectoryNotFoundException)
                {
                    m_SendMessage(MessageIDList.E_INVALID_PATH_FORMAT, MessagePriority.D_ERROR, this, null);
                    throw new ArgumentException();
                }
                catch (ArgumentException)
                {
                    // An invalid path argument sends no specific message, so only the general
                    // incomplete error from GenerateCode is reported.
                    throw new ArgumentException();
                }
                catch (System.Security.SecurityException)
                {
                    m_SendMessage(MessageIDList.E_INSUFFICIENT_PERMISSIONS, MessagePriority.D_ERROR, this, null);
                    throw new ArgumentException();
                }
                catch (UnauthorizedAccessException)
                {
                    m_SendMessage(MessageIDList.E_INSUFFICIENT_PERMISSIONS, MessagePriority.D_ERROR, this, null);
                    throw new ArgumentException();
                }
                catch (PathTooLongException)
                {
                    m_SendMessage(MessageIDList.E_PATH_TOO_LONG, MessagePriority.D_ERROR, this, null);
                    throw new ArgumentException();
                }
                catch (FileNotFoundException ex)
                {
                    m_SendMessage(MessageIDList.E_FILE_NOT_FOUND, MessagePriority.D_ERROR, this, ex.FileName);
                    throw new ArgumentException();

                }
                catch (IOException ex)
                {
                    m_SendMessage(MessageIDList.E_OPENING_FILE_UNSUCCESSFULLY, MessagePriority.D_ERROR, this, ex.Message);
                    throw new ArgumentException();
                }
                try
                {
                    ImportAndSetFrameIds(fileStream);
                }
                finally
                {
                    // The stream is closed in finally, so it is released even when parsing or
                    // validation throws.
                    fileStream.Close();
                }
            }
            finally
            {
                m_SendMessage(MessageIDList.I_FINISHED_IMPORT_FRAME_ID_FILE, MessagePriority.B_DEFAULT, this, frameIdFilePath);
            }
        }

        private void ImportAndSetFrameIds(Stream stream)
        {
            XmlDocument document = new XmlDocument();
            // A null resolver stops the document from fetching external resources such as DTDs or
            // external entities while loading.
            document.XmlResolver = null;
            try
            {
                // load the frame-config XML-Schema file from the ressources
                // and add it to the schema collection of the xmldocument
                document.Schemas.Add(System.Xml.Schema.XmlSchema.Read(new StringReader(
                    Properties.Resources.frame_config), null));

                document.Load(stream);
                // With a null handler, Validate throws XmlSchemaValidationException at the first
                // error against the schema read from the embedded resource. That exception is
                // caught below.
                document.Validate(null);

                // Indexing an empty XmlNodeList yields null, so a missing "frame-config" element
                // is reported as a schema mismatch.
                XmlElement frameConfig = document.GetElementsByTagName("frame-config")[0] as XmlElement;
                if (frameConfig == null)
                {
                    throw new System.Xml.Schema.XmlSchemaValidationException
                        ("The element \"frame-config\" dosn't exist in target namespace.");
                }

                // The short-name lookup is built once, before the frame entries are walked.
                IDictionary<string, IList<IElement>> sortedFrames = GetShortNameSortedFrames();

                XmlElement framesNode = frameConfig.GetElementsByTagName("frames")[0] as XmlElement;
                foreach (XmlElement frameNode in framesNode.GetElementsByTagName("frame"))
                {
                    // Name and id come from the first child text node of each element. For
                    // example, an id text "42" becomes 42u through invariant-culture parsing.
                    string name = frameNode.GetElementsByTagName("name")[0].ChildNodes[0].Value;
                    uint id = XmlConvert.ToUInt32(frameNode.GetElementsByTagName("id")[0].ChildNodes[0].Value);
                    // When an XML entry names the same frame again, the later id overwrites the
                    // earlier one.
                    SetIdToFramesWithShortName(sortedFrames, name, id);
                }
            }
            catch (System.Xml.Schema.XmlSchemaValidationException ex)
            {
                // Both XML failure kinds send a message carrying the exception text and are turned
                // into ArgumentException, so GenerateCode stops the run.
                m_SendMessage(MessageIDList.E_XML_NOT_MATCHING_XSD, MessagePriority.D_ERROR, this, ex.Message);
                throw new ArgumentException();
            }
            catch (XmlException ex)
            {
                m_SendMessage(MessageIDList.E_OPENING_FILE_UNSUCCESSFULLY, MessagePriority.D_ERROR, this, ex.Message);
                throw new ArgumentException();
            }
        }

        private void SetIdToFramesWithShortName(
            IDictionary<string, IList<IElement>> frames, string name, uint id)
        {
            IList<IElement> framesToSetId;
            // One XML entry sets the id of every frame sharing that short name. A name with no
            // frame only raises a warning, and the import goes on.
            if (frames.TryGetValue(name, out framesToSetId))
            {
                foreach (IElement frame in framesToSetId)
                {
                    frame.GetParameter("UserDefinedId").Value = id;
                }
            }
            else
            {
                m_SendMessage(MessageIDList.W_FRAME_NOT_FOUND, MessagePriority.F_WARNING, this, name);
            }
        }

        private IDictionary<string, IList<IElement>> GetShortNameSortedFrames()
        {
            // Groups HILFRAME elements by ShortName with the default case-sensitive comparer. For
            // example, three frames named "A", "A" and "B" give "A" with two elements and "B" with
            // one.
            Dictionary<string, IList<IElement>> frames = new Dictionary<string, IList<IElement>>();
            IList<IElement> framesWithShortName;
            foreach (IElement hilFrame in m_TORNETECNodeData.GetElements(EElementType.HILFRAME))
            {
                if (!frames.TryGetValue(hilFrame.ShortName, out framesWithShortName))
                {
                    framesWithShortName = new List<IElement>();
                    frames.Add(hilFrame.ShortName, framesWithShortName);
                }
                framesWithShortName.Add(hilFrame);
            }
            return frames;
        }

        private static void ExtractData(object value,
            out object generatorsManagerData, out int version)
        {
            // A value that is not this dictionary type is treated as bare generator data with
            // version 0, so all three migrations in the DataObject setter run.
            Dictionary<string, object> rootDictionary = value as Dictionary<string, object>;

            if (rootDictionary == null)
            {
                generatorsManagerData = value;
                version = 0;
                return;
            }

            // The dictionary form must contain both keys, and Version must be a boxed int. A boxed
            // long 3, for example, fails the type test and throws.
            if (!rootDictionary.TryGetValue("GeneratorsManager", out generatorsManagerData))
            {
                throw new ArgumentException("GeneratorsManager doesn't exist in dictionary.");
            }

            object versionValue;
            if (!rootDictionary.TryGetValue("Version", out versionValue))
            {
                throw new ArgumentException("Version doesn't exist in dictionary.");
            }

            if (!(versionValue is int))
            {
                throw new ArgumentException("Version is not an integer.");
            }

            version = (int)versionValue;
        }

        private void InformComCodeGeneratorOfPhysicalDataTypeUsingInTrcFileGenerator()
        {
            // Copies the TRC generator's "UsePhysicalDataType" value into the com generator's
            // "TRCUsesPhysicalDataType" parameter.
            IGenerator trcFileGenerator = GetGenerator("TRCFileGenerator");
            object trcUsesPhysicalDataType = trcFileGenerator.GetGeneratorSettings().GetParameter(
                "UsePhysicalDataType").Value;

            // "ComCodeGenerator" is looked up first, and "FTComCodeGenerator" is used only when no
            // generator has that id.
            IGenerator comCodeGenerator = GetGenerator("ComCodeGenerator");
            if (comCodeGenerator == null)
            {
                comCodeGenerator = GetGenerator("FTComCodeGenerator");
            }

            comCodeGenerator.GetGeneratorSettings().GetParameter("TRCUsesPhysicalDataType").Value =
                trcUsesPhysicalDataType;
        }

        private void SetSLGeneratorPhysicalParameterToHilSignalPhysicalParameter()
        {
            IGenerator slDataGenerator =
                GetGenerator("SLDataGenerator");
            // The SL generator's physical flag is cast to bool and becomes the default choice for
            // every HILSIGNAL.
            bool slUsesPhysicalDataType =
                (bool)slDataGenerator.GetGeneratorSettings().GetParameter("UsePhysicalDataType").Value;

            UpdateDefaultSLDataTypeParameters((IDataStructureSuperUser)m_TORNETECNodeData, slUsesPhysicalDataType);
        }

        public void UpdateDefaultSLDataTypeParameters(IDataStructureSuperUser torneTecNodeData, bool usePhysicalDataTypesAsDefault)
        {
            EDataTypeTypes defaultDataType;
            // A signal gets the physical type only when both the flag and its own coding allow it.
            // The parameter is configurable exactly when the coding allows it. For example, flag
            // true and coding false gives DefaultDataType, not configurable.
            foreach (IElementSuperUser hilSignal in torneTecNodeData.GetElements(EElementType.HILSIGNAL))
            {
                if (usePhysicalDataTypesAsDefault && IsPhysicalDataTypeUsable(hilSignal))
                {
                    defaultDataType = EDataTypeTypes.PhysicalDataType;
                }
                else
                {
                    defaultDataType = EDataTypeTypes.DefaultDataType;
                }

                SetParameter(hilSignal, "DefaultSLDataType",
                             defaultDataType, IsPhysicalDataTypeUsable(hilSignal));
            }
        }

        private static void SetParameter(IElementSuperUser element,
            string parameterName, object value, bool configurable)
        {
            // The value and the Configurable state are always written together on the same
            // parameter object.
            IParameter parameter = element.GetParameter(parameterName);
            parameter.Value = value;
            parameter.Configurable = configurable;
        }

        private bool IsPhysicalDataTypeUsable(IElementSuperUser hilSignal)
        {
            // Follows ECUSignalRef to the ECU signal, takes its first CO_ECUCODING child and reads
            // that child's boolean "IsPhysicalDataTypeUsable".
            IElement ecuSignal = hilSignal.GetParameter("ECUSignalRef").Value as IElement;
            IElement coding = ecuSignal.GetChildren(EElementType.CO_ECUCODING)[0];
            return (bool)(coding.GetParameter("IsPhysicalDataTypeUsable").Value);
        }


        private void SetDataTRCGeneration(bool includeIntoTrcFile, IDataStructure configDataStructure, bool sending)
        {
            string[] trcParameters;
            EElementType hilType;
            // Sending selects HILOUTPORT elements and the out-port parameter list. Receiving
            // selects HILINPORT elements and the in-port list.
            if (sending)
            {
                hilType = EElementType.HILOUTPORT;
                trcParameters = trcEntryGenerationHilOutPortParameterNames;

            }
            else
            {
                hilType = EElementType.HILINPORT;
                trcParameters = trcEntryGenerationHilInPortParameterNames;
            }
            foreach (IElement configHilPort in configDataStructure.GetElements(hilType))
            {
                // Every out port is updated, but an in port only when its "IsSimulated" parameter
                // is true.
                if (sending || (bool)configHilPort.GetParameter("IsSimulated").Value)
                {
                    foreach (string param in trcParameters)
                    {
                        SetElementParameterIfConfigurable(configHilPort, param, includeIntoTrcFile);
                    }
                }
            }

        }
        /// <summary>
        /// Parameters that are not configurable keep their current values.
        /// </summary>
        private void SetElementParameterIfConfigurable(IElement element, string parameterName, object value)
        {
            var parameter = element.GetParameter(parameterName);
            if (parameter.Configurable)
            {
                parameter.Value = value;
            }
        }

        /// <summary>
        /// Seven out-port parameters. Four of them, raw data, CRC, update bit and signal value, are
        /// shared with the in-port list. The TX control and alive counter entries exist only here.
        /// </summary>
        private static string[] trcEntryGenerationHilOutPortParameterNames = new string[]{
            "GenerateTRCPDUTXControlVariables",
            "GenerateTRCPDURawDataVariables",
            "GenerateTRCPDUCRCVariables",
            "GenerateTRCPDUUpdateBitVariables",
            "GenerateTRCSignalValueVariables",
            "GenerateTRCSignalValidityVariables",
            "GenerateTRCSignalAliveCounterVariables"
        };
        /// <summary>
        /// Six in-port parameters. Receive status and signal status exist only in this list.
        /// </summary>
        private static string[] trcEntryGenerationHilInPortParameterNames = new string[]{
            "GenerateTRCPDURawDataVariables",
            "GenerateTRCPDUCRCVariables",
            "GenerateTRCPDUUpdateBitVariables",
            "GenerateTRCPDUReceiveStatusVariables",
            "GenerateTRCSignalValueVariables",
            "GenerateTRCSignalStatusVariables"
        };

        #region IGeneratorsMananager Members

        public string AbsoluteGenerationPath
        {
            get
            {
                // The getter returns the path of the first generator, in list order, whose
                // settings contain "AbsolutePath". It returns an empty string when no generator
                // has one.
                string generationPath = string.Empty;
                foreach (IGenerator generator in GetGenerators())
                {
                    if (generator.GetGeneratorSettings().GetParameters().ContainsKey("AbsolutePath"))
                    {
                        generationPath = generator.GetGeneratorSettings()
                          .GetParameter("AbsolutePath").Value.ToString();
                        break;
                    }
                }
                return generationPath;
            }
            set
            {
                // The setter writes the same value to the "AbsolutePath" parameter of every
                // generator.
                foreach (IGenerator generator in GetGenerators())
                {
                    generator.GetGeneratorSettings().GetParameter("AbsolutePath").Value = value;
                }
            }
        }

        #endregion

        #region IProjectComponent Members

        public object DataObject
        {
            get
            {
                // Keyed by generator Id, so two generators with the same Id would make Add throw.
                Dictionary<string, IGeneratorSettings> dataObjects =
                    new Dictionary<string, IGeneratorSettings>();

                foreach (IGenerator generator in m_CodeGenerators)
                {
                    dataObjects.Add(generator.Id, generator.GetGeneratorSettings());
                }

                // Written with version 3. Data stored by this getter therefore skips all the
                // migration steps in the setter when it is loaded again.
                return new Dictionary<string, object> { { "GeneratorsManager", dataObjects }, { "Version", 3 } };
            }
            set
            {
                object dataObject;
                int version;
                ExtractData(value, out dataObject, out version);
                // The extracted data must be an IDictionary of string to IGeneratorSettings, or
                // the cast throws InvalidCastException.
                IDictionary<string, IGeneratorSettings> objects = (IDictionary<string, IGeneratorSettings>)dataObject;
                foreach (string s in objects.Keys)
                {
                    foreach (IGenerator generator in m_CodeGenerators)
                    {
                        // Uses substring matching, not equality: a key is given to the first
                        // generator, in list order, whose Id it contains. A stored
                        // "FTComCodeGenerator" key also matches a generator with Id
                        // "ComCodeGenerator". Keys that match no generator are ignored.
                        if (s.Contains(generator.Id)
                            || generator.Id.CompareTo("ComCodeGenerator") == 0 && s.Contains("FTComCodeGenerator"))
                        {
                            ((IProjectComponent)generator).DataObject = objects[s];
                            break;
                        }
                    }
                }

                // Before version 1, the TRC settings' receive and send flags are pushed into the
                // in-port and out-port parameters, receiving first.
                if (version < 1)
                {
                    IGenerator trcGenerator = GetGenerator("TRCFileGenerator");
                    bool includeReceiving = (bool)trcGenerator.GetGeneratorSettings()
                        .GetParameter("IncludeReceivingData").Value;
                    bool includeSending = (bool)trcGenerator.GetGeneratorSettings()
                        .GetParameter("IncludeSendingData").Value;
                    SetDataTRCGeneration(includeReceiving, m_TORNETECNodeData, false);
                    SetDataTRCGeneration(includeSending, m_TORNETECNodeData, true);
                }

                if (version < 2)
                {
                    // Applied immediately and also stored as a delegate, so the same update can
                    // run again later.
                    SetSLGeneratorPhysicalParameterToHilSignalPhysicalParameter();
                    // SLDataGenerator is instantiated after loading a project so this has to be done later
                    UpdateGeneratorsAfterGUILoad = SetSLGeneratorPhysicalParameterToHilSignalPhysicalParameter;
                }

                if (version < 3)
                {
                    // Before version 3, the com generator learns whether the TRC generator uses
                    // physical data types.
                    InformComCodeGeneratorOfPhysicalDataTypeUsingInTrcFileGenerator();
                }
            }
        }

        /// <summary>
        /// Gets the torneTec hardware node.
        /// </summary>
        /// <value> <see cref="torneTecNode"/>.</value>
        private IElement TORNETECNode
        {
            get
            {
                // The first ECUCONNECTION element is taken as the node. A null or empty list
                // yields null, which GenerateCode treats as nothing to generate.
                IList<IElement> connections = m_TORNETECNodeData.GetElements(EElementType.ECUCONNECTION);
                if (connections != null && connections.Count > 0)
                {
                    return connections[0];
                }
                return null;
            }
        }

        public bool IsChanged
        {
            get
            {
                return m_IsChanged;
            }
            set
            {
                // The event is raised only on a real change, so setting the same value twice
                // raises it once.
                if (m_IsChanged != value)
                {
                    m_IsChanged = value;
                    OnIsChangedPropertyChanged(m_IsChanged);
                }
            }
        }

        /// <summary>
        /// Holds the 'IsChanged' changed event.
        /// </summary>
        private IsChangedPropertyChanged _isChangedPropertyDelegateHandler;

        /// <summary>
        /// Is raised, if the 'IsChanged' property values has changed.
        /// </summary>
        public event IsChangedPropertyChanged IsChangedPropertyChangedEvent
        {
            // Explicit accessors keep the subscribers in the private field that
            // OnIsChangedPropertyChanged invokes.
            add { _isChangedPropertyDelegateHandler += value; }
            remove { _isChangedPropertyDelegateHandler -= value; }
        }


        /// <summary>
        /// Raises the 'IsChangedPropertyChanged'.
        /// </summary>
        /// <param name="newState">TRUE or FALSE according to the 'IsChanged' property.</param>
        private void OnIsChangedPropertyChanged(bool newState)
        {
            // Without subscribers the field is null, and raising is skipped.
            if (_isChangedPropertyDelegateHandler != null)
            {
                // raise the property changed event
                _isChangedPropertyDelegateHandler(newState);
            }
        }

        #endregion

        /// <summary>
        /// Null from the constructor. It is set only by a DataObject load with version below 2, and
        /// this class never invokes it itself.
        /// </summary>
        public System.CrossAppDomainDelegate UpdateGeneratorsAfterGUILoad;
    }
}
