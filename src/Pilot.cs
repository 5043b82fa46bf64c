/*
 * Runs the rescue of a downed pilot. Each game tick it checks the hero's distance. While the hero
 * stays within range, it shows a rescue bar from the preload pool and fills it. When the bar is
 * full, it releases the bar and the pilot dies, which ends the rescue. Leaving range empties and
 * releases the bar, so the next approach starts again from zero.
 */
using UnityEngine;

public class Pilot : Aircraft
{
	GameObject mUiRescue;
	public GameObject Label;
	UIBasicSprite sprite;
	SuperMan mSuperMan;
	public float time = 2f;
	public float distance = 3f;
	
	void Start()
	{
		// The hero is cached once here. If it is null, the range check always fails and no bar
		// appears.
		mSuperMan = GameScene.Singleton.mSuperMan;	
	}
	
	public override Actor.ActorType GetActorType()
	{
		return Actor.ActorType.Pilot;
	}
	
	public override void OnGameUpdate(float dt)
	{
		base.OnGameUpdate(dt);
		if(mSuperMan != null && Vector3.Distance(transform.position, mSuperMan.transform.position) < distance)
		{
			if(mUiRescue == null)
			{
				mUiRescue = GameScene.Singleton.PreloadStuff.FetchPreloadedItem("Rescue_Bar", AssetsManager.ResType.Effect, true);
				mUiRescue.transform.position = Screen2UI(transform.position);
				mUiRescue.SetActive(true);
				sprite = mUiRescue.GetComponent<UIBasicSprite>();
			}
			else
			{
				mUiRescue.transform.position = Screen2UI(transform.position);
				if(sprite.fillAmount != 1)
				{
					// The bar fills at 1/time per second. With time = 2 it gains 0.5 per second,
					// so the hero must stay close for about 2 seconds.
					sprite.fillAmount = sprite.fillAmount + 1f/time * Time.deltaTime;
				}
				else
				{
					sprite.fillAmount = 0;
					AssetsManager.Singleton.DestroyGameObject(mUiRescue, AssetsManager.ResType.Effect, mUiRescue.name);
					mUiRescue = null;
					Die();
				}
			}
		}
		else
		{
			if(mUiRescue == null)
			{
				return;
			}
			sprite.fillAmount = 0;
			AssetsManager.Singleton.DestroyGameObject(mUiRescue, AssetsManager.ResType.Effect, mUiRescue.name);
			mUiRescue = null;
		}
	}
	
	private void OnTriggerEnter(Collider other)
	{
		
	}
	
	/// <summary>
	/// Projects a world position through the main camera to screen pixels, then back into NGUI
	/// world space at depth 0, so the bar sits over the pilot.
	/// </summary>
	public Vector3 Screen2UI(Vector3 v3)
	{
		Vector3 visV3 = Camera.main.WorldToScreenPoint(v3);
        return Game.NGUICamera.ScreenToWorldPoint(new Vector3(visV3.x, visV3.y, 0));
	}
}
