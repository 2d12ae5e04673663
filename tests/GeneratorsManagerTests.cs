/*
 * Exercises the generators manager end to end against the sample node from Program.CreateNode.
 * Each test builds a manager through CreateManager. Its message callback appends every reported id
 * and its data to two parallel lists, and the generators write into a fresh temporary directory.
 * Tests then compare the message sequence, the generated file contents and the node parameters.
 * Other tests cover generator lookup, frame id file import errors, settings propagation, saving
 * and loading DataObject with its version migrations, stored type name resolution and the change
 * event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using torneTec.FlexRayMM.AbstractGenerator;
using torneTec.FlexRayMM.AbstractGenerator.Interfaces;
using torneTec.FlexRayMM.Example;
using torneTec.FlexRayMM.FlexRayConfigurationManager;
using torneTec.FlexRayMM.FlexRayDataModel;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;
using Xunit;
using static torneTec.FlexRayMM.FlexRayDataModel.Interfaces.EDataTypeTypes;
using static torneTec.FlexRayMM.FlexRayDataModel.Interfaces.EElementType;
using static torneTec.FlexRayMM.MessageManager.Interfaces.MessageIDList;

using Manager = torneTec.FlexRayMM.GeneratorsManager.GeneratorsManager;

/// <summary>
/// xUnit creates a new instance of this class for each test, so the lists, the sample node and the
/// output directory start fresh every time.
/// </summary>
public class GeneratorsManagerTests
{
    /// <summary>
    /// Message ids in the order the manager reported them; AssertMessages compares the whole
    /// sequence.
    /// </summary>
    private readonly List<MessageIDList> m_Ids = new List<MessageIDList>();

    /// <summary>
    /// Parallel to m_Ids: m_Data[i] is the data sent with m_Ids[i].
    /// </summary>
    private readonly List<object> m_Data = new List<object>();

    /// <summary>
    /// Parameter reads and edits this node, so those edits reach every manager made by
    /// CreateManager without an argument.
    /// </summary>
    private readonly ConfigurationManager m_ConfigManager = Program.CreateNode();

    /// <summary>
    /// Random subdirectory under the temp path, created empty; tests count files here to prove what
    /// was or wasn't written.
    /// </summary>
    private readonly string m_OutputPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

    /// <summary>
    /// Passing a different node isolates that manager from m_ConfigManager. The callback ignores
    /// priority and sender.
    /// </summary>
    private Manager CreateManager(ConfigurationManager configManager = null)
    {
        Manager manager = new Manager(configManager ?? m_ConfigManager, (id, priority, sender, data) => { m_Ids.Add(id); m_Data.Add(data); });
        manager.AbsoluteGenerationPath = m_OutputPath;
        return manager;
    }

    /// <summary>
    /// Writes a frame id XML with two frames: the given name and id, plus Diagnosis with id 5. It
    /// returns the temporary file path.
    /// </summary>
    private static string FrameIdFile(string name, int id)
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, string.Format("<frame-config><frames><frame><name>{0}</name><id>{1}</id></frame>"
            + "<frame><name>Diagnosis</name><id>5</id></frame></frames></frame-config>", name, id));
        return path;
    }

    private string Output(string fileName)
    {
        return File.ReadAllText(Path.Combine(m_OutputPath, fileName));
    }

    /// <summary>
    /// Single throws unless exactly one element of that type carries the short name.
    /// </summary>
    private IParameter Parameter(EElementType type, string shortName, string name)
    {
        return m_ConfigManager.NodeData.GetElements(type).Single(element => element.ShortName == shortName).GetParameter(name);
    }

    /// <summary>
    /// GetGenerator returns null for an unknown id, as the lookup test shows, so a wrong id here
    /// ends in a NullReferenceException.
    /// </summary>
    private static IParameter Setting(Manager manager, string generatorId, string name)
    {
        return manager.GetGenerator(generatorId).GetGeneratorSettings().GetParameter(name);
    }

    /// <summary>
    /// Called with no ids, it asserts that only the start and finish messages were reported.
    /// </summary>
    private void AssertMessages(params MessageIDList[] ids)
    {
        Assert.Equal(new[] { M_STARTED_GENERATEFILE }.Concat(ids).Concat(new[] { M_FINISHED_GENERATEFILE }), m_Ids);
    }

    [Fact]
    public void ConstructorInstantiatesTheSixGeneratorsFoundById()
    {
        Manager manager = CreateManager();
        string[] ids = { "CHICodeGenerator", "FTComCodeGenerator", "SLDataGenerator", "TRCFileGenerator", "ExpSwCfgFileGenerator", "ReportGenerator" };
        Assert.Equal(ids, manager.GetGenerators().Select(generator => generator.Id));
        // Lookup by id must return the same instances GetGenerators lists, in the same order.
        Assert.Equal(manager.GetGenerators(), ids.Select(manager.GetGenerator));
        Assert.Null(manager.GetGenerator("ComCodeGenerator"));
        IGenerator first = manager.GetGenerator("ReportGenerator");
        // InstantiateGenerators replaces the generators with new objects, so the earlier
        // ReportGenerator reference is no longer the one returned.
        Assert.Equal(ids, manager.InstantiateGenerators().Select(generator => generator.Id));
        Assert.NotSame(first, manager.GetGenerator("ReportGenerator"));
    }

    [Fact]
    public void GenerateCodeWritesEveryFileWithTheFrameIdsAndFillBits()
    {
        // True shows up as "FillBit: True" in the header. The file gives EngineStatus the id 17.
        CreateManager().GenerateCode(true, FrameIdFile("EngineStatus", 17));

        AssertMessages(I_FRAMEIDFILEPATH, I_FINISHED_IMPORT_FRAME_ID_FILE);
        Assert.Equal("HIL_Node", m_ConfigManager.PreparedNodeId);
        Assert.Contains("#define EngineStatus_ID 17u /* FillBit: True */", Output("CHICodeGenerator.h"));
        Assert.Contains("UInt32 EngineSpeed;", Output("FTComCodeGenerator.c"));
        Assert.Contains("EngineSpeed = Simulink.AliasType('uint32');", Output("SLDataGenerator.m"));
        Assert.Contains("BrakePressure { type: uint(32) }", Output("TRCFileGenerator.trc"));
        Assert.Contains("<variable name=\"BrakePressure\" />", Output("ExpSwCfgFileGenerator.xml"));
        Assert.Contains("Frame EngineStatus: id 17", Output("ReportGenerator.txt"));
    }

    /// <summary>
    /// With false and no file, the user-defined id 7 is not used and the header shows 0u.
    /// </summary>
    [Fact]
    public void WithoutFrameIdFileIdsAreResetAndSettingsChooseDataTypesAndPorts()
    {
        Manager manager = CreateManager();
        Parameter(HILFRAME, "EngineStatus", "UserDefinedId").Value = 7u;
        Setting(manager, "TRCFileGenerator", "UsePhysicalDataType").Value = true;
        // Excluding receiving data and turning off EngineTemperature's signal value variables
        // leaves EngineSpeed as the only TRC line.
        Setting(manager, "TRCFileGenerator", "IncludeReceivingData").Value = false;
        Setting(manager, "FTComCodeGenerator", "TRCUsesPhysicalDataType").Value = true;
        // Only EngineSpeed's per-signal type is physical, so its Simulink type becomes double
        // while SLDataGenerator's own setting is still false.
        Parameter(HILSIGNAL, "EngineSpeed", "DefaultSLDataType").Value = PhysicalDataType;
        Parameter(HILOUTPORT, "EngineTemperature", "GenerateTRCSignalValueVariables").Value = false;

        manager.GenerateCode(false, "");

        AssertMessages();
        Assert.Contains("#define EngineStatus_ID 0u /* FillBit: False */", Output("CHICodeGenerator.h"));
        Assert.Equal("EngineSpeed { type: flt(64,IEEE) }", Output("TRCFileGenerator.trc").Trim());
        Assert.Contains("double EngineSpeed;", Output("FTComCodeGenerator.c"));
        Assert.Contains("EngineSpeed = Simulink.AliasType('double');", Output("SLDataGenerator.m"));

        // With the generator-wide switch on, BrakePressure also turns double. DiagnosisCode stays
        // uint32, matching its non-configurable default in the UpdateDefaultSLDataTypeParameters
        // test.
        Setting(manager, "SLDataGenerator", "UsePhysicalDataType").Value = true;
        manager.GenerateCode(false, "");
        Assert.Contains("BrakePressure = Simulink.AliasType('double');", Output("SLDataGenerator.m"));
        Assert.Contains("DiagnosisCode = Simulink.AliasType('uint32');", Output("SLDataGenerator.m"));
    }

    /// <summary>
    /// Null content means no file is written. For "missing/ids.xml" the subdirectory doesn't exist
    /// either, and that is reported as a path format error with empty data.
    /// </summary>
    [Theory]
    [InlineData("missing.xml", null, E_FILE_NOT_FOUND, "missing.xml")]
    [InlineData("missing/ids.xml", null, E_INVALID_PATH_FORMAT, "")]
    [InlineData("ids.xml", "<frame-config><frames><frame><name>F</name><id>abc</id></frame></frames></frame-config>",
        E_XML_NOT_MATCHING_XSD, "abc")]
    [InlineData("ids.xml", "<frame-config><frames>", E_OPENING_FILE_UNSUCCESSFULLY, "frames")]
    public void FrameIdFileErrorsStopTheGeneration(string fileName, string content, MessageIDList error, string data)
    {
        // A sibling of the output directory keeps the frame id file out of the file count on the
        // last line.
        string path = Path.Combine(Directory.CreateDirectory(m_OutputPath + "-ids").FullName, fileName);
        if (content != null)
        {
            File.WriteAllText(path, content);
        }

        CreateManager().GenerateCode(true, path);

        AssertMessages(I_FRAMEIDFILEPATH, error, I_FINISHED_IMPORT_FRAME_ID_FILE, E_CODEGENERATION_UNCOMPLETED);
        // Index 0 is the start message and 1 the path message, so index 2 holds the error's data.
        // Non-string data becomes "", which passes only the empty expectation.
        Assert.Contains(data, m_Data[2] as string ?? "");
        Assert.Empty(Directory.GetFiles(m_OutputPath));
    }

    [Fact]
    public void UnknownFrameNameIsWarnedAndTheGenerationGoesOn()
    {
        // An unknown name only warns. Diagnosis still receives its id 5 from the file.
        CreateManager().GenerateCode(true, FrameIdFile("Unknown", 3));

        AssertMessages(I_FRAMEIDFILEPATH, W_FRAME_NOT_FOUND, I_FINISHED_IMPORT_FRAME_ID_FILE);
        Assert.Equal("Unknown", m_Data[2]);
        Assert.Contains("#define Diagnosis_ID 5u", Output("CHICodeGenerator.h"));
    }

    [Fact]
    public void NodeWithoutEcuConnectionOrRefusedByTheWizardIsNotGenerated()
    {
        // An empty ConfigurationManager yields only the start and finish messages.
        CreateManager(new ConfigurationManager()).GenerateCode(true, null);
        AssertMessages();

        // Cleared so the second AssertMessages sees only the second run. m_Data is not cleared and
        // not read afterwards.
        m_Ids.Clear();
        // Here EngineStatus gets 5, the same id as Diagnosis in the file. The import completes,
        // yet no node is prepared and nothing is written.
        CreateManager().GenerateCode(true, FrameIdFile("EngineStatus", 5));
        AssertMessages(I_FRAMEIDFILEPATH, I_FINISHED_IMPORT_FRAME_ID_FILE);
        Assert.Null(m_ConfigManager.PreparedNodeId);
        Assert.Empty(Directory.GetFiles(m_OutputPath));
    }

    [Fact]
    public void GeneratorThatCannotWriteLeavesTheGenerationUncompleted()
    {
        // A directory with the header's name blocks writing that file. Directory.GetFiles doesn't
        // count it, so the other five outputs give the count 5.
        Directory.CreateDirectory(Path.Combine(m_OutputPath, "CHICodeGenerator.h"));

        // A null frame id path produces no import messages, only the write error and the
        // uncompleted notice.
        CreateManager().GenerateCode(true, null);

        AssertMessages(E_OPENING_FILE_UNSUCCESSFULLY, E_CODEGENERATION_UNCOMPLETED);
        Assert.Equal(5, Directory.GetFiles(m_OutputPath).Length);
    }

    [Fact]
    public void AbsoluteGenerationPathReachesEveryGenerator()
    {
        Manager manager = CreateManager();
        // Setting the path after construction still reaches each generator's AbsolutePath setting,
        // and a relative value is kept unchanged.
        manager.AbsoluteGenerationPath = "generated";
        Assert.Equal("generated", manager.AbsoluteGenerationPath);
        Assert.All(manager.GetGenerators(), generator => Assert.Equal("generated", Setting(manager, generator.Id, "AbsolutePath").Value));
    }

    [Fact]
    public void ClearDataStructureEmptiesTheTrcVariables()
    {
        Manager manager = CreateManager();
        manager.GenerateCode(true, null);
        // The reference is taken before clearing. ClearDataStructure must empty this same list in
        // place, not swap it for a new one.
        IList<string> trcVariables = ((ITrcFileGenerator)manager.GetGenerator("TRCFileGenerator")).GetDataStructures();
        Assert.Equal(4, trcVariables.Count);

        manager.ClearDataStructure();

        Assert.Empty(trcVariables);
    }

    /// <summary>
    /// Asks the manager first and falls back to Type.GetType with an assembly-qualified name.
    /// Manager must be set before deserializing.
    /// </summary>
    private class DeserializationBinder : SerializationBinder
    {
        public Manager Manager;

        public override Type BindToType(string assemblyName, string typeName)
        {
            return Manager.GetDeserializationType(new AssemblyName(assemblyName), typeName) ?? Type.GetType(typeName + ", " + assemblyName);
        }
    }

    [Fact]
    public void DataObjectIsSavedAndLoadedThroughSerialization()
    {
        Manager saved = CreateManager();
        Setting(saved, "TRCFileGenerator", "UsePhysicalDataType").Value = true;
        Setting(saved, "FTComCodeGenerator", "TRCUsesPhysicalDataType").Value = true;
        // 3 is the version written by the current code; older values trigger migrations in the
        // next theory.
        Assert.Equal(3, ((Dictionary<string, object>)saved.DataObject)["Version"]);
        MemoryStream stream = new MemoryStream();
        new BinaryFormatter().Serialize(stream, saved.DataObject);
        // Rewound so deserialization reads from the start of what was just written.
        stream.Position = 0;

        // A separate node ensures the checked values come from the stream and not from shared
        // state.
        Manager loaded = CreateManager(Program.CreateNode());
        loaded.DataObject = new BinaryFormatter { Binder = new DeserializationBinder { Manager = loaded } }.Deserialize(stream);

        Assert.Equal(true, Setting(loaded, "TRCFileGenerator", "UsePhysicalDataType").Value);
        Assert.Equal(true, Setting(loaded, "FTComCodeGenerator", "TRCUsesPhysicalDataType").Value);
        // Current-version data needs no post-load update, so no callback is offered.
        Assert.Null(loaded.UpdateGeneratorsAfterGUILoad);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void LoadingOlderDataRunsItsMigrations(int version)
    {
        // The saved manager uses its own node, so the parameter edits below touch only
        // m_ConfigManager, which the loading manager reads.
        Manager saved = CreateManager(Program.CreateNode());
        Setting(saved, "TRCFileGenerator", "UsePhysicalDataType").Value = true;
        Setting(saved, "TRCFileGenerator", "IncludeSendingData").Value = false;
        Setting(saved, "TRCFileGenerator", "IncludeReceivingData").Value = false;
        Setting(saved, "SLDataGenerator", "UsePhysicalDataType").Value = true;
        // Captured before the edits below; this object is what each version's data wraps.
        object settings = ((Dictionary<string, object>)saved.DataObject)["GeneratorsManager"];
        Parameter(HILOUTPORT, "EngineSpeed", "GenerateTRCSignalValueVariables").Configurable = false;
        Parameter(HILINPORT, "DiagnosisCode", "IsSimulated").Value = false;
        Parameter(HILOUTPORT, "EngineTemperature", "IsSimulated").Value = false;
        IParameter slDataType = Parameter(HILSIGNAL, "EngineSpeed", "DefaultSLDataType");

        Manager manager = CreateManager();
        // Version 0 data is the bare settings object, while versions 1 and 2 wrap it in a
        // dictionary with its version number.
        manager.DataObject = version == 0 ? settings : new Dictionary<string, object> { { "GeneratorsManager", settings }, { "Version", version } };

        Func<EElementType, string, string, object> generateTrc = (type, port, name) => Parameter(type, port, "GenerateTRC" + name + "Variables").Value;
        Assert.Equal(version > 0, generateTrc(HILOUTPORT, "EngineTemperature", "PDUTXControl"));
        // Expected true although Configurable was set to false on the source node.
        Assert.Equal(true, generateTrc(HILOUTPORT, "EngineSpeed", "SignalValue"));
        Assert.Equal(version > 0, generateTrc(HILINPORT, "BrakePressure", "PDUReceiveStatus"));
        Assert.Equal(true, generateTrc(HILINPORT, "DiagnosisCode", "SignalStatus"));
        Assert.Equal(version < 2 ? PhysicalDataType : DefaultDataType, slDataType.Value);
        // True in every case, although the saved manager set only the TRC generator's physical
        // type setting.
        Assert.Equal(true, Setting(manager, "FTComCodeGenerator", "TRCUsesPhysicalDataType").Value);
        Assert.Equal(version < 2, manager.UpdateGeneratorsAfterGUILoad != null);
        if (version < 2)
        {
            // Resetting and then calling the update shows the callback re-applies the physical
            // Simulink type. Example: version 1 gives DefaultDataType, then PhysicalDataType
            // again.
            slDataType.Value = DefaultDataType;
            manager.UpdateGeneratorsAfterGUILoad();
            Assert.Equal(PhysicalDataType, slDataType.Value);
        }
    }

    [Fact]
    public void DataObjectRefusesIncompleteDictionaries()
    {
        Manager manager = CreateManager();
        // Returns the exception message so each missing or mistyped key can be matched exactly.
        Func<object, string> load = value => Assert.Throws<ArgumentException>(() => manager.DataObject = value).Message;
        Assert.Equal("GeneratorsManager doesn't exist in dictionary.", load(new Dictionary<string, object> { { "Version", 3 } }));
        Assert.Equal("Version doesn't exist in dictionary.", load(new Dictionary<string, object> { { "GeneratorsManager", null } }));
        // The string "3" is rejected; Version must be stored as an integer.
        Assert.Equal("Version is not an integer.", load(new Dictionary<string, object> { { "GeneratorsManager", null }, { "Version", "3" } }));
    }

    [Fact]
    public void GetDeserializationTypeResolvesStoredTypeNames()
    {
        Func<string, string, Type> resolve = (assembly, type) => CreateManager().GetDeserializationType(new AssemblyName(assembly), type);
        Assert.Equal(typeof(IGeneratorSettings), resolve("torneTec.FlexRayMM.GeneratorsManager.Interfaces",
            "torneTec.FlexRayMM.GeneratorsManager.Interfaces.IGeneratorSettings"));
        // Stored names from older layouts map to current types, such as the TRC settings type
        // resolving to GeneratorSettings.
        Assert.Equal(typeof(GeneratorSettings), resolve("torneTec.FlexRayMM.MessageManager", "torneTec.FlexRayMM.TrcFileGenerator.TrcGeneratorSettings"));
        Assert.Equal(typeof(Parameter), resolve("torneTec.FlexRayMM.AbstractGenerator", "torneTec.FlexRayMM.FlexRayDataModel.Parameter"));
        Assert.Equal(typeof(IGenerator), resolve("torneTec.FlexRayMM.AbstractGenerator.Interfaces", "torneTec.FlexRayMM.AbstractGenerator.Interfaces.IGenerator"));
        // Unknown names and non-FlexRayMM types return null, so the binder falls back to
        // Type.GetType.
        Assert.Null(resolve("torneTec.FlexRayMM.AbstractGenerator", "Unknown"));
        Assert.Null(resolve("System", "System.Uri"));
    }

    [Fact]
    public void UpdateDefaultSLDataTypeParametersUsesPhysicalTypesOnlyWhereTheCodingAllows()
    {
        // True asks for physical types. Only signals whose coding allows one get it; the others
        // keep the default and become non-configurable.
        CreateManager().UpdateDefaultSLDataTypeParameters(m_ConfigManager.NodeData, true);

        Assert.Equal(PhysicalDataType, Parameter(HILSIGNAL, "EngineSpeed", "DefaultSLDataType").Value);
        IParameter diagnosis = Parameter(HILSIGNAL, "DiagnosisCode", "DefaultSLDataType");
        Assert.Equal(DefaultDataType, diagnosis.Value);
        Assert.False(diagnosis.Configurable);
    }

    [Fact]
    public void IsChangedRaisesItsEventOncePerChange()
    {
        Manager manager = CreateManager();
        List<bool> states = new List<bool>();
        manager.IsChangedPropertyChangedEvent += states.Add;
        // The event fires only when the value actually changes: true, true, false gives two
        // events.
        manager.IsChanged = true;
        manager.IsChanged = true;
        manager.IsChanged = false;
        Assert.Equal(new[] { true, false }, states);
    }
}
