using System.Collections.Generic;

namespace torneTec.FlexRayMM.FlexRayDataModel.Interfaces
{
    /// <summary>
    /// The types of the elements of a data structure.
    /// </summary>
    public enum EElementType
    {
        ECUCONNECTION,
        HILFRAME,
        HILSIGNAL,
        HILINPORT,
        HILOUTPORT,
        CO_ECUCODING
    }

    /// <summary>
    /// The data types a signal can be generated with.
    /// </summary>
    public enum EDataTypeTypes
    {
        DefaultDataType,
        PhysicalDataType
    }

    /// <summary>
    /// A named value of an element or of generator settings.
    /// </summary>
    public interface IParameter
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// Gets or sets whether the user may change the value.
        /// </summary>
        bool Configurable { get; set; }
    }

    /// <summary>
    /// An element of a data structure.
    /// </summary>
    public interface IElement
    {
        /// <summary>
        /// Gets the id.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets the short name.
        /// </summary>
        string ShortName { get; }

        /// <summary>
        /// Gets a parameter by its name.
        /// </summary>
        IParameter GetParameter(string name);

        /// <summary>
        /// Gets the children of the given type.
        /// </summary>
        IList<IElement> GetChildren(EElementType type);
    }

    /// <summary>
    /// An element whose parameters may be changed beyond their configurability.
    /// </summary>
    public interface IElementSuperUser : IElement
    {
    }

    /// <summary>
    /// A data structure of elements.
    /// </summary>
    public interface IDataStructure
    {
        /// <summary>
        /// Gets all elements of the given type.
        /// </summary>
        IList<IElement> GetElements(EElementType type);
    }

    /// <summary>
    /// A data structure whose elements are <see cref="IElementSuperUser"/>s.
    /// </summary>
    public interface IDataStructureSuperUser : IDataStructure
    {
    }
}
