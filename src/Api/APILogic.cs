/*
 * Base of every request class. A subclass fills apiPath and byteArray (JSON, none means "{}") in
 * SetAPI; SendAPI then hands them with the device's headers to APIManager. When a reply with
 * system_code 0 arrives, APICallback runs and then complete, both read at that moment, so a caller
 * may assign complete after SendAPI. error receives the code of a failed request (APIManager).
 * Headers: device_id (SystemConstant), api_token (last SYSTEM_INFO), app_version
 * (Application.version) and resource_version (MD5 of the client's two version lists, none before
 * the first download), which the server answers with 2006, 2002 and 2003 when they do not match.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

namespace Api
{
    public abstract class APILogic : MonoBehaviour
    {
        protected string apiPath;
        protected byte[] byteArray;
        /// <summary>通信中のローディング表示</summary>
        public bool displayLoading = true;
        /// <summary>エラーダイアログの後に再送するか</summary>
        public bool needResend;

        public UnityAction complete;
        public UnityAction<string> error;

        protected abstract void SetAPI();

        public virtual void APICallback(string content)
        {
        }

        public void SendAPI()
        {
            SetAPI();
            APIManager.Ins.complete = OnComplete;
            APIManager.Ins.error = OnError;
            APIManager.Ins.SendAPI(apiPath, byteArray ?? Encoding.UTF8.GetBytes("{}"), CreateHeaders(), displayLoading, needResend);
        }

        void OnComplete(string content)
        {
            APICallback(content);
            if (complete != null)
            {
                complete();
            }
        }

        void OnError(string code)
        {
            if (error != null)
            {
                error(code);
            }
        }

        static Dictionary<string, string> CreateHeaders()
        {
            var headers = new Dictionary<string, string>();
            var model = Model.GetInstance;
            AddHeader(headers, "device_id", SystemConstant.DeviceID);
            AddHeader(headers, "api_token", model != null && model.SYSTEM_INFO != null ? model.SYSTEM_INFO.api_token : null);
            AddHeader(headers, "app_version", Application.version);
            AddHeader(headers, "resource_version", ResourceVersion());
            return headers;
        }

        static void AddHeader(Dictionary<string, string> headers, string key, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                headers[key] = value;
            }
        }

        static string ResourceVersion()
        {
            var bytes = new List<byte>();
            foreach (var path in new[] { PathConstant.CLIENT_CLIENT_VERSION_CSV, PathConstant.CLIENT_CLIENT_RESOURCE_VERSION_CSV })
            {
                if (!FileManager.Exists(path))
                {
                    return null;
                }
                bytes.AddRange(File.ReadAllBytes(path));
            }
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (var b in md5.ComputeHash(bytes.ToArray()))
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
