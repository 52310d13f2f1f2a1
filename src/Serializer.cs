/*
 * Holds two inspector flags for loading from and saving to XML.
 */
using UnityEngine;

public class Serializer : MonoBehaviour
{
    public bool loadFromXML;
    public bool saveToXML;
}
