using System;
using System.Runtime.Serialization;


namespace ControlDesk.BusNavigatorInterfacesCD
{
    /// <summary>
    /// Base class for all exceptions thrown by the SDF adapter.
    /// </summary>
    [Serializable()]
    public class SDFException : System.ApplicationException
    {
        /// <summary>
        /// Standard constructor from super class.
        /// </summary>
        /// <param name="message">Message that describes error</param>
        public SDFException(string message) : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor that must be provided when defining a serializable
        /// exception class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public SDFException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

    }
}
