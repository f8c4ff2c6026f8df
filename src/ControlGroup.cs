using System.Collections.Generic;
using System.Xml.Serialization;

namespace Obtanix.Sat
{
    /// <summary>
    /// Root of an SA file: the AEFs it was built for and the sealed application. Read back, it
    /// is the control group of the next build.
    /// </summary>
    [XmlRoot("sa")]
    public class ControlGroup
    {
        [XmlElement("aef")]
        public List<Aef> AefList { get; set; }

        [XmlElement("iv")]
        public byte[] IV { get; set; }

        /// <summary>
        /// The session key sealed for each AEF, in the order of AefList.
        /// </summary>
        [XmlElement("key")]
        public List<byte[]> Keys { get; set; }

        [XmlElement("data")]
        public byte[] Data { get; set; }
    }
}
