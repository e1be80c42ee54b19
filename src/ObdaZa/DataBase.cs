/*
 * Gives named values a shared home in DataManager. A DataBase instance holds only an id and reads
 * and writes through the manager, so every instance with the same id sees one value.
 * PlayerPrefsBean wraps a single PlayerPrefs key with one typed value.
 */
using UnityEngine;


namespace ObdaZa
{
    public class DataBase
    {
        private string linkid;
        object _value;


        public DataBase() { }

        /// <summary>
        /// Registers value under id; if the id is already taken, the manager only logs it and the
        /// earlier value is kept.
        /// </summary>
        public DataBase(string id, object value)
        {
            linkid = id;
            DataManager.Instance.RegisterData(id, value);
        }

        public DataBase(string id)
        {
            linkid = id;
            _value = DataManager.Instance.GetData(linkid);
        }

        /// <summary>
        /// get always asks the manager rather than the cached field; setting null removes the id
        /// from the manager through UpdateData.
        /// </summary>
        public object Value
        {
            set
            {
                _value = value;
                DataManager.Instance.UpdateData(linkid, value);
            }
            get
            {
                return DataManager.Instance.GetData(linkid);
            }
        }
    }

    public class PlayerPrefsBean
    {
        public string Key { get; set; }

        public string StrValue { get; set; }
        public int IntValue { get; set; }
        public float FloatValue { get; set; }
        /// <summary>
        /// Only the property that matches the overload is filled; with save true the value is
        /// written to PlayerPrefs at once.
        /// </summary>
        public PlayerPrefsBean(string key, string val, bool save=false)
        {
            this.Key = key;
            this.StrValue = val;
            if(save)PlayerPrefs.SetString(Key, StrValue);
        }

        public PlayerPrefsBean(string key, int val, bool save = false)
        {
            this.Key = key; 
            this.IntValue = val;
            if (save) PlayerPrefs.SetInt(Key, IntValue);
        }

        public PlayerPrefsBean(string key, float val, bool save = false)
        {
            this.Key = key;
            this.FloatValue = val;
            if (save) PlayerPrefs.SetFloat(Key, FloatValue);
        }
    }
}
