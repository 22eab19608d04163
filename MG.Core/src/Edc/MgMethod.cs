/*
 * Sends change messages for the Edc system through ActiveBase and reports the outcome as an
 * MgResult instead of throwing. Models go to the EdcDataChange queue tagged as Edc. Plain text
 * goes to the named queue, except that text for EdcRandomChange is filtered and redirected.
 */
using MG.Core.Base;
using MG.Core.Model;
using System;
using System.Linq;

namespace MG.Core.Edc
{
    public class MgMethod
    {
        /// <summary>
        /// 发送MIPF MQ
        /// </summary>
        /// <param name="model"></param>
        public MgResult SendDataChangeMg(ChangeMgModel model)
        {
            MgResult result = new MgResult();
            try
            {
                ActiveBase activeBase = new ActiveBase();
                if (model != null)
                {
                    // The source is set to Edc whatever the caller gave, so a listener reads
                    // SystemType as "1".
                    model.SystemType = Emun.SystemType.Edc;
                    activeBase.SendMsg(model, Common.MgName.EdcDataChange);
                    result.IsSuccess = true;
                }
                else
                {
                    result.Msg = "发送消息内容不可为空";
                }
            }
            catch (Exception ex)
            {
                result.Msg = ex.Message;
            }
            return result;
        }
        /// <summary>
        /// 发送Mq消息
        /// </summary>
        /// <param name="text">消息内容</param>
        /// <param name="mgName">消息队列名</param>
        /// <returns></returns>
        public MgResult SendMg(string text, string mgName)
        {
            MgResult result = new MgResult();

            // For EdcRandomChange, non-blank text that lacks this fixed marker string is not sent
            // but is still reported as success. Blank text falls through to the empty-content
            // error below.
            if (!string.IsNullOrWhiteSpace(text) && !text.Contains("df6c106b-ca3d-4e7f-9840-69dba8628c2a") && mgName == Common.MgName.EdcRandomChange)
            {
                result.IsSuccess = true;
                result.Msg = "该项目无需推送EdcRandomChange消息";
                return result;
            }
            #region MQ
            try
            {
                ActiveBase activeBase = new ActiveBase();
                if (!string.IsNullOrWhiteSpace(text))
                {
                    //由于mipf没有edc消息一致修改的计划,edc推送的是一个新的消息队列
                    if (mgName == Common.MgName.EdcRandomChange)
                    {
                        // Text for EdcRandomChange goes to the MipfQueue_EdcRandomChange queue
                        // instead, so only text holding the marker reaches it.
                        activeBase.SendMsg(text, "MipfQueue_EdcRandomChange");
                    }
                    else
                    {
                        activeBase.SendMsg(text, mgName);
                    }
                    result.IsSuccess = true;
                }
                else
                {
                    result.Msg = "发送消息内容不可为空";
                }
            }
            catch (Exception ex)
            {
                // A failed send leaves IsSuccess false, with the exception's message in Msg.
                result.Msg = ex.Message;
            }
            #endregion
            return result;
        }
    }
}
