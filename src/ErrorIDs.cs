namespace ControlDesk.BusNavigatorInterfacesCD
{
  /// <summary>
  /// Specifies the handlers for supported bus configuration errors and their suggested resolving proposals. <br></br>
  /// </summary>
  /// <para>Each enumeration value represents a system error that may occur in the BNConfigurationCD adapter implementation.</para>     
  public enum ErrorIDs
  {
    /// <summary>
    /// Defines the error when a SDF file does not exist at a location.
    /// </summary>        
    SDFFileNotFound = 0,

    /// <summary>
    /// Defines the error when a SDF file does not contain system tag.
    /// </summary>        
    SDFSystemTagNotFound = 1,

    /// <summary>
    /// Defines the error when a SDF file does not contain board name tag.
    /// </summary>        
    SDFBoardNameTagNotFound = 2,

    /// <summary>
    /// Defines the error when a SDF file does not contain RTP tag.
    /// </summary>        
    SDFRTPTagNotFound = 3,

    /// <summary>
    /// Defines the error when Configuration xml file location does not exist.
    /// </summary>        
    ConfigXMLPathNotFound = 4,

    /// <summary>
    /// Defines the error when a processor does not exist in a file.
    /// </summary>       
    SDFProcessorNotExist = 5,

    /// <summary>
    /// Defines the error when a layout contains only 1 character.
    /// </summary>
    LayoutContainSingleCharacter = 6,

    /// <summary>
    /// Defines the error when a layout does not contain mandatory macro.
    /// </summary>
    LayoutDoesNotContainMandatoryMacros = 7,

    /// <summary>
    /// Defines the error when a layout name contains invalid character. 
    /// </summary>
    LayoutNameContainsInvalidCharacters = 8,

    /// <summary>
    /// Defines the error when a layout name fails the validation of the layout name dialog.
    /// </summary>
    LayoutNameInvalidMacroError = 9,
  }
}
