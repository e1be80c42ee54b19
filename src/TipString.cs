/*
 * The error texts the app shows, from StreamingAssets/errorstr.json.
 */
public static class TipString
{
    public static class errors
    {
        public static string HTTP_ERROR;
        public static string HTTP_RES_ERROR;
        public static string HTTP_TIMEOUT;
        public static string HTTP_RANGE_ERROR;
        public static string GETSUBAPP_ERROR;
        public static string WIFI_OPEN_DATASTREAM;
    }
}
