/*
 * Wraps a public list of MinionItem entries in one container type.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class MinionData {
    public List<MinionItem> minionList;
}
