/*
 * Sends helper aircraft out from the owner one at a time and pulls each back in, then spins any
 * that remain in a ring around the owner. SpellCast spawns all of them at the owner and starts
 * Forward. OnGameUpdate updates them and their emitters itself, and switches the action from
 * Forward to Back, then on to the next satellite, and finally to Rotate.
 */
using UnityEngine;

public class Around : SuperMan_Boom
{
	[Tooltip("分身数量")]
	public	int count = 5;
	[Tooltip("旋转速度")]
	public float RotateRate = 1f;
	[Tooltip("距离")]
	public float distance = 2f;

	
	private	Aircraft[] mSatellite;

	private float time;
	private float RotateRateDt;
	private int satelliteCount;
	public Around(Actor actor,string shot):base(actor,shot)
	{
		mSatellite = new Aircraft[count];
	}
	
	public override void OnGameUpdate (float dt)
	{
		base.OnGameUpdate (dt);
		this.time += dt;
		if(mCurAction != null)
		{
			for(int i=0;i<mSatellite.Length;i++)
			{
				if(mSatellite[i]!= null )
				{
					mSatellite[i].OnGameUpdate(dt);
					mSatellite[i].IteraterAllEmiters(delegate (Emitter be) {
						be.OnGameUpdate(dt);
					});
				}
			}
		}
		// Each distance test runs only while its action is current, and && short-circuits first,
		// so mSatellite[satelliteCount] is never read once satelliteCount reaches count.
		if(mCurAction == Forward&&Vector3.Distance(mSatellite[satelliteCount].transform.position,Owner.transform.position)>2.58f)
		{
			mCurAction = Back;
		}
		if(mCurAction == Back&&Vector3.Distance(mSatellite[satelliteCount].transform.position,Owner.transform.position)<2.18f)
		{
			AssetsManager.Singleton.DestroyGameObject(mSatellite[satelliteCount].gameObject,AssetsManager.ResType.Armor,shot,3);	
			time = 0;
			satelliteCount++;
			if(satelliteCount!=count)
			{
				mCurAction = Forward;
			}else
			{
				mCurAction = Rotate;
			}
		}
	}
	
	public void Forward(float dt)
	{
		// Integer division gives the launch angle: with count 5 the satellites head out at 0, 72,
		// 144, 216 and 288 degrees, at 18 units/s outward and 9 units/s on the way back.
		Vector3 v3 = ResNode.PolarProjection(Owner.transform.position,distance, 360/count*satelliteCount);
		mSatellite[satelliteCount].transform.position += (v3 - Owner.transform.position).normalized * dt*18;
	
	}
	
	public void Back(float dt)
	{
		Vector3 v3 = ResNode.PolarProjection(Owner.transform.position,distance, 360/count*satelliteCount);
		mSatellite[satelliteCount].transform.position -= (v3 - Owner.transform.position).normalized * dt*9;
	}
	
	public void Rotate(float dt)
	{
		RotateRateDt += dt*RotateRate;
		for(int i=0;i<count;i++)
		{
			if(mSatellite[i]==null)
			{	if(i==count-1)
				{
					// The action ends once the last slot is empty.
					mCurAction =null;
				}
				continue;
			}
	
				// Each satellite sits at angle 2π·i/count plus the accumulated spin in radians, on
				// a circle of radius distance in the x–z plane.
				mSatellite[i].transform.position  = Owner.transform.position + new Vector3(distance*Mathf.Sin(2*Mathf.PI/count*i+RotateRateDt),0,distance*Mathf.Cos(2*Mathf.PI/count*i+RotateRateDt));	
			
		}
		
	}
	
	
	public override void SpellCast ()
	{
		base.SpellCast ();
		for(int i=0;i<count;i++)
		{
			var gobj = AssetsManager.Singleton.LoadGameObjectByResType (shot, AssetsManager.RestType2PathName(AssetsManager.ResType.Armor), AssetsManager.ResType.Armor, true);
			mSatellite[i] = gobj.GetComponent<Aircraft>();
			mSatellite[i].transform.position = Owner.transform.position;
			mSatellite[i].transform.rotation = Owner.transform.rotation;
			foreach(Transform child in mSatellite[i].transform) {
				var emitter = child.GetComponent<LaserEmitter>();
				if(emitter == null)
				{
					continue;
				}
				mSatellite[i].InitialAddEmiter(emitter);
			}
			mSatellite[i].SetFaction(Owner.FactionId);
			mSatellite[i].Force = 3;
			mSatellite[i].OnGameStart();
			mSatellite[i].Towards2Target = false;
			satelliteCount = 0;
			RotateRateDt = 0;
		}
		mCurAction = Forward;
	}
}
