/*
 * Scrolls a tiled backdrop along world Z each frame, eases its speed toward a target, and adds up
 * the distance shown on an NGUI label. Update does nothing until Initialize has been called with a
 * RushLine. After that, Update drives the line's per-frame update and shows the line only while
 * the speed is 5 or more. The first instance to awake becomes the static singleton.
 */
using UnityEngine;

public class BGScroller:MonoBehaviour 
{
    public float scrollSpeed;
    public float tileSizeZ;
    private Vector3 startPosition;
    private RushLine mRushLine;
    private UILabel mUILabel;

    public float mDistance;
    private float mInitialScrollSpeed;

    private static BGScroller msSingleton = null;
    public static BGScroller Singleton
    {
        get
        {
            return msSingleton;
        }
    }

    public float InitialScrollSpeed
    {
        get
        {
            return mInitialScrollSpeed;
        }
    }

    public int Distance
    {
        get
        {
            return (int)mDistance;
        }
    }

    void Awake()
    {
        if (msSingleton == null)
        {
            msSingleton = this;
        }
        // Kept before any SetScrollSpeed or ToScrollSpeed call, so callers can restore the
        // starting speed.
        mInitialScrollSpeed = scrollSpeed;
    }

    public void Initialize(RushLine rushLine)
    {
        mRushLine = rushLine;

        startPosition = transform.position;

        Transform distance = Game.NGUIRoot.transform.Find("Distance");
        if (distance != null)
        {
            mUILabel = distance.GetComponent<UILabel>();
        }
    }

    private float time = 0;
    public float newPosition;

    void Update()
    {
        if (mRushLine == null)
            return;

        float dt = GameScene.Singleton.TimeDelta;
        time += GameScene.Singleton.TimeDelta;

        if (mRushLine != null)
        {
            mRushLine.OnGameUpdate(dt);
        }

        // Speed changes by at most 15 units per second, so going from 2 to a target of 8 takes 0.4
        // s.
        if (scrollSpeed != mTargetValue)
        {
            // #scrollspeed_delta
            scrollSpeed = Mathf.MoveTowards(scrollSpeed, mTargetValue, dt * 15);
        }

        if (scrollSpeed >= 5)
        {
            if (mRushLine.show == false)
            {
                mRushLine.show = true;
            }
        }
        else
        {
            if (mRushLine.show == true)
            {
                mRushLine.show = false;
            }
        }

        // Moves the offset toward -1 by dt times speed, then wraps it into 0..tileSizeZ so the
        // tile loops; with tileSizeZ 10, offset 0.5 and a step of 1 it goes to -0.5, then wraps to
        // 9.5.
        newPosition = Mathf.Repeat(Mathf.MoveTowards(newPosition, -1, dt * scrollSpeed), tileSizeZ);

        transform.position = startPosition + Vector3.forward * newPosition;

        // Abs makes a negative speed still add distance.
        mDistance += Mathf.Abs(scrollSpeed) * dt;

        
        if (mUILabel != null && mUILabel.gameObject.activeSelf)
        {
            // Up to 1000 shows whole metres; above that, kilometres to two decimals, so 1234 reads
            // 1.23 Km and 2000 reads 2 Km.
            if (Distance <= 1000)
            {
                mUILabel.text = Distance + " m";
            }
            else
            {
                float real = float.Parse(string.Format("{0:F2}", Distance * 0.001f));
                mUILabel.text = real + " Km";
            }
        }
    }

    public void SetBackground(string name)
    {
        Texture2D tex = Resources.Load("Background/" + name ,typeof(Texture2D)) as Texture2D;
        foreach (Transform c in transform)
        {
            c.renderer.material.mainTexture = tex;
        }
    }

    // Scroll速度(一恒速)
    public void SetScrollSpeed(float value)
    {
        // Setting both values means no easing happens.
        scrollSpeed = value;
        mTargetValue = value;
    }

    // 设置要（scrollSpeed）变接近速度的目标(以一定变化率15)
    public void ToScrollSpeed(float value)
    {
        mTargetValue = value;
    }

    //////////////////////////////////////
    //          渐变scrollSpeed值
    //////////////////////////////////////
    public float mTargetValue;
}
