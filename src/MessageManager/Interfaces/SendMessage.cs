namespace torneTec.FlexRayMM.MessageManager.Interfaces
{
    /// <summary>
    /// Signals a message to the host.
    /// </summary>
    /// <param name="id">Id of the message.</param>
    /// <param name="priority">Priority of the message.</param>
    /// <param name="sender">The object that sends the message.</param>
    /// <param name="data">Data of the message or <c>null</c>.</param>
    public delegate void SendMessage(MessageIDList id, MessagePriority priority, object sender, object data);

    /// <summary>
    /// The ids of the messages sent to the host.
    /// </summary>
    public enum MessageIDList
    {
        M_STARTED_GENERATEFILE,
        M_FINISHED_GENERATEFILE,
        E_CODEGENERATION_UNCOMPLETED,
        I_FRAMEIDFILEPATH,
        I_FINISHED_IMPORT_FRAME_ID_FILE,
        E_INVALID_PATH_FORMAT,
        E_INSUFFICIENT_PERMISSIONS,
        E_PATH_TOO_LONG,
        E_FILE_NOT_FOUND,
        E_OPENING_FILE_UNSUCCESSFULLY,
        E_XML_NOT_MATCHING_XSD,
        W_FRAME_NOT_FOUND
    }

    /// <summary>
    /// The priorities of the messages sent to the host.
    /// </summary>
    public enum MessagePriority
    {
        B_DEFAULT,
        D_ERROR,
        F_WARNING
    }
}
