/*
 * Removes its own GameObject when AnimationOnFinish is called.
 */
using UnityEngine;
public class LevelUp : MonoBehaviour
{

    public void AnimationOnFinish()
    {
        Destroy(this.gameObject);
    }
}
