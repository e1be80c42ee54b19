/*
 * Configuration record for a packet: string and int settings with placeholder defaults, plus a
 * TagBase that tag reads and writes as text. Setting Type also adds a matching TypeBase to Tags.
 */
using System;
namespace ObdaZa
{
	public class PacketResConfig
	{

		/// <summary>
		/// Reading returns Tags as a string; writing replaces Tags with one parsed from the value.
		/// </summary>
		public string tag
		{
			get{
				return Tags.ToString ();
			}
			set { 
				Tags = new TagBase (value);
			}
		}

		public string packetname
		{
			get {
				return _packetname;
			}
			set { 
				_packetname = value;
			}
		}

		public string scenetemplate
		{
			get{ 
				return _scenetemplate;
			}
				set { 
				_scenetemplate = value;
			}
		}


		public string packetid
		{
			get {				
				return _packetid;
			}
			set {
				_packetid = value;
			}
		}

		public string packeticonpath
		{
			get{
				return _packeticonpath;

			}
			set {
				_packeticonpath = value;
			}
		}



		public int minver
		{
			get{ 
				return _minver;
			}
			set {
				_minver = value;
			}
		}

		public int maxver
		{

			get{ 
				return _maxver;
			}
			set {
				_maxver = value;
			}
		}
		public int issupportar
		{
			get{ 
				return _isSupportAR;
			}
			set {
				_isSupportAR = value;
			}
		}

		public string url
		{
			get{ 
				return _url;
			}
			set{ 
				_url = value;
			}
		}

		public TagBase Tags{private set;get;}

		public ushort Type{
			get{ 
				return _type;

			}
			set {
				_type = value;

				// Each assignment adds another type to Tags rather than replacing the previous
				// one.
				Tags.AddType( new TypeBase( _type));
			}
		}
		private ushort _type;
		private string _packetname = "Unkown";
		private string _scenetemplate = "Scene";

		private string _packetid = "Unkown";
		private string _packeticonpath = "Unkown";
		private int _minver = 2;
		private int _maxver = 2;
		private int _isSupportAR = 1;
		private string  _url = "Unkown";



		public PacketResConfig()
		{
			var type = new TypeBase (304);
			// Joins the type's getTypeID value and typeID with a '|' and parses the result into a
			// new Tags. Tags must exist before Type is set.
			tag = (ushort)(int)type.getTypeID()+"|"+type.typeID;
			Tags.AddType (type);
		}
	}
}
