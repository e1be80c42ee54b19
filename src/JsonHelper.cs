/*
 * Reads the app's JSON settings into their static holders (each JSON key names a field) and a
 * packet's config file into its PacketResConfig.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObdaZa;

public static class JsonHelper
{
    public static void loadExtConfigJSON(string json)
    {
        Load(typeof(ExtConfig), json);
    }

    public static void loadHttpConfigJSON(string json)
    {
        Load(typeof(WebConfig), json);
    }

    public static void loadErrorStrConfigJSON(string json)
    {
        Load(typeof(TipString.errors), json);
    }

    public static PacketResConfig ReadPacketResConfig(string json, PacketResConfig config)
    {
        JsonConvert.PopulateObject(json, config);
        return config;
    }

    static void Load(Type holder, string json)
    {
        foreach (var pair in JObject.Parse(json))
        {
            var field = holder.GetField(pair.Key);
            if (field != null)
            {
                field.SetValue(null, pair.Value.ToObject(field.FieldType));
            }
        }
    }
}
