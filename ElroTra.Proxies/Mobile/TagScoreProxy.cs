/*
 * Data contract for a tag with an occurrence count and a score; with either constructor,
 * Occurances and Score start at 0.
 */
using System.Runtime.Serialization;

namespace ElroTra.Proxies.Mobile
{
    [DataContract]
    public class TagScoreProxy
    {
        public TagScoreProxy() { }

        public TagScoreProxy(string tag)
        {
            Tag = tag;
        }

        [DataMember]
        public string Tag { get; set; }

        [DataMember]
        public int Occurances { get; set; }

        [DataMember]
        public double Score { get; set; }
    }
}
