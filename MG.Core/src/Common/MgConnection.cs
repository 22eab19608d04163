/*
 * Reads two broker settings from the app config: which host to connect to, and whether messaging
 * is on at all.
 */
using System;
using System.Linq;

namespace MG.Core.Common
{
    class MgConnection
    {
        static bool? _UseMq = null;
        static internal string GetConnectString()
        {
            if (System.Configuration.ConfigurationManager.AppSettings.AllKeys.Contains("activemq"))
            {
                return @"tcp://" + System.Configuration.ConfigurationManager.AppSettings["activemq"] + ":61616/";
            }
            else
            {
                return @"tcp://127.0.0.1:61616/";
            }
        }

        static internal bool UseMq
        {
            get
            {
                // The setting is read once and cached, so later config changes in the process are
                // not seen. A missing key means on, and a value bool.TryParse rejects means off.
                if (!_UseMq.HasValue)
                {
                    if (System.Configuration.ConfigurationManager.AppSettings.AllKeys.Contains("usemq"))
                    {
                        bool b = false;
                        if (bool.TryParse(System.Configuration.ConfigurationManager.AppSettings["usemq"].ToString(), out b))
                            _UseMq = b;
                        else
                            _UseMq = false;
                    }
                    else
                        _UseMq = true;
                }
                return _UseMq.Value;
            }
        }
    }
}
