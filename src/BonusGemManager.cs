/*
 * The gems handed out after an endless round. The object (prefab "BonusGemManager" in the item
 * folder) holds the gems as children; Load reads the named layout (Resources text, one
 * "x,z,value" line per gem) and places and values the gems, which stay hidden until the bonus
 * allocation drops them.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class BonusGemManager : MonoBehaviour
{
    private List<Gem> mBonusGems = new List<Gem>();

    public List<Gem> BonusGems { get { return mBonusGems; } }

    public void Load(string layout)
    {
        mBonusGems.Clear();
        mBonusGems.AddRange(GetComponentsInChildren<Gem>(true));
        TextAsset ta = Resources.Load(layout) as TextAsset;
        if (ta != null)
        {
            string[] lines = ta.text.Split('\n');
            for (int i = 0; i < lines.Length && i < mBonusGems.Count; ++i)
            {
                string[] v = lines[i].Trim().Split(',');
                if (v.Length < 3)
                    continue;
                mBonusGems[i].transform.localPosition = new Vector3(
                    float.Parse(v[0], CultureInfo.InvariantCulture), 0, float.Parse(v[1], CultureInfo.InvariantCulture));
                mBonusGems[i].gemValue = int.Parse(v[2]);
            }
        }
        for (int i = 0; i < mBonusGems.Count; ++i)
            mBonusGems[i].gameObject.SetActive(false);
    }
}
