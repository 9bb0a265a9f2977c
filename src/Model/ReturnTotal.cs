using System.Runtime.Serialization;

namespace PosServer.Model
{
    /// <summary>
    /// The registration website's JSON reply: {"result":{"errorNo":0,"errorInfo":""},"data":...}.
    /// </summary>
    [DataContract]
    public class ReturnTotal<T>
    {
        [DataMember]
        public ReturnResult result { get; set; }

        [DataMember]
        public T data { get; set; }
    }

    [DataContract]
    public class ReturnResult
    {
        /// <summary>
        /// 0 is success; any other value is an error told by errorInfo.
        /// </summary>
        [DataMember]
        public int errorNo { get; set; }

        [DataMember]
        public string errorInfo { get; set; }
    }
}
