namespace ControlDesk.BusNavigatorInterfacesCD
{
  /// <summary>
  /// defines various kind of file supported 
  /// </summary>
  public enum FileType
  {
    /// <summary>
    /// defines xml type of file
    /// </summary>
    XML = 0,
    /// <summary>
    /// defines sdf file
    /// </summary>
    SDF = 1
  };

  /// <summary>
  /// defines the action being performed on the control
  /// </summary>
  public enum Action
  {
    /// <summary>
    /// defines that control is being newly created
    /// </summary>
    Create = 0,

    /// <summary>
    /// defines that control is being opened
    /// </summary>
    Open = 1,
  };

  /// <summary>
  /// specify various possibilities when user chose to save.
  ///<list type="bullets">
  ///<listheader>
  ///<description>defines how user can save the control</description>
  ///</listheader>
  ///<item>
  ///<description><b>Save:</b>when the control first time is being saved</description>
  ///</item>
  ///<item>
  ///<description><b>Save As:</b>when the opened project made to saved to a new location</description>
  ///</item>
  ///</list>
  /// </summary>
  public enum SaveType
  {
    /// <summary>
    /// defines Save type of operation
    /// </summary>
    Save = 0,
    /// <summary>
    /// defines Save As type of operation
    /// </summary>
    SaveAs = 1,
  };

  /// <summary>
  /// Selected system type
  /// </summary>
  public enum SystemType
  {
    /// <summary>
    /// Defines single processor system type
    /// </summary>
    SingleProcessorSystem,
    /// <summary>
    /// Defines multi processor system type
    /// </summary>
    MultiProcessorSystem,
  };
}
