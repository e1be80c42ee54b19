/*
 * Extension methods that set Range and connection headers on a UnityWebRequest and read its
 * Content-Range and Content-Length responses into a Range or a byte count.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace ObdaZa
{
    /// <summary>
    /// UnityWebRequest 分段请求拓展
    /// </summary>
    public static class UnityWebRequestExt
    {
        /// <summary>
        /// 是否有请求头
        /// </summary>
        /// <returns></returns>
        public static bool HasHeader(this UnityWebRequest request, string header)
        {
            // Null and empty both count as absent.
            return !string.IsNullOrEmpty(request.GetRequestHeader(header));
        }

        public static void SetRangeHeader(this UnityWebRequest request, int firstBytePos, int lastBytePos)
        {
            // Both ends are written as given, so 0 and 499 give bytes=0-499.
            request.SetRequestHeader("Range", string.Format("bytes={0}-{1}", firstBytePos, lastBytePos));
        }
        public static void SetRangeHeader(this UnityWebRequest request, Range range)
        {
            request.SetRequestHeader("Range", string.Format("bytes={0}-{1}", range.FirstBytePos, range.LastBytePos));
        }
        public static void SetRangeHeader(this UnityWebRequest request, int firstBytePos)
        {
            // Leaves the end open, so 500 gives bytes=500- and asks for everything from that byte
            // on.
            request.SetRequestHeader("Range", string.Format("bytes={0}-", firstBytePos));
        }

        /// <summary>
        /// 获取请求区域
        /// </summary>
        /// <returns></returns>
        public static Range GetRange(this UnityWebRequest request)
        {
            string contentRange = request.GetResponseHeader("content-range");

            // With no Content-Range header, every response header is logged and null is returned.
            if(string.IsNullOrEmpty(contentRange))
            {
                foreach (var item in request.GetResponseHeaders())
                {
                    Debug.Log(string.Format("{0} : {1}", item.Key, item.Value));
                }
                return null;
            }

            //找出开头和结尾的位置
            string[] parts = contentRange.Split(new char[] { ' ', '-', '/' }, System.StringSplitOptions.RemoveEmptyEntries);

            if (parts[1] == "*")
            {
                return new Range(int.Parse(parts[2])); //这种情况比较特殊
            }
            else
            {
                // A total written as * is stored as -1.
                return new Range(int.Parse(parts[1]), int.Parse(parts[2]), parts[3] != "*" ? int.Parse(parts[3]) : -1);
            }
        }

        public static int GetDownloadLength(this UnityWebRequest request)
        {
            // Content-Length is preferred; when it is missing or not an int, the length comes from
            // the parsed Content-Range.
            string contentLength = request.GetResponseHeader("Content-Length");

            if (!string.IsNullOrEmpty(contentLength))
            {
                int length = 0;
                if (int.TryParse(contentLength, out length))
                    return length;
                else
                    return GetRange(request)?.ContentLength ?? -1;
            }

            return GetRange(request)?.ContentLength ?? -1;
        }

        /// <summary>
        /// 保持连接
        /// </summary>
        /// <param name="request"></param>
        public static void SetKeepAlive(this UnityWebRequest request, bool iskeepAlive)
        {
            // Rewrites only a header that is already set, checking Connection first; when neither
            // header is present, the request is left unchanged.
            if (request.HasHeader("Connection"))
                request.SetRequestHeader("Connection", iskeepAlive ? "Keep-Alive, TE" : "Close, TE");
            else if (request.HasHeader("Proxy-Connection"))
                request.SetRequestHeader("Proxy-Connection", iskeepAlive ? "Keep-Alive" : "Close");
        }
    }
}
