/*
 * Declares a result code with the single value RESULT_OK, and interfaces that read a push result's
 * code, task id, message id and raw response, and a query result's response.
 */
using System.Collections.Generic;

namespace com.igetui.api.openservice.igetui
{
    public enum EPushResult
    {
        RESULT_OK
    }

    public interface IPushResult
    {
        EPushResult getResultCode();
        string getTaskId();
        string getMessageId();
        Dictionary<string, object> getResponse();
    }

    public interface IQueryResult
    {
        Dictionary<string, object> getResponse();
    }
}
