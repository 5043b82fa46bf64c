/*
 * Launches a V-shaped wing of invincible clone fighters near the bottom of the screen that fly
 * straight up, firing, until they leave the top. SpellCast places them with Spawn and installs
 * Forward. Forward moves and updates each clone and its emitters until the last one is gone.
 */
using UnityEngine;

public class XXSM_Clone : SuperMan_Boom
{
	[Tooltip("分身数量")]
	int count = 5;
	[Tooltip("移动速度")]
	private float MoveSpeed = 3;
	[Tooltip("飞机间距")]
	private float SpacingDistanceX = 2;
	[Tooltip("飞机间距")]
	private float SpacingDistanceY = 2;

	Aircraft[] mSatellite;

	public XXSM_Clone(Actor actor,string shot):base(actor,shot)
	{
		mSatellite = new Aircraft[count];
	}

	public override void OnGameUpdate (float dt)
	{
		base.OnGameUpdate (dt);

	}

	public void Forward(float dt)
	{
		for(int i=0;i<count;i++)
		{
			if(mSatellite[i]!= null )
			{
				// A clone two units past Game.SceneHeight is handed back to AssetsManager and its
				// slot cleared.
				if(mSatellite[i].transform.position.z > Game.SceneHeight+2)
				{
					AssetsManager.Singleton.DestroyGameObject(mSatellite[i].gameObject,AssetsManager.ResType.Armor,shot);
					this.mSatellite[i] = null;
					if(i==count-1)
					{
						mCurAction=null;
					}
					continue;
				}
				mSatellite[i].OnGameUpdate(dt);
				mSatellite[i].IteraterAllEmiters(delegate (Emitter be) {
					be.OnGameUpdate(dt);
				});
				mSatellite[i].transform.position += Vector3.forward*MoveSpeed*dt;
			}
		}
	}


	public override void SpellCast ()
	{
		base.SpellCast ();
		var pos = Camera.main.ScreenToWorldPoint (Vector3.zero);
		// The centre x lies halfway between the world x of the screen's bottom-left corner and
		// Game.SceneWidth.
		float centerX = pos.x+(Game.SceneWidth-pos.x)/2;
		Vector3 centerPos = new Vector3 (centerX, Owner.transform.position.y, pos.z);
		centerPos += Game.MaskWorldBottomLength;
		for(int i=0;i<count;i++)
		{
			// Integer division keeps the offsets whole: with count 5, index runs 2, 1, 0, -1, -2,
			// so clone 0 sits 4 right and 4 back of centre and clone 2 leads at the centre.
			float index=(count-1)/2-i;
			Vector3 v1=index*SpacingDistanceX*Vector3.right;
			Vector3 v2= Mathf.Abs(index)*SpacingDistanceY*Vector3.back;
			this.mSatellite[i] = this.Spawn(centerPos+v1+v2);
		}
		mCurAction = Forward;
	}

	private Aircraft Spawn(Vector3 position){
		var gobj = AssetsManager.Singleton.LoadGameObjectByResType (shot, AssetsManager.RestType2PathName(AssetsManager.ResType.Armor), AssetsManager.ResType.Armor, true);
		Aircraft spawnIns = gobj.GetComponent<Aircraft>();
		if(spawnIns != null)
		{

			spawnIns.transform.position = position;
			spawnIns.transform.rotation = Owner.transform.rotation;
			foreach(Transform child in spawnIns.transform) {
				var emitter = child.GetComponent<Emitter>();
				if(emitter == null)
				{
					continue;
				}
				// Each emitter is owned and initialised before the aircraft's own OnGameInitialize
				// and OnGameStart run.
				emitter.SetOwner(spawnIns);
				emitter.Initialize(true);
				spawnIns.InitialAddEmiter(emitter);
			}
			spawnIns.OnGameInitialize();
			spawnIns.SetFaction(Owner.FactionId);
			// The owner's force is split evenly across the clones.
			spawnIns.Force = Force/count;
			spawnIns.Invincible = true;
			spawnIns.OnGameStart();
			spawnIns.Towards2Target = false;

		}
		return spawnIns;
	}
}
