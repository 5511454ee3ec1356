using System.Collections.Generic;
using UnityEngine;

public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    //used for serialization, all values are pushed into these lists for unity to serialize
    public List<TKey> _keys = new List<TKey>();
    public List<TValue> _values = new List<TValue>();

    //this dictionary will show all the other values, since unity doesn't support it
    public Dictionary<TKey, TValue> _myDictionary = new Dictionary<TKey, TValue>();

    /// <summary>
    /// Clears first so the lists mirror _myDictionary exactly instead of growing on each save.
    /// </summary>
    public void OnBeforeSerialize()
    {
        //takes all the data in _myDictionary and populates two lists for unity to serialize
        _keys.Clear();
        _values.Clear();

        foreach (KeyValuePair<TKey, TValue> kvp in _myDictionary)
        {
            _keys.Add(kvp.Key);
            _values.Add(kvp.Value);
        }
    }

    public void OnAfterDeserialize()
    {
        //used to move the List representation into a dictionary

        _myDictionary = new Dictionary<TKey, TValue>();

        // Pairs keys and values by index up to the shorter list, so leftovers are dropped; a
        // repeated key makes Add throw.
        for (int i = 0; i != System.Math.Min(_keys.Count, _values.Count); i++)
        {
            _myDictionary.Add(_keys[i], _values[i]);
        }
    }
    private void OnGUI()
    {
        foreach (KeyValuePair<TKey, TValue> kvp in _myDictionary)

        {

            GUILayout.Label("Key: " + kvp.Key + " value: " + kvp.Value);

        }
    }
}
