/*
 * A plain data record: a prefab name, a parameter id and a list of emitter names.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class SuperManSpawnSchedule
{
    public string mPrefabName;
    public int mParameterId;
    public List<string> mEmiters = new List<string>();
}
