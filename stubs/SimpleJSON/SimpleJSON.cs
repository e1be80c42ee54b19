// Stand-in for SimpleJSON (JSONNode): Parse, the key indexer, Childs, the implicit string and the
// As* readers. Newtonsoft.Json does the parsing; a node wraps one of its tokens. A missing key gives
// a node that reads as null, 0 or false and has no children.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
	public class JSONNode
	{
		readonly JToken token;

		JSONNode(JToken token) { this.token = token; }

		public static JSONNode Parse(string aJSON)
		{
			var reader = new JsonTextReader(new StringReader(aJSON)) { DateParseHandling = DateParseHandling.None };
			return new JSONNode(JToken.ReadFrom(reader));
		}

		public JSONNode this[string aKey]
		{
			get
			{
				var obj = token as JObject;
				return new JSONNode(obj == null ? null : obj[aKey]);
			}
		}

		/// <summary>An array's items or an object's values, in file order.</summary>
		public IEnumerable<JSONNode> Childs
		{
			get
			{
				if (token is JArray)
					foreach (var item in (JArray)token) yield return new JSONNode(item);
				else if (token is JObject)
					foreach (var pair in (JObject)token) yield return new JSONNode(pair.Value);
			}
		}

		/// <summary>A string as it is, a number or bool in invariant text, an object or array as JSON.</summary>
		string Text
		{
			get
			{
				if (token == null || token.Type == JTokenType.Null) return null;
				var value = token as JValue;
				if (value == null) return token.ToString(Formatting.None);
				return value.Value is bool ? ((bool)value.Value ? "true" : "false") : System.Convert.ToString(value.Value, CultureInfo.InvariantCulture);
			}
		}

		public static implicit operator string(JSONNode d) { return d == null ? null : d.Text; }

		public double AsDouble
		{
			get
			{
				double v;
				return double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0;
			}
		}
		public float AsFloat { get { return (float)AsDouble; } }
		public int AsInt { get { return (int)AsDouble; } }
		public bool AsBool
		{
			get
			{
				bool v;
				return bool.TryParse(Text, out v) && v;
			}
		}
	}
}
