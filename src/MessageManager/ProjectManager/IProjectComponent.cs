namespace torneTec.FlexRayMM.ProjectManager.Interfaces
{
    /// <summary>
    /// Is raised when the 'IsChanged' property of a project component changes.
    /// </summary>
    /// <param name="newState">The new value of 'IsChanged'.</param>
    public delegate void IsChangedPropertyChanged(bool newState);

    /// <summary>
    /// A component whose data is saved and loaded with the project.
    /// </summary>
    public interface IProjectComponent
    {
        /// <summary>
        /// Gets or sets the data saved with the project.
        /// </summary>
        object DataObject { get; set; }

        /// <summary>
        /// Gets or sets whether the component has pending modifications.
        /// </summary>
        bool IsChanged { get; set; }

        /// <summary>
        /// Is raised, if the 'IsChanged' property values has changed.
        /// </summary>
        event IsChangedPropertyChanged IsChangedPropertyChangedEvent;
    }
}
