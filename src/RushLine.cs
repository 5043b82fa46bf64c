/*
 * Streams speed lines down the screen while show is true. Every 0.3 s it loads a line effect and
 * places it under the NGUI camera's parent, above the top edge. The line is tilted either way at
 * random, sent falling, and released after one second.
 */
using UnityEngine;

public class RushLine
{
    private bool mShow;
    private float mRate = 0.3f;
	/// <summary>
	/// Starting the timer at mRate makes a line appear on the first update with positive dt.
	/// </summary>
	private float time = 0.3f;

    public void OnGameUpdate(float dt)
    {
        if (!mShow)
        {
            return;
        }

        time += dt;
        if (time > mRate)
        {
            time = 0;
            Vector3 pos;
            // Random.Range(0, 2) returns 0 or 1, so each branch has an even chance.
            if (Random.Range(0, 2) == 0)
            {
                pos = new Vector3(Random.Range(-140, -80), Screen.height + 100, 0);
            }
            else
            {
                pos = new Vector3(Random.Range(80, 140), Screen.height + 100, 0);
            }

            // Inclined angle.
            Vector3 angle;
            if (Random.Range(0, 2) == 0)
            {
                angle = new Vector3(90, 0, 1);
            }
            else
            {
                angle = new Vector3(90, 180, 1);
            }

            // The integer overload excludes the maximum, so x falls between -150 and 169, and y
            // sits 100 pixels above the screen top.
            pos = new Vector3(Random.Range(-150, 170), Screen.height + 100, 0);

            GameObject mLine = AssetsManager.Singleton.LoadGameObjectByResType("SpeedLine_Effect", AssetsManager.RestType2PathName(AssetsManager.ResType.Effect), AssetsManager.ResType.Effect);
            TweenAlpha tween = mLine.transform.Find("body").GetComponent<TweenAlpha>();
            if (tween != null)
            {
                tween.ResetToBeginning();
                tween.PlayForward();
            }
            mLine.transform.parent = Game.NGUICamera.transform.parent;
            mLine.transform.localPosition = pos;
            mLine.transform.rotation = Quaternion.Euler(angle);
            mLine.transform.localScale = new Vector3(1, 1, 1);
            // The line falls at 3 units per second. It is only alive for one second.
            mLine.rigidbody.velocity = Vector3.down * 3;
            AssetsManager.Singleton.DestroyGameObject(mLine, AssetsManager.ResType.Effect, "SpeedLine_Effect", 1f);
        }
    }

    public bool show
    {
        get { return mShow; }
        set { mShow = value; }
    }
}
