using System;

namespace Activation.Shared
{
    /// <summary>
    /// An Activation Data Object which stores the Activation related data
    /// </summary>
    [Serializable()]
    public class ActivationData : ICloneable
    {
        /// <summary>
        /// The activation code. This is generated at install
        /// </summary>
        public string sActivationCode;
        
        /// <summary>
        /// The Authentication code generated at Keygen and given to the PC. 
        /// </summary>
        public string sAuthenticationCode;

        /// <summary>
        /// The serial number of the software 
        /// </summary>
        public string sSerialNumber;

        /// <summary>
        /// Flag indicating if the activation process has started (Was Authentication key entered)
        /// </summary>
        public bool bActivationStarted;

        /// <summary>
        /// Flag indicating that the PC is activated
        /// </summary>
        public bool bIsActivated;
        
        /// <summary>
        /// Date the application was installed
        /// </summary>
        public DateTime dtInstall;

        /// <summary>
        /// Last date the application was run
        /// </summary>
        public DateTime dtLastRun;        


        /// <summary>
        /// Implements the ICloneable 'Clone' function 
        /// </summary>
        public object Clone()
        {
            // The copy is shallow, but every field is a string, bool or DateTime, so changing a
            // field on the clone leaves the original untouched. A reference-type field added later
            // would be shared by both.
            return (this.MemberwiseClone());
        }
    }

    public class ReqMessage
    {
        public int protocolVersion;
        public ReqMessageType msgType;
        public object theData;
        public enum ReqMessageType 
        {
            /// <summary>
            /// Later members take 1, 2 and 3 in declaration order, so inserting or reordering
            /// members changes their numeric values.
            /// </summary>
            GET_PC_CODE = 0,
            READ_ACTIVATION_DATA,
            WRITE_ACTIVATION_DATA,
            BYE
        };
    }

    public class RespMessage
    {
        public string errorMsg;
        public object result;
        public RespMessage(string errMsg,object res) 
        {
            errorMsg = errMsg;
            result = res;
        }

        public RespMessage() {}
    }

    public class DTWriteActivationData
    {
        public int appCode;
        public ActivationData actData;
        
        public DTWriteActivationData(int ac, ActivationData dt)
        {
            appCode = ac;
            // The reference is stored, not a copy; later changes by the caller show through here.
            actData = dt;
        }

        public DTWriteActivationData(){}
    }        
}
