using System;
using System.Runtime.Serialization;

namespace ControlDesk.BusNavigatorInterfacesCD
{
    /// <summary>
    /// Exception that will be thrown if SDF file is not found or invalid.
    /// </summary>
    // This is because 
    // 1. The SDF doesn't exist at all or corresponding .src file is missing.
    // 2. The *_cfg.xml file is missing for the selected layout.
    // 3. The *_cfg.xml file does not have a config name that corresponds to 
    // that of the available processor.
    [Serializable()]
    public class SDFExceptionSDFNotFound : SDFException
    {
        /// <summary>
        /// Standard constructor from super class.
        /// </summary>
        /// <param name="message">Message that describes error</param>
        public SDFExceptionSDFNotFound(string message)
            : base(message)
        {

        }

        /// <summary>
        /// Deserialization constructor that must be provided when defining a serializable
        /// exception class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public SDFExceptionSDFNotFound(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
