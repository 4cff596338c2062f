using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using Activation.Shared;
using System.Web.Script.Serialization;
using System.Security.Principal;


namespace Activation.Client
{
  // This class routes the desktop application's activation data requests to the local
  // activation service running on this machine, by way of a named pipe.
  // From the desktop application's point of view, this class acts as a transparent relay to
  // the storage for license activation data.
  public class ServiceObject
  {
    protected delegate void ServerCommAction(StreamWriter sw, StreamReader sr);

    // This function sets up the named pipe and calls the action which does the actual
    // data requests/updates:
    protected void WithServerDo(ServerCommAction act)
    {
      NamedPipeClientStream namedPipeClientStream = new NamedPipeClientStream(
        ".",
        "mars-system-activ",
        PipeDirection.InOut,
        PipeOptions.None,
        TokenImpersonationLevel.Impersonation);
      StreamWriter sw = new StreamWriter(namedPipeClientStream);
      StreamReader sr = new StreamReader(namedPipeClientStream);
      // Connect without a timeout waits until the service's pipe is available.
      namedPipeClientStream.Connect();
      act(sw, sr);
      namedPipeClientStream.Close();
    }


    // This sends a request to the local activation service:
    protected void SendMsg(StreamWriter sw, ReqMessage.ReqMessageType tp, object data)
    {
      JavaScriptSerializer js = new JavaScriptSerializer();
      ReqMessage msg = new ReqMessage();
      msg.protocolVersion = 1;
      msg.msgType = tp;
      msg.theData = data;
      string s = js.Serialize(msg);
      // Each message is exactly one JSON line, since the other side reads line by line; Flush
      // pushes it into the pipe right away.
      sw.WriteLine(s);
      sw.Flush();
    }


    // This accepts a response from the local activation service ...
    // Note that when no response line arrives, it retries reading up to 10 times,
    // waiting 100 ms before each retry.
    protected object RecvMsg(StreamWriter sw, StreamReader sr)
    {
      JavaScriptSerializer js = new JavaScriptSerializer();
      string s = sr.ReadLine();
      // At most 11 reads in total, with up to 1000 ms spent sleeping (10 x 100 ms).
      for (int i = 0; s == null && i < 10; i++)
      {
        System.Threading.Thread.Sleep(100);
        s = sr.ReadLine();
      }
      // If the response is an error, convert it back into an exception:
      SendMsg(sw, ReqMessage.ReqMessageType.BYE, null);
      RespMessage resp = js.Deserialize<RespMessage>(s);
      if (resp.errorMsg != null)
      {
        throw new Exception(string.Format("Activation server error: {0}", resp.errorMsg));
      }
      return resp.result;
    }


    // This requests the code of this PC:
    public string GetPcCode()
    {
      string res = null;
      WithServerDo((sw, sr) =>
      {
        SendMsg(sw, ReqMessage.ReqMessageType.GET_PC_CODE, null);
        res = (string)RecvMsg(sw, sr);
      });
      return res;
    }


    // This method receives the local activation data:
    public void ReadActivationData(int nAppCode, out ActivationData data)
    {
      ActivationData tmpData = null;
      WithServerDo((sw, sr) =>
         {
           SendMsg(sw, ReqMessage.ReqMessageType.READ_ACTIVATION_DATA, nAppCode);
           JavaScriptSerializer js = new JavaScriptSerializer();
           object ddd = RecvMsg(sw, sr);
           // The result arrives in the serializer's generic form, so ConvertToType maps it onto
           // ActivationData.
           tmpData = js.ConvertToType<ActivationData>(ddd);
           // Convert dates to local timezone:
           tmpData.dtInstall = tmpData.dtInstall.ToLocalTime();
           tmpData.dtLastRun = tmpData.dtLastRun.ToLocalTime();
         });
      // The lambda cannot assign an out parameter directly, so the result goes through tmpData.
      data = tmpData;
    }

    // This method sends the ActivationData record for storage:
    public void WriteActivationData(int nAppCode, ActivationData data)
    {
      WithServerDo((sw,  sr) =>
        {
          // Clone first so the caller's record keeps its local times; only the copy sent to the
          // service is converted to UTC.
          ActivationData tmp = (ActivationData)data.Clone();
          // convert date into UTC timezone:
          tmp.dtInstall = tmp.dtInstall.ToUniversalTime();
          tmp.dtLastRun = tmp.dtLastRun.ToUniversalTime();
          SendMsg(sw, ReqMessage.ReqMessageType.WRITE_ACTIVATION_DATA, new DTWriteActivationData(nAppCode, tmp));
          RecvMsg(sw, sr);
        });
    }

  }
}
