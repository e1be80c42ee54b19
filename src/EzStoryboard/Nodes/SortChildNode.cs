using UnityEngine;
using EzStoryboard;
using System.Collections.Generic;

namespace EzStoryboard.Nodes
{
	[StoryNode("Sort Child GameObject", "GameObject")]
	public sealed class SortChildNode : StoryNode
	{
        //注意当排序一次之后可能并不会实现，需要自行进行第二次调用排序功能

        [NodeMember("Parent GameObject", true)]
		public NodeProperty<GameObject> parentGameObject = new NodeProperty<GameObject>((GameObject)null);

		private int _SortNumber = 1;

		public bool IncreasingSort
		{
			get
			{
				return (_SortNumber <= 0) ? false : true;
			}
			set
			{
				if (value)
				{
					_SortNumber = 1;
				}
				else
				{
					_SortNumber = -1;
				}
			}
		}

		[NodeMember("Do", true)]
		public void Do()
		{
			if (parentGameObject.GenericValue.transform.childCount != 0)
			{
				List<Transform> list = new List<Transform>();
				for (int i = 0; i < parentGameObject.GenericValue.transform.childCount; i++)
				{
					list.Add(parentGameObject.GenericValue.transform.GetChild(i));
				}
				list.Sort(Comparison);
				for (int j = 0; j < list.Count; j++)
				{
					list[j].SetSiblingIndex(j);
				}
				list.Sort(Comparison);
				for (int k = 0; k < list.Count; k++)
				{
					list[k].SetSiblingIndex(k);
				}
			}
		}

		public int Comparison(Transform a, Transform b)
		{
			int num = System.Math.Min(a.name.Length, b.name.Length);
			for (int i = 0; i < num; i++)
			{
				int spellByOneChar = GetSpellByOneChar(b.name[i]);
				int spellByOneChar2 = GetSpellByOneChar(a.name[i]);
				if (spellByOneChar > spellByOneChar2)
				{
					return -_SortNumber;
				}
				if (spellByOneChar2 > spellByOneChar)
				{
					return _SortNumber;
				}
			}
			return 0;
		}

		public int GetSpellByOneChar(char onechar)
		{
			string s = onechar.ToString();
			byte[] bytes = System.Text.Encoding.GetEncoding("GB2312").GetBytes(s);
			if (bytes.Length > 1)
			{
				byte b = bytes[0];
				byte b2 = bytes[1];
				int num = (b << 8) + b2;
				int[] array = new int[26]
				{
					45217,
					45253,
					45761,
					46318,
					46826,
					47010,
					47297,
					47614,
					48119,
					48119,
					49062,
					49324,
					49896,
					50371,
					50614,
					50622,
					50906,
					51387,
					51446,
					52218,
					52698,
					52698,
					52698,
					52980,
					53689,
					54481
				};
				for (int i = 0; i < 26; i++)
				{
					int num2 = 55290;
					if (i != 25)
					{
						num2 = array[i + 1];
					}
					if (array[i] <= num && num < num2)
					{
						return i + 200;
					}
				}
				return 0;
			}
			if (bytes[0] > 94 && bytes[0] < 123)
			{
				return bytes[0] - 32;
			}
			return bytes[0];
		}
	}
}
