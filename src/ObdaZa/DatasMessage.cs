/*
 * Pairs a ushort message id with a DataBase payload so components can exchange data.
 */
using UnityEngine;

namespace ObdaZa
{
    public class DatasMessage : MessageBase
    {
        public DataBase value;
        public DatasMessage (ushort id,DataBase data):base(id)
        {
            msgID = id;
            value = data;
        }
    }
}
