/*
 * The pieces a new resource's Uri is made of when a project is saved: the resources folder beside
 * the project file, a new id as file name, the extension of its kind and the query naming its
 * format and type, e.g. ./resources/<guid>.smesh?format=es&type=mesh.
 */
namespace BraraRo.IV.ResourceTree
{
    using System;

    public static class FolderAspecct
    {
        public const string Resources = "/resources/";
    }

    public static class UriParts
    {
        public const string format = "format=";
        public const string esfileFormat = "es";
        public const string type = "&type=";
        public const string animationType = "animation";
        public const string materialType = "material";
        public const string meshType = "mesh";
        public const string sceneType = "scene";
        public const string textureType = "texture";
        public const string templateType = "template";

        public static string ReturnGuid()
        {
            return Guid.NewGuid().ToString("N");
        }
    }

    public static class FileExtension
    {
        public const string sanimation = ".sanimation";
        public const string smaterial = ".smaterial";
        public const string smesh = ".smesh";
        public const string sscene = ".sscene";
        public const string stexture = ".stexture";
        public const string sanimationtemplate = ".sanimationtemplate";
        public const string sobjecttemplate = ".sobjecttemplate";
        public const string sprojcettemplate = ".sprojecttemplate";
        public const string sscenetemplate = ".sscenetemplate";
        public const string stimelinetemplate = ".stimelinetemplate";
    }
}
