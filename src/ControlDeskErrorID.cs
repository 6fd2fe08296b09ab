namespace ControlDesk.BusNavigatorInterfacesCD
{
    /// <summary>
    /// Message IDs the adapter reports to the host error module through BusNavigatorErrorHandlerCD.
    /// </summary>
    public enum ControlDeskErrorID
    {
        /// <summary>
        /// The configuration of the SDF {0} was closed.
        /// </summary>
        CLOSE_CONFIGURATION = 20101,

        /// <summary>
        /// No file was given.
        /// </summary>
        EmptyPath = 20102,

        /// <summary>
        /// The board name of a processor could not be read from the SDF.
        /// </summary>
        ERR_BoardDetectionFailed = 20103,

        /// <summary>
        /// The SDF does not name the processor of a single-processor system.
        /// </summary>
        ERR_ConfigurationFileFormatError = 20104,

        /// <summary>
        /// The SDF does not state its system type.
        /// </summary>
        ERR_NavigatorInConfigMode = 20105,

        /// <summary>
        /// The adapter received the host application.
        /// </summary>
        INITIALIZED = 20106,

        /// <summary>
        /// Replay devices are being initialised.
        /// </summary>
        INITIALIZING_REPLAY_DEVICES = 20107,

        /// <summary>
        /// The file {0} is not of type {1}.
        /// </summary>
        InvalidFileExtension = 20108,

        /// <summary>
        /// The configuration file {0} was loaded.
        /// </summary>
        LOAD_CONFIGURATION = 20109,

        /// <summary>
        /// The configuration {0} could not be loaded.
        /// </summary>
        LOAD_CONFIGURATION_NOT = 20110,

        /// <summary>
        /// A configuration cannot be loaded in animation mode.
        /// </summary>
        LOAD_CONFIGURATION_REPLAY_MODE = 20111,

        /// <summary>
        /// The application cannot be loaded in animation mode.
        /// </summary>
        LOAD_MODEL_REPLAY = 20112,

        /// <summary>
        /// The application {0} was loaded.
        /// </summary>
        MODEL_LOADED = 20113,

        /// <summary>
        /// No replay is activated.
        /// </summary>
        NO_ACTIVATED_REPLAY = 20114,

        /// <summary>
        /// No replay is running.
        /// </summary>
        NO_RUNNING_REPLAY = 20115,

        /// <summary>
        /// The SDF {0} names no CAN or LIN configuration file.
        /// </summary>
        NoConfigurationFileFound = 20116,

        /// <summary>
        /// The file {0} does not exist.
        /// </summary>
        NoSDFFile = 20117,

        /// <summary>
        /// The sampling rate {0} is invalid; 0.001 is used.
        /// </summary>
        SAMPLERATE_ERROR = 20118,

        /// <summary>
        /// The configuration was modified. Save it?
        /// </summary>
        SAVE_CONFIGURATION = 20119,

        /// <summary>
        /// The configuration of the SDF {0} could not be saved.
        /// </summary>
        SAVE_CONFIGURATION_ERROR = 20120,

        /// <summary>
        /// The SDF is replaced. Save the modified configuration first?
        /// </summary>
        SAVE_CONFIGURATION_ERRORSDF = 20121,

        /// <summary>
        /// The schema file ValidateFileContents.xsd was not found.
        /// </summary>
        SCHEMA_FILE_NOT_FOUND = 20122,

        /// <summary>
        /// The SDF {0} is missing.
        /// </summary>
        SDF_MISSING_ERROR = 20123,

        /// <summary>
        /// The SDF {0} names no CAN or LIN configuration file.
        /// </summary>
        SDF_NORTXXXFILE_FOUND = 20124,

        /// <summary>
        /// The SDF {0} was not found.
        /// </summary>
        SDFNotFound = 20125,

        /// <summary>
        /// {0} monitoring is synchronised with the global time.
        /// </summary>
        SYNCGTIME_ON = 20126,
    }
}
