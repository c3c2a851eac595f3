/*
 * Holds a party's grid position, Morale and Troops, and moves it to an HLBlock picked by the
 * caller. Move checks CanMove, charges the step cost, ends the game through HLGameController when
 * Troops reach zero or below, and otherwise calls MoveToBlock, which updates position, reveals
 * around it through HLMapController and triggers the block.
 */
using UnityEngine;

public class HLParty : MonoBehaviour
{
    public int Morale;
    public int Troops;

    public int MoveRange;
    public int RevealRange;

    public int X;
    public int Y;

    public int MoraleLossPerStep;
    public int TroopLossPerStep;
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

    public void MoveToBlock(HLBlock target)
    {
        X = target.X;
        Y = target.Y;
        gameObject.transform.position = target.transform.position;
        HLSingleton<HLMapController>.Instance.Reveal(X, Y, RevealRange);
        target.OnBlock();

        GetComponent<AudioSource>().Play();
    }

    public bool Move(HLBlock target)
    {
        if (!CanMove(target))
        {
            Debug.Log("Can't move there!");
            return false;
        }

        //掉属性逻辑
        Morale -= MoraleLossPerStep;
        // The random factor is applied and the result truncated: with TroopLossPerStep 10, a
        // factor of 1.15 gives 11 and 0.85 gives 8.
        int lossTroops = (int)(TroopLossPerStep * (1 + HLUtil.Random(-0.2f, 0.2f)));
        print("Loss:" + lossTroops);
        // Below zero Morale is clamped at 0 and the troop loss triples, e.g. 11 becomes 33.
        if (Morale < 0)
        {
            Morale = 0;
            Troops -= (lossTroops * 3);
        }
        else
        {
            Troops -= lossTroops;
        }

        if (Troops <= 0)
        {
            HLSingleton<HLGameController>.Instance.GameOver();
            // Returns true on game over without moving.
            return true;
        }

        MoveToBlock(target);
        return true;
    }

    public bool CanMove(HLBlock target)
    {
        if (!target.Walkable) return false;
        if (target.X == X && target.Y == Y) return false;
        if (!target.Revealed) return false;

        int targetX = target.X;
        int targetY = target.Y;

        // Chebyshev distance: MoveRange 1 reaches all eight neighbours, diagonals included.
        if (Mathf.Abs(targetX - X) > MoveRange || Mathf.Abs(targetY - Y) > MoveRange) return false;

        return true;
    }

    public void ModifyStat(HLGameChoiceController.HLGameChoiceEffectType type, int value)
    {
        if (type == HLGameChoiceController.HLGameChoiceEffectType.Troops)
        {
            Troops += value;
        }else if (type == HLGameChoiceController.HLGameChoiceEffectType.Morale)
        {
            Morale += value;
        }
    }
}
