/*
 * Holds every named flight path and makes a fresh ActorPath per CreatePath call (null for an
 * unknown name). The paths are read from Resources/Paths.txt: one node per line,
 * "name,x,z,veloc,behavior,duration,disturbance"; the lines of one name are its nodes in order,
 * x and z are offsets from the actor's start position, '#' starts a comment line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class PathManager
{
    static readonly PathManager msSingleton = new PathManager();

    public static PathManager Singleton
    {
        get { return msSingleton; }
    }

    private Dictionary<string, NPPath> mPaths;

    public void Initialize()
    {
        mPaths = new Dictionary<string, NPPath>();
        TextAsset ta = Resources.Load("Paths") as TextAsset;
        if (ta == null)
        {
            KXDebug.LogError("找不到路径文件 Paths");
            return;
        }
        foreach (string raw in ta.text.Split('\n'))
        {
            string line = raw.Trim();
            if (line.Length == 0 || line[0] == '#')
                continue;
            string[] v = line.Split(',');
            NPPath path;
            if (!mPaths.TryGetValue(v[0], out path))
            {
                path = new NPPath();
                path.Name = v[0];
                mPaths.Add(v[0], path);
            }
            NPPath.Pt pt = new NPPath.Pt();
            pt.Pos = new Vector3(F(v[1]), 0, F(v[2]));
            pt.Veloc = F(v[3]);
            pt.Behavior = int.Parse(v[4]);
            pt.BehaviorDuration = F(v[5]);
            pt.Disturbance = F(v[6]);
            path.Points.Add(pt);
        }
    }

    static float F(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    public ActorPath CreatePath(string name)
    {
        if (mPaths == null)
            Initialize();
        NPPath path;
        if (name == null || !mPaths.TryGetValue(name, out path))
            return null;
        return new ActorPath(path);
    }
}
