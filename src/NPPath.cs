/*
 * Path data: the nodes of one named path, as PathManager reads them. Node positions are offsets
 * from where the actor stands when its path starts. Each node tells the actor what to do from
 * there on: the behaviour id to switch to (PathBehavior / Aircraft.AITStates), how long to hold it,
 * the hover radius and the speed of the next leg.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPPath
{
    public class Pt
    {
        public Vector3 Pos;
        public float Veloc;
        public int Behavior;
        public float BehaviorDuration;
        public float Disturbance;
    }

    public string Name;
    public List<Pt> Points = new List<Pt>();
}
