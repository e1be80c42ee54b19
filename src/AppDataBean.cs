/*
 * Maps the JSON keys url and packetid to two strings; the constructor sets both empty, so missing
 * keys leave them empty rather than null.
 */
using ObdaZa;
using UnityEngine;
using Newtonsoft.Json;
/// <summary>
/// 用来决定下载那个包的附加信息
/// </summary>
public class AppDataBean
{
    public AppDataBean()
    {
        Url = "";
        Packetid = "";

    }

    //地址--包地址
    [JsonProperty("url")]
    public string Url { get; set; }
    /// <summary>
    /// 包名
    /// </summary>
    [JsonProperty("packetid")]
    public string Packetid { get; set; }
}
