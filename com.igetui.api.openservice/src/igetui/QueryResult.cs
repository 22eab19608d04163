/*
 * Holds a query response dictionary: setResponse stores the reference and getResponse hands back
 * that same reference.
 */
using System.Collections.Generic;


namespace com.igetui.api.openservice.igetui
{
    /// <summary>
    /// 负责查询当前接口状态的类
    /// </summary>
    public class QueryResult : IQueryResult
    {
        private Dictionary<string, object> response;

        #region IQueryResult members

        public Dictionary<string, object> getResponse()
        {
            // Returns null until setResponse is called.
            return response;
        }

        #endregion

        public void setResponse(Dictionary<string, object> response)
        {
            this.response = response;
        }
    }
}
