using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using Jayrock.Json.Conversion;

namespace Guest
{
    /// <summary>
    /// Builds push notifications and sends them, one device token at a time, to the push gateway
    /// whose address is the TASKMASTER_PUSH_URL setting. No method throws: a failure sets
    /// ErrorFlag and ErrorLog.
    /// </summary>
    public class GuestXMLJson
    {
        #region "Variables"

        private static readonly HttpClient ocHttp = new HttpClient();

        private bool cErrorFlag;
        private string cErrorLog;

        #endregion

        #region "properties"

        public bool ErrorFlag
        {
            get { return cErrorFlag; }
            set { cErrorFlag = value; }
        }

        public string ErrorLog
        {
            get { return cErrorLog; }
            set { cErrorLog = value; }
        }

        #endregion

        #region "Methods"

        /// <summary>
        /// The payload of a notification: the event, the message, the member it is for, the app
        /// screen to open and the id of the item on it. Null on failure.
        /// </summary>
        public string JsonForSendNotification(int vEventId, string vMessage, int vAssignToId, string vScreen, int vId)
        {
            try
            {
                cErrorFlag = false;
                cErrorLog = string.Empty;

                Dictionary<string, string> lDict = new Dictionary<string, string>();
                lDict.Add("EventId", Convert.ToString(vEventId));
                lDict.Add("Message", vMessage);
                lDict.Add("UserEventsId", Convert.ToString(vAssignToId));
                lDict.Add("Screen", vScreen);
                lDict.Add("Id", Convert.ToString(vId));

                return JsonConvert.ExportToString(lDict);
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "JsonForSendNotification :" + Ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Posts the payload for one device token to the push gateway. True when the gateway
        /// delivered it; false when it did not (ErrorFlag clear) or the call failed (ErrorFlag set).
        /// </summary>
        public bool SendNotification(string vToken, string vType, string vJson)
        {
            try
            {
                cErrorFlag = false;
                cErrorLog = string.Empty;

                string lUrl = Environment.GetEnvironmentVariable("TASKMASTER_PUSH_URL");
                if (string.IsNullOrEmpty(lUrl))
                {
                    throw new Exception("The TASKMASTER_PUSH_URL setting (push gateway address) is not set");
                }

                Dictionary<string, string> lDict = new Dictionary<string, string>();
                lDict.Add("Token", vToken);
                lDict.Add("Type", vType);
                lDict.Add("Payload", vJson);

                StringContent lBody = new StringContent(JsonConvert.ExportToString(lDict), Encoding.UTF8, "application/json");
                HttpRequestMessage lRequest = new HttpRequestMessage(HttpMethod.Post, lUrl) { Content = lBody };
                HttpResponseMessage lResponse = ocHttp.Send(lRequest);
                lResponse.EnsureSuccessStatusCode();

                string lAnswer = lResponse.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                using (JsonDocument lDoc = JsonDocument.Parse(lAnswer))
                {
                    return lDoc.RootElement.GetProperty("success").GetInt32() == 1;
                }
            }
            catch (Exception Ex)
            {
                cErrorFlag = true;
                cErrorLog = "SendNotification :" + Ex.Message;
                return false;
            }
        }

        #endregion
    }
}
