/*
 * Reorders a parent's children by name. Do lists the children, sorts the list with Comparison and
 * writes each index back as the sibling index, and it does this twice. Comparison ranks names
 * character by character through GetSpellByOneChar, and IncreasingSort sets the sign of the result
 * through sortDirection.
 */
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

		private int sortDirection = 1;

		public bool IncreasingSort
		{
			get
			{
				return (sortDirection <= 0) ? false : true;
			}
			set
			{
				if (value)
				{
					sortDirection = 1;
				}
				else
				{
					sortDirection = -1;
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
			// Only the shared prefix is compared, so "ab" and "abc" tie. Example: "b1" against
			// "a2" gives keys 66 and 65, so with sortDirection 1 the result is 1 and "a2" goes
			// first.
			int commonLength = System.Math.Min(a.name.Length, b.name.Length);
			for (int i = 0; i < commonLength; i++)
			{
				int bKey = GetSpellByOneChar(b.name[i]);
				int aKey = GetSpellByOneChar(a.name[i]);
				if (bKey > aKey)
				{
					return -sortDirection;
				}
				if (aKey > bKey)
				{
					return sortDirection;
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
				byte highByte = bytes[0];
				byte lowByte = bytes[1];
				int gbCode = (highByte << 8) + lowByte;
				int[] letterStartCodes = new int[26]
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
				// Returns i + 200 for the range where letterStartCodes[i] <= gbCode < the next
				// start, with the last range ending at 55290; e.g. 45300 gives 201. Repeated
				// starts leave empty ranges, so 48119 gives 209.
				for (int i = 0; i < 26; i++)
				{
					int nextLetterStart = 55290;
					if (i != 25)
					{
						nextLetterStart = letterStartCodes[i + 1];
					}
					if (letterStartCodes[i] <= gbCode && gbCode < nextLetterStart)
					{
						return i + 200;
					}
				}
				// A two-byte code outside every range gets 0.
				return 0;
			}
			// Bytes 95 to 122 are lowered by 32, so 97 and 65 give the same key.
			if (bytes[0] > 94 && bytes[0] < 123)
			{
				return bytes[0] - 32;
			}
			return bytes[0];
		}
	}
}
