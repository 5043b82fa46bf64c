/*
 * One run of an NPPath: the path data plus the cursor of the actor flying it (current leg, distance
 * along it, ended flag). PathManager.CreatePath makes a new one per actor.
 */
using System;
using UnityEngine;

public class ActorPath
{
    public struct QuatT
    {
        public Vector3 T;
        public Quaternion Rot;
    }

    private NPPath mPath;
    private Vector3 mOrigin;
    private int mLeg;
    private float mLegPos;
    private bool mStarted;
    private bool mEnded;

    public ActorPath(NPPath path)
    {
        mPath = path;
    }

    public bool PathEnded()
    {
        return mEnded;
    }

    /// <summary>
    /// Anchors the path at the actor's current position and rewinds the cursor.
    /// </summary>
    public void Begin(Vector3 origin)
    {
        mOrigin = origin;
        mLeg = 0;
        mLegPos = 0;
        mStarted = false;
        mEnded = false;
    }

    /// <summary>
    /// Moves the cursor by dt seconds at the speed of each leg's start node, calling onNode for
    /// every node reached (the first node when the run starts). Returns the pose at the cursor.
    /// </summary>
    public QuatT Advance(float dt, Action<NPPath.Pt> onNode)
    {
        var pts = mPath.Points;
        if (!mStarted)
        {
            mStarted = true;
            onNode(pts[0]);
            mEnded = pts.Count < 2;
        }
        while (!mEnded && dt > 0)
        {
            NPPath.Pt a = pts[mLeg];
            float len = Vector3.Distance(a.Pos, pts[mLeg + 1].Pos);
            float left = len - mLegPos;
            if (a.Veloc <= 0)
                break;
            if (left <= a.Veloc * dt)
            {
                dt -= left / a.Veloc;
                mLeg++;
                mLegPos = 0;
                mEnded = mLeg >= pts.Count - 1;
                onNode(pts[mLeg]);
            }
            else
            {
                mLegPos += a.Veloc * dt;
                dt = 0;
            }
        }

        QuatT qt;
        int from = Mathf.Min(mLeg, pts.Count - 1);
        int to = Mathf.Min(mLeg + 1, pts.Count - 1);
        Vector3 dir = pts[to].Pos - pts[from].Pos;
        if (from == to && from > 0)
            dir = pts[from].Pos - pts[from - 1].Pos;
        float legLen = dir.magnitude;
        qt.T = mOrigin + pts[from].Pos + (from != to && legLen > 0 ? dir * (mLegPos / legLen) : Vector3.zero);
        qt.Rot = legLen > 0 ? Quaternion.LookRotation(dir / legLen, Vector3.up) : Quaternion.identity;
        return qt;
    }
}
