using System;
using System.Runtime.Serialization;

namespace ControlDesk.BusNavigatorInterfacesCD
{
    /// <summary>
    /// Exception thrown when the *_cfg.xml file could not be found to enhance the layout.
    /// </summary>
    [Serializable()]
    public class SDFExceptionCANCFGNotFound : SDFException
    {
        /// <summary>
        /// Standard constructor from super class.
        /// </summary>
        /// <param name="message">Message that describes error</param>
        public SDFExceptionCANCFGNotFound(string message)
            : base(message)
        {

        }

        /// <summary>
        /// Deserialization constructor that must be provided when defining a serializable
        /// exception class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public SDFExceptionCANCFGNotFound(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
