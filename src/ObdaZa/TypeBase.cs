/*
 * Stores type ids grouped by category, where a category is the type id rounded down to a multiple
 * of 100. TagBase keeps at most one type per category. It parses and writes the
 * "key|value&key|value" form and answers whether a type is present.
 */
using System;
using System.Collections.Generic;
namespace ObdaZa
{
    public class TagBase
    {
        Dictionary<ushort,ushort> typelist =new Dictionary<ushort, ushort>();
        public TagBase(string tags)
        {
            // Example: "100|101&200|205" gives {100:101, 200:205}. Empty pieces between '&' are
            // skipped, a later pair with the same key wins, and a pair without '|' or with
            // non-numeric parts throws.
            string[] pairs = tags.Split(new string[] { "&" }, StringSplitOptions.RemoveEmptyEntries);

            for (ushort i = 0; i < pairs.Length; i++)
            {
                string[] parts = pairs[i].Split('|');
                typelist[Convert.ToUInt16(parts[0])] = Convert.ToUInt16(parts[1]);
            }
        }

        public void AddType(TypeBase type)
        {
            // If this exact type is already present nothing changes; otherwise it takes its
            // category's slot, replacing any other type there.
            if (typelist.ContainsValue(type.typeID))
            {
                return;
            }
            else
            {
                ushort key = (ushort) type.getTypeID();
                if (typelist.ContainsKey(key))
                {
                    typelist[key] = type.typeID;
                }
                else
                {
                    typelist.Add(key, type.typeID);
                }
            }
        }

        public void DelType(TypeBase type)
        {
            // The category is removed only when this exact type id is present; with {200:205},
            // deleting 205 removes key 200.
            if (typelist.ContainsValue(type.typeID))
            {
                typelist.Remove((ushort)type.getTypeID());
            }
        }

        public bool hasType(ushort typeID)
        {
            if (typelist.ContainsValue(typeID))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public ushort GetOneType(TypeID typeID)
        {
            if (typelist.ContainsKey((ushort)typeID))
            {
                return typelist[(ushort)typeID];
            }
            else
            {
                // With no type stored for the category, the category id itself is returned.
                return (ushort)typeID;
            }
        }

        public override string ToString()
        {
            string str = "";
            foreach (KeyValuePair<ushort, ushort> item in typelist)
            {
                // Each pair gets a leading "&", which the constructor skips as an empty piece, so
                // the string parses back to the same map.
                str += "&" + item.Key + "|" + item.Value;
            }
            return str;
        }
    }

    public class TypeBase
    {
        public ushort typeID;

        public TypeID getTypeID()
        {
            // Integer division drops the last two digits: 205 / 100 = 2, and times 100 that gives
            // 200.
            return (TypeID) (Convert.ToInt32(typeID/100)*100);
        }

        public TypeBase(ushort id)
        {
            typeID = id;
        }
    }
}
