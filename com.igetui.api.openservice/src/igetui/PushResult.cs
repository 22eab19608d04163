/*
 * Holds a push response dictionary set through setResponse, and reads the task and message ids
 * from it by key.
 */
using System.Collections.Generic;

namespace com.igetui.api.openservice.igetui
{
    public class PushResult : IPushResult
    {
        private Dictionary<string, object> response;

        public EPushResult getResultCode()
        {
            // Returns RESULT_OK whatever the stored response holds.
            return EPushResult.RESULT_OK;
        }

        public string getTaskId()
        {
            // Throws if setResponse was never called or the key is absent.
            return (string)response["taskId"];
        }

        public string getMessageId()
        {
            return (string)response["msgId"];
        }

        public Dictionary<string, object> getResponse()
        {
            return response;
        }

        public void setResponse(Dictionary<string, object> response)
        {
            this.response = response;
        }
    }
}
