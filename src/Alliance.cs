/*
 * Player-side unit with its own stat fields; SelectPlayer simply returns this instance.
 */
using UnityEngine;

public class Alliance : Unit
{
    public int HP;

    public int MP;

    public int Agility;

    public int Movement;

    public int Defense;


    public BattleClass battleClass;


    public Unit SelectPlayer()
    {
        return this;
    }

}
