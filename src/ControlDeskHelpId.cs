namespace ControlDesk.BusNavigatorInterfacesCD
{
    /// <summary>
    /// Help topics the adapter opens; ErrorMapper translates them into the host's help IDs.
    /// </summary>
    public enum ControlDeskHelpId
    {
        /// <summary>
        /// Help of the SDF file selection dialog in Create mode.
        /// </summary>
        CreateSDFFileSelDialog = 1,

        /// <summary>
        /// Help of the SDF file selection dialog in Open mode.
        /// </summary>
        OpenSDFFileSelDialog = 2,
    }
}
