using System;
using System.Collections.Generic;
using System.IO;

using torneTec.FlexRayMM.AbstractGenerator.Interfaces;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.ProjectManager.Interfaces;

namespace torneTec.FlexRayMM.AbstractGenerator
{
    /// <summary>
    /// The base of all code generators: holds their settings
    /// and writes the lines they collect into their file.
    /// </summary>
    public abstract class CodeGenerator : IGenerator, IProjectComponent
    {
        /// <summary>
        /// Provides the delegate for signaling the host.
        /// </summary>
        protected SendMessage m_SendMessage;

        /// <summary>
        /// The settings: Id, AbsolutePath and the generator's own.
        /// </summary>
        protected readonly GeneratorSettings m_Settings = new GeneratorSettings();

        /// <summary>
        /// The lines collected for the file.
        /// </summary>
        protected readonly List<string> m_Lines = new List<string>();

        /// <summary>
        /// The extension of the generated file.
        /// </summary>
        private readonly string m_FileExtension;

        /// <summary>
        /// Shows if this generator has pending modifications.
        /// </summary>
        private bool m_IsChanged;

        /// <summary>
        /// Instantiates the <see cref="CodeGenerator"/> class.
        /// </summary>
        protected CodeGenerator(SendMessage sendMessage, string id, string fileExtension)
        {
            m_SendMessage = sendMessage;
            m_FileExtension = fileExtension;
            m_Settings.Add("Id", id);
            m_Settings.Add("AbsolutePath", "");
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        public string Id
        {
            get { return m_Settings.GetParameter("Id").Value.ToString(); }
        }

        /// <summary>
        /// Gets the settings.
        /// </summary>
        public IGeneratorSettings GetGeneratorSettings()
        {
            return m_Settings;
        }

        /// <summary>
        /// Clears out the collected data.
        /// </summary>
        public virtual void ClearDataStructure()
        {
            m_Lines.Clear();
        }

        /// <summary>
        /// Collects the lines from the node data and writes them into the file
        /// named after the id in the absolute path.
        /// </summary>
        public void GenerateCode(IDataStructure ecuNetworkData, IDataStructure nodeData)
        {
            ClearDataStructure();
            CollectLines(nodeData);
            string filePath = Path.Combine(m_Settings.GetParameter("AbsolutePath").Value.ToString(), Id + m_FileExtension);
            try
            {
                File.WriteAllLines(filePath, m_Lines);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                m_SendMessage(MessageIDList.E_OPENING_FILE_UNSUCCESSFULLY, MessagePriority.D_ERROR, this, ex.Message);
                throw new IncompletedCodeGenerationException();
            }
        }

        /// <summary>
        /// Collects the lines of the file from the node data.
        /// </summary>
        protected abstract void CollectLines(IDataStructure nodeData);

        /// <summary>
        /// Gets the value of a bool parameter of the settings.
        /// </summary>
        protected bool GetSetting(string name)
        {
            return (bool)m_Settings.GetParameter(name).Value;
        }

        /// <summary>
        /// Gets the settings, or takes over the value of each stored parameter the settings know.
        /// </summary>
        public object DataObject
        {
            get
            {
                return m_Settings;
            }
            set
            {
                IParameter parameter;
                foreach (KeyValuePair<string, IParameter> stored in ((IGeneratorSettings)value).GetParameters())
                {
                    if (m_Settings.GetParameters().TryGetValue(stored.Key, out parameter))
                    {
                        parameter.Value = stored.Value.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the generator has pending modifications.
        /// </summary>
        public bool IsChanged
        {
            get
            {
                return m_IsChanged;
            }
            set
            {
                if (m_IsChanged != value)
                {
                    m_IsChanged = value;
                    if (IsChangedPropertyChangedEvent != null)
                    {
                        IsChangedPropertyChangedEvent(m_IsChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Is raised, if the 'IsChanged' property values has changed.
        /// </summary>
        public event IsChangedPropertyChanged IsChangedPropertyChangedEvent;
    }
}
