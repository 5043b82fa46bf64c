/*
 * Swaps the player's mech mid-game. Into puts the owner's behaviour FSM in state 1, switches the
 * super man and selected gang, and installs Move to glide the owner beside SuperStayPoint. Leave
 * installs the Leave tick, which flies the owner off the top and calls Switch once after half a
 * second.
 */
using UnityEngine;

public class SwitchArmor : Ability
{
    public int beforeSwitchGangID;
    public int AfterSwitchGangID;
    private bool mAfterSwitch;
    
    public SwitchArmor(Actor actor, string shot) : base(actor, shot)
    {
        Debug.Log("init-->SwitchArmor: ");
    }

    private float mTimeDt;
    private Vector3 mDestination;
    void Move(float dt)
    {
        mTimeDt += dt;

        var dist = Vector3.Distance(Owner.transform.position, mDestination);
        // The lerp factor is dist / 1.5 * dt, so each step covers dist² * dt / 1.5 and slows as
        // the owner closes in. At 3 units and a 0.02 s frame, the owner moves 0.12.
        float _speed = dist / 1.5f;
        Owner.transform.position = Vector3.Lerp(Owner.transform.position, mDestination, (_speed*dt));
        // The 1.5 s cap ends the move even if the 0.1 threshold is never reached.
        if (Vector3.Distance(Owner.transform.position, mDestination) < 0.1f || mTimeDt>1.5f)
        {
            mCurAction = null;
        }
    }
        
    void Leave(float dt)
    {
        mTimeDt += dt;
        Owner.transform.position += Vector3.forward * 4 * dt;
        // The owner climbs 4 units per second along z and is deactivated once past SceneHeight + 1
        // or after 1 second.
        if (Owner.transform.position.z > Game.SceneHeight + 1f || mTimeDt>1)
        {
            Owner.gameObject.SetActive(false);
            mCurAction = null;
        }
        if (mTimeDt > 0.5f && !mAfterSwitch)
        {
            // The flag makes Switch run only once per Leave.
            mAfterSwitch = true;      //已经超时的标识
            Switch();
        }
    }

    void Switch()
    {
        GameScene.Singleton.SwitchSuperMan(AfterSwitchGangID);
        GameData.Singleton.GangContainer.SelectGang(beforeSwitchGangID);
    }

    public void Into()
    {
        mTimeDt = 0;
        Owner.BehaviorFSM.Switch2(1);   //换装无敌模式
        Vector3 vStayPOint = GameScene.Singleton.SuperStayPoint;
        // The destination is 2 units from the stay point, on whichever side the owner is already
        // on.
        mDestination = (Owner.transform.position.x < vStayPOint.x ? vStayPOint + Vector3.left * 2 : vStayPOint + Vector3.right * 2);
        mCurAction = Move;

        GameScene.Singleton.SwitchSuperMan(AfterSwitchGangID);  //更换怪物
        GameData.Singleton.GangContainer.SelectGang(beforeSwitchGangID);//游戏内机甲更换数据
    }

    public void Leave()
    {
        mTimeDt = 0;
        // Resetting the flag lets each new Leave call Switch again.
        mAfterSwitch = false;
        mCurAction = Leave;
    }

    public override void SpellCast()
    {
        base.SpellCast();
        Into();
    }
}
