// Stand-in for the FlexRay configuration manager of the full application, which imports
// the network description and configures the hardware node. It is not rebuilt here: this
// plain stand-in holds the node and network data in memory, its wizard only refuses HIL
// frames of the node that share a user defined id, and its supporter records the node it prepared.
using System;
using System.Collections.Generic;
using System.Linq;

using torneTec.FlexRayMM.FlexRayConfigurationManager.Interfaces;
using torneTec.FlexRayMM.FlexRayDataModel;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;

namespace torneTec.FlexRayMM.FlexRayConfigurationManager
{
    /// <summary>
    /// An in-memory element with its type, parameters and children.
    /// </summary>
    public class Element : IElementSuperUser
    {
        private readonly Dictionary<string, IParameter> m_Parameters = new Dictionary<string, IParameter>();

        private readonly List<Element> m_Children = new List<Element>();

        /// <summary>
        /// Instantiates the <see cref="Element"/> class.
        /// </summary>
        /// <param name="type">The type, <c>null</c> for an ECU signal.</param>
        public Element(EElementType? type, string id, string shortName)
        {
            Type = type;
            Id = id;
            ShortName = shortName;
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        public EElementType? Type { get; private set; }

        /// <summary>
        /// Gets the id.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Gets the short name.
        /// </summary>
        public string ShortName { get; private set; }

        /// <summary>
        /// Sets a parameter and returns this element.
        /// </summary>
        public Element Set(string name, object value)
        {
            m_Parameters[name] = new Parameter(value, true);
            return this;
        }

        /// <summary>
        /// Adds a child and returns this element.
        /// </summary>
        public Element Add(Element child)
        {
            m_Children.Add(child);
            return this;
        }

        /// <summary>
        /// Gets a parameter by its name.
        /// </summary>
        public IParameter GetParameter(string name)
        {
            return m_Parameters[name];
        }

        /// <summary>
        /// Gets the children of the given type.
        /// </summary>
        public IList<IElement> GetChildren(EElementType type)
        {
            return m_Children.Where(child => child.Type == type).ToList<IElement>();
        }
    }

    /// <summary>
    /// An in-memory data structure of elements.
    /// </summary>
    public class DataStructure : IDataStructureSuperUser
    {
        private readonly List<Element> m_Elements = new List<Element>();

        /// <summary>
        /// Adds an element and returns it.
        /// </summary>
        public Element Add(Element element)
        {
            m_Elements.Add(element);
            return element;
        }

        /// <summary>
        /// Gets all elements of the given type.
        /// </summary>
        public IList<IElement> GetElements(EElementType type)
        {
            return m_Elements.Where(element => element.Type == type).ToList<IElement>();
        }
    }

    /// <summary>
    /// The stand-in configuration manager with its wizard and supporter.
    /// </summary>
    public class ConfigurationManager : IFlexRayConfigurationManager,
        IdSPACENodeConfigurationWizard, IdSPACENodeConfigurationSupporter
    {
        /// <summary>
        /// Gets the data of the hardware node.
        /// </summary>
        public DataStructure NodeData { get; } = new DataStructure();

        /// <summary>
        /// Gets the data of the ECU network.
        /// </summary>
        public DataStructure NetworkData { get; } = new DataStructure();

        /// <summary>
        /// Gets the id of the node last prepared for the code generation.
        /// </summary>
        public string PreparedNodeId { get; private set; }

        /// <summary>
        /// Gets the data structure of the hardware node.
        /// </summary>
        public IDataStructure GetdSPACENodeData()
        {
            return NodeData;
        }

        /// <summary>
        /// Gets the data structure of the ECU network.
        /// </summary>
        public IDataStructure GetECUNetworkData()
        {
            return NetworkData;
        }

        /// <summary>
        /// Gets the wizard, this object.
        /// </summary>
        public IdSPACENodeConfigurationWizard GetdSPACENodeConfigurationWizard()
        {
            return this;
        }

        /// <summary>
        /// Gets the supporter, this object.
        /// </summary>
        public IdSPACENodeConfigurationSupporter GetdSPACENodeConfigurationSupporter()
        {
            return this;
        }

        /// <summary>
        /// Refuses when two HIL frames of the node share a user defined id other than 0.
        /// </summary>
        public void AutomaticallyAssignFramesToCCsAndBuffers(string nodeId)
        {
            foreach (var sameId in NodeData.GetElements(EElementType.HILFRAME)
                .GroupBy(hilFrame => (uint)hilFrame.GetParameter("UserDefinedId").Value))
            {
                if (sameId.Key != 0 && sameId.Count() > 1)
                {
                    throw new ApplicationException(string.Format(
                        "The frames of node {0} share the id {1}.", nodeId, sameId.Key));
                }
            }
        }

        /// <summary>
        /// Records the node as prepared.
        /// </summary>
        public void PrepareForCodeGeneration(string nodeId)
        {
            PreparedNodeId = nodeId;
        }
    }
}
