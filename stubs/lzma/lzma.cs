// Stand-in for the 7-Zip (lzma) plug-in's static class: the folder it writes its temporary files to.
public static class lzma
{
	public static string persitentDataPath;
}
